/*
 * Shows a piece of text and its shadow in the given colors, then fades both out while drifting the
 * object by (FloatX, FloatY) over FloatSpeed seconds, and destroys the object at the end. DoFloat
 * sets the text and colors and starts two iTween tweens on the same object. The value tween feeds
 * alpha to AnimationCallback, and the move tween's completion callback destroys the object.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Float Text")]
public class CombatFloatText : MonoBehaviour
{
    // === INSPECTOR VALUES ===

    public tk2dTextMesh TextSlot;

    public tk2dTextMesh ShadowSlot;

    public float FloatSpeed;

    public float FloatX = 5f;

    public float FloatY = 50f;

    // === PUBLIC FUNCTIONS ===

    /// <summary>
    /// Float the text.
    /// </summary>
    public void DoFloat(string text, Color color, Color shadowColor)
    {
        TextSlot.text = text;

        TextSlot.color = color;

        ShadowSlot.color = shadowColor;

        ShadowSlot.text = text;

        DoAnimation();
    }


    // === PRIVATE FUNCTIONS ===

    private void DoAnimation()
    {
        // stop the first due to OnDestroy call
        iTween.Stop(gameObject);

        // Tweens a number from 1 down to 0 and hands each step to AnimationCallback as the alpha,
        // so both texts go from opaque to invisible.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from",
                1,
                "to",
                0,
                "time",
                FloatSpeed,
                "onupdate",
                "AnimationCallback"
            )
        );

        // Only this tween has a completion callback, so destruction follows the move; both tweens
        // share FloatSpeed, so the fade ends at the same moment.
        iTween.MoveBy(
            gameObject,
            iTween.Hash(
                "x",
                this.FloatX,
                "y",
                this.FloatY,
                "easetype",
                "linear",
                "time",
                this.FloatSpeed,
                "oncomplete",
                "AnimationComplete"
            )
        );
    }

    /// <summary>
    /// Called by animation.
    /// </summary>
    private void AnimationCallback(float newValue)
    {
        // Rebuilding the color keeps the RGB set by DoFloat and replaces only alpha.
        TextSlot.color = new Color(TextSlot.color.r, TextSlot.color.g, TextSlot.color.b, newValue);

        ShadowSlot.color = new Color(ShadowSlot.color.r, ShadowSlot.color.g, ShadowSlot.color.b, newValue);
    }

    /// <summary>
    /// Called by callback.
    /// </summary>
    private void AnimationComplete()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Halts any tween still targeting this object once it is being destroyed.
        iTween.Stop(gameObject);
    }
}
