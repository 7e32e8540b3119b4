using UnityEngine;

/// <summary>
/// Tells a phone from a tablet, whose layouts differ: a phone's screen is long (3:2 or wider),
/// a tablet's nearer 4:3.
/// </summary>
public class PhoneDoubleSize : MonoBehaviour
{
	public static bool isPhone
	{
		get
		{
			return (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height) >= 1.5f;
		}
	}
}
