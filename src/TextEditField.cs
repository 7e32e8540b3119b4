/*
 * Mirrors touch screen keyboard input in a text mesh, with a blinking cursor. Tapping opens the
 * keyboard with the current text, minus the cursor mark. While the keyboard is active, each frame
 * shows the typed text or, when nothing is typed, the blinking cursor.
 */
using UnityEngine;

public delegate void CallbackCompleteKeyboard(string text);
public delegate void CallbackUpdateKeyboard(string text, string cursor);

public class TextEditField : MonoBehaviour
{
    const string CURSOR_INDICATOR = "|";

    public int MinLength = 3;
    public int MaxLength = 16;
    public tk2dTextMesh textField;
    public float CursorRate = 1f;

    private float _lastCursor;
    private string _cursorText;
    private bool _keyboardWasActive;

    private string _guiTextInput;
    public string guiName = "TextInput";
	private TouchScreenKeyboard _keyboard;
    	
    protected void Update()
    {
        // Toggles the cursor mark every CursorRate seconds; with a rate of 1, the mark shows for
        // one second and hides for the next.
        if (_lastCursor + CursorRate < Time.time)
        {
            _lastCursor = Time.time;
            _cursorText = _cursorText == string.Empty ? CURSOR_INDICATOR : string.Empty;
        }
	
		if (_keyboard != null && _keyboard.active)
        {
			_keyboardWasActive = true;
			// Text equal to the cursor mark alone is treated as empty.
			if (string.IsNullOrEmpty(_keyboard.text) || _keyboard.text == CURSOR_INDICATOR)
				textField.text = _cursorText;
			else
			     textField.text = _keyboard.text;
        }
    }	
	
	private void OnGUI () {
	}
	
	public void TextboxTapped () {
		_keyboard = TouchScreenKeyboard.Open(textField.text.Replace(CURSOR_INDICATOR,string.Empty));
	}
    
	
}
