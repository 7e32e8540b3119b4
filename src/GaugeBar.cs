using UnityEngine;

/// <summary>
/// A progress bar measured against a fixed Capacity, e.g. level 4 with a Capacity of 10 fills four
/// tenths.
/// </summary>
[AddComponentMenu("Tyrant/UI/Gauge Bar")]
public class GaugeBar : ProgressBar
{
	public float Capacity = 1f;

	/// <summary>
	/// A Capacity of 0 or less shows the bar empty.
	/// </summary>
	public void SetValue(float value)
	{
		SetRatio(Capacity > 0f ? value / Capacity : 0f);
	}
}
