/*
 * Wraps the tk2dTextMesh on the same object and can word-wrap incoming text to TextWidth before
 * showing it.
 */
using Tyrant.Utils;
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Text Label")]
public class TextLabel: MonoBehaviour
{
	protected tk2dTextMesh _textSlot;

	public bool WordWrap = true;

	public int TextWidth = 300;

	public string text
	{
		get { return _textSlot != null ? _textSlot.text : string.Empty; }
	}

	protected virtual void Awake ()
	{
		_textSlot = GetComponent<tk2dTextMesh>();
	}
	
	protected virtual void Start () 
	{
	}
	
	protected virtual void Update () 
	{ 

	}

	/// <summary>
	/// Wrapping passes the font's largest character width, converted to world units by the mesh's x
	/// scale, together with TextWidth to ScreenUtil.FormatToWidth.
	/// </summary>
	protected virtual string FormatToWidth(string text)
	{
		if(!WordWrap || _textSlot == null)
			return text;
		
		float characterWidthPixel = _textSlot.font.largestWidth;
		float characterWidthWorld = characterWidthPixel * _textSlot.scale.x;			
		string newText = ScreenUtil.FormatToWidth(text, characterWidthWorld, TextWidth);
		return newText;
	}

	public virtual void SetText(string text)
	{
		// If the object has no tk2dTextMesh, the text is dropped silently.
		if(_textSlot == null)
			return;

		_textSlot.text = FormatToWidth(text);
	}
}
