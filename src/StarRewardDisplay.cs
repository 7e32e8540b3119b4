using UnityEngine;

/// <summary>
/// One star goal of a mission: the earned star shows once the goal has been met.
/// </summary>
[AddComponentMenu("Tyrant/Missions/Star Reward Display")]
public class StarRewardDisplay : MonoBehaviour
{
	public GameObject EarnedStar;

	/// <summary>
	/// stars counts the times the goal was met, 0 while it never was.
	/// </summary>
	public void Refresh(int stars)
	{
		EarnedStar.SetActive(stars > 0);
	}
}
