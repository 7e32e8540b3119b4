/*
 * Shows a health value between 0 and Capacity by scaling a sliced sprite's height, optionally
 * tweening from the old value to the new. Awake records the full-height scale. SetHealth clamps
 * the value and then either starts an iTween value tween, whose updates reach DisplayValue, or
 * displays the value at once. AdjustHealth applies a delta to the stored value.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Health Bar")]
public class CombatHealthBar : MonoBehaviour
{
    // === INSPECTOR VALUES ===

    public tk2dSlicedSprite Gauge;

    public float Capacity = 100f;

    public bool Animate = true;

    public float AnimationSpeed = 1f;

    // === PROTECTED INSTANCE VARIABLES ===

    protected Vector3 _initialScale;

    /// <summary>
    /// Holds the clamped target, which can differ from the height on screen while a tween runs.
    /// </summary>
    protected float _value = 100f;

    // === STANDARD CALLBACKS ===

    private void Awake()
    {
        // DisplayValue scales from this, so the gauge's starting scale stands for a full Capacity.
        _initialScale = Gauge.scale;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    // === PUBLIC FUNCTIONS ===

    public void AdjustHealth(float value)
    {
        // Works from the stored target, e.g. _value 80 and value -30 calls SetHealth(50), even if
        // a tween has not yet shown 80.
        SetHealth(_value + value);
    }

    public void SetHealth(float value)
    {
        float oldValue = _value;

        // Ensure we're using valid data.
        oldValue = Mathf.Clamp(oldValue, 0f, Capacity);

        // For example, 130 with Capacity 100 becomes 100, and -5 becomes 0.
        _value = Mathf.Clamp(value, 0f, Capacity);

        if (Animate)
        {
            DoAnimation(oldValue, _value);
        }
        else
        {
            DisplayValue(_value);
        }
    }

    // === PRIVATE FUNCTIONS ===

    private void DoAnimation(float fromValue, float toValue)
    {
        // stop the first due to OnDestroy call
        iTween.Stop(gameObject);

        // Each new tween starts from the previous target, so a half-played bar jumps to that value
        // before moving.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from",
                fromValue,
                "to",
                toValue,
                "time",
                this.AnimationSpeed,
                "onupdate",
                "AnimationCallback"
            )
        );
    }

    private void AnimationCallback(float newValue)
    {
        DisplayValue(newValue);
    }

    private void DisplayValue(float value)
    {
        // Only the height changes, e.g. initial y 2, value 25, Capacity 100 gives y 0.5.
        Gauge.scale = new Vector3(_initialScale.x, _initialScale.y * (value / this.Capacity), _initialScale.z);
    }
}
