using UnityEngine;

/// <summary>
/// Glow shown over a tutorial element while the tutorial points at it.
/// </summary>
[AddComponentMenu("Tyrant/Tutorial/Tutorial Highlight")]
public class TutorialHighlight : MonoBehaviour
{
	public void Activate()
	{
		gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
}
