/*
 * Closes a splash image when timeLeft runs out or on any tap, by fading the image to black over
 * half a second and then deactivating the object.
 */
using System;
using System.Collections;
using UnityEngine;
using Type = System.Type;

public class SplashScreen : MonoBehaviour
{
    protected static string lastSplash;
    public TypeWriterLabel label;
    public tk2dSprite image;
    protected float timeLeft;
    private const float SPLASH_TIME = 5f;

    private void Update()
    {
        // Only a positive timeLeft counts down, and close fires on the frame it crosses zero; at
        // zero or below, only a tap closes the splash.
        if (timeLeft > 0f)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0f)
            {
                close();
            }
        }
    }

    public void updateFade(float f)
    {
        // Alpha stays 1, so the fade darkens the image toward black rather than making it
        // transparent.
        image.color = new Color(f, f, f, 1f);
    }

    public void close()
    {
        var args = new Hashtable();
        args.Add("from", 1f);
        args.Add("to", 0f);
        args.Add("time", 0.5f);
        // iTween calls updateFade and onFinishedClose by name on this object, so renaming either
        // method breaks the fade or the close.
        args.Add("oncompletetarget", base.gameObject);
        args.Add("oncomplete", "onFinishedClose");
        args.Add("onupdatetarget", base.gameObject);
        args.Add("onupdate", "updateFade");
        iTween.ValueTo(this.image.gameObject, args);
    }

    public void onFinishedOpen()
    {
    }

    public void onFinishedClose()
    {
        base.gameObject.SetActive(false);
    }

    protected virtual void OnEnable()
    {
        // Pairing this with the removal in OnDisable stops taps from reaching an inactive splash.
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }

    protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        close();
    }
}
