/*
 * Unity component with inspector-set scene index and flag; SceneToLoad returns null.
 */
using UnityEngine;
using DorvaDex;

public class SceneBootstrap : MonoBehaviour
{
	[SerializeField]
	int defaultSceneIndex;

	[SerializeField]
	bool loadThisScene = true;

	public static string SceneToLoad
	{
		get
		{
			return null;
		}
	}
}
