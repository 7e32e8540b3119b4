using UnityEngine;

/// <summary>
/// Horizontal bar whose fill is as wide as value is of max, e.g. 30 of 120 fills a quarter.
/// </summary>
[AddComponentMenu("Tyrant/UI/Progress Bar")]
public class ProgressBar : MonoBehaviour
{
	public tk2dSlicedSprite Fill;

	/// <summary>
	/// Width of the fill at value == max.
	/// </summary>
	public float FullWidth = 100f;

	/// <summary>
	/// Values outside 0..max show an empty or full bar; a max of 0 or less shows it empty.
	/// </summary>
	public void SetValue(int value, int max)
	{
		SetRatio(max > 0 ? (float)value / max : 0f);
	}

	protected void SetRatio(float ratio)
	{
		Fill.dimensions = new Vector2(FullWidth * Mathf.Clamp01(ratio), Fill.dimensions.y);
		Fill.Build();
	}
}
