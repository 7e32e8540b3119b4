/*
 * Drives one TouchScreenKeyboard session: openKeyboard stores the callbacks and opens the
 * keyboard, Update must be called every frame to blink the cursor, trim the text and report it,
 * and the session ends through cancelKeyboard or completeKeyboard, each clearing _keyboard so its
 * callback fires only once.
 */
using UnityEngine;

// Basic keyboard handler that allows us to open/close the keyboard and return keystroke changes
public class KeyboardUtil
{
	public const string CURSOR_INDICATOR = "|";
	private float CursorRate = 1.0f;

	private float _lastCursor = 0;
	
	private string _cursorText;
	private int _maxChars;
	private TouchScreenKeyboard _keyboard = null;
	
	CallbackUpdateKeyboard updateCallback;
	CallbackCompleteKeyboard completeCallback;
	Callback cancelCallback;
	
	public void openKeyboard(string text, CallbackUpdateKeyboard updateCallback, CallbackCompleteKeyboard completeCallback, 
		Callback cancelCallback, int maxChars = 0)
	{
		// Runs before the new callbacks are stored, so a session still open reports its cancel
		// through its own callback.
		cancelKeyboard();
		
		this.updateCallback = updateCallback;
		this.completeCallback = completeCallback;
		this.cancelCallback = cancelCallback;
		
		_maxChars = maxChars;
		
		_keyboard = TouchScreenKeyboard.Open(text);
	}
	
	public void cancelKeyboard()
	{
		if (_keyboard != null)
		{
			if (cancelCallback != null)
				cancelCallback();
			
			_keyboard = null;
		}
	}
	
	public void completeKeyboard()
	{
		if (_keyboard != null)
		{
			if (completeCallback != null)
				completeCallback(_keyboard.text);
			
			_keyboard = null;
		}
	}
	
	public void Update()
	{
		if (_keyboard != null)
		{
			// Cursor time
			if (_lastCursor + CursorRate < Time.time)
			{
				_lastCursor = Time.time;
				// Alternates between the indicator and an empty string each time CursorRate
				// seconds pass.
				_cursorText = _cursorText == string.Empty ? CURSOR_INDICATOR : string.Empty;
			}
			
			// A _maxChars of 0 means no limit; with 10, a 12-character entry is cut to its first
			// 10 before the update callback sees it.
			if (_keyboard.active)
			{
				// See if we're exceeding our max
				if (_maxChars != 0 && _keyboard.text.Length > _maxChars)
					_keyboard.text = _keyboard.text.Substring(0, _maxChars);
				
				// Call the update
				if (updateCallback != null)
					updateCallback(_keyboard.text, _cursorText);
			}
			else if (_keyboard.done)
			{
				if (_keyboard.wasCanceled)
					cancelKeyboard();
				else
					completeKeyboard();
			}
		}
	}
}
