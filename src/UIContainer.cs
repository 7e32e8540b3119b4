using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/UI/UI Container")]
public class UIContainer : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{	
		// Resize has no body, so this does nothing yet.
		Resize();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Resize()
	{
	}
}
