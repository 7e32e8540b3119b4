using UnityEngine;

public class ScreenLoader : MonoBehaviour {

	public string ScreenToLoad = "BootLoader";
	// Use this for initialization
	void Start ()
	{
		// Loads the named scene as soon as this object starts; the default is "BootLoader".
		Application.LoadLevel(ScreenToLoad);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
