/*
 * Fades the alpha of every tk2d sprite and text mesh under this object by running an iTween value
 * tween that calls setAlpha on each step. When the tween finishes, it either sends a message to a
 * callback object or deactivates this object. setCallback must run before fade to take effect, and
 * once set, the callback takes precedence over hideOnFinish.
 */
using System.Collections;
using UnityEngine;

public class FadeChildren : MonoBehaviour {
    protected GameObject fadeCallback;
    protected string fadeMessage;

    public void setCallback(GameObject fadeCallback, string fadeMessage) {
        this.fadeCallback = fadeCallback;
        this.fadeMessage = fadeMessage;
    }

    // this function is used by iTween, so disable code analysis warning
    #pragma warning disable 0169
    public void setAlpha(float alpha) {
        // Children are looked up again on every step, so objects added during a fade are included,
        // and inactive children are skipped.
        tk2dBaseSprite[] sprites = gameObject.GetComponentsInChildren<tk2dBaseSprite>();
        for (int i = 0; i < sprites.Length; i++) {
            // Only alpha changes, and each color keeps its own RGB.
            sprites[i].color = new Color(sprites[i].color.r, sprites[i].color.g, sprites[i].color.b, alpha); 
        }

        tk2dTextMesh[] labels = gameObject.GetComponentsInChildren<tk2dTextMesh>();
        for (int i = 0; i < labels.Length; i++) {
            labels[i].color = new Color(labels[i].color.r, labels[i].color.g, labels[i].color.b, alpha); 
        }
    }
    #pragma warning restore 0169
    
    public void fade(float fromAlpha, float toAlpha, float time, bool hideOnFinish = false) {
        // On an inactive object no tween starts, so neither completion action ever happens.
        if (!gameObject.activeSelf) {
            return;
        }
        Hashtable args = new Hashtable();
        args.Add("from", fromAlpha);
        args.Add("to", toAlpha);
        args.Add("time", time);
        args.Add("onupdate", "setAlpha");
        if (fadeCallback != null) {
            args.Add("oncomplete", fadeMessage);
            args.Add("oncompletetarget", fadeCallback);
        } else if (hideOnFinish) {
            args.Add("oncomplete", "hide");
            args.Add("oncompletetarget", gameObject);
        }
        iTween.ValueTo(gameObject, args);
    }

    // this function is used by iTween, so disable code analysis warning
    #pragma warning disable 0169
    public void hide() {
        // Called by name through iTween's oncomplete message.
        gameObject.SetActive(false);
    }
    #pragma warning restore 0169
}
