/*
 * Label that reveals its text one character at a time after a delay, or sets it at once when the
 * effect is off.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Type Writer Label")]
public class TypeWriterLabel : TextLabel
{
    public bool TypeWriterEffectEnabled = true;

    public float TypeWriterDelay = 2.0f;

    public float TypeWriterSpeed = 0.01f;
    
    protected bool _IsTyping;
    
    protected bool _CancelTyping;
    
    protected override void Awake ()
    {
        base.Awake ();
    }
    
    protected override void Start ()
    {
        base.Start ();
    }
    
    protected override void Update ()
    {
        base.Update ();
    }
    
    public override void SetText (string text)
    {
        if (TypeWriterEffectEnabled) 
        {
            // Wrapping the full text first means each typed prefix already holds the final line
            // breaks.
            StartCoroutine (DoTypeWriter (FormatToWidth (text)));
        } 
        else 
        {
            base.SetText (text);
        }
    }

    protected IEnumerator DoTypeWriter (string newText)
    {
        // A new call flags any running typing to cancel, then waits each frame until that typing
        // ends, so old and new text do not interleave.
        if (_IsTyping)
        {
            _CancelTyping = true;
            while (_IsTyping)
            {
                yield return 0;
            }
        }

        _IsTyping = true;
        _CancelTyping = false;
        // Text is cleared and, after TypeWriterDelay seconds, grows by one character every
        // TypeWriterSpeed seconds. Because i runs up to Length inclusive, the last step shows the
        // whole string; on cancel the loop stops after writing the current prefix.
        _textSlot.text = string.Empty;
        yield return new WaitForSeconds (TypeWriterDelay);
        for (int i = 0; i <= newText.Length; i++) 
        {
            _textSlot.text = newText.Substring (0, i);
            if (_CancelTyping)
                break;
            yield return new WaitForSeconds (TypeWriterSpeed);
        }
        _IsTyping = false;
    }
}
