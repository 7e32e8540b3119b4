/*
 * Scales its object by scaleAmount in x and y on Awake or Refresh when IsWeb is true; IsWeb always
 * returns false, so the scale stays unchanged.
 */
using UnityEngine;

public class WebDoubleSize : MonoBehaviour 
{
	public static bool IsWeb
	{
		get
		{
			return false;
		}
	}

	public float scaleAmount = 1.5f;

	// Use this for initialization
	void Awake () 
	{
		Refresh();
	}
	
	public void Refresh()
	{
		if(IsWeb)
		{
			gameObject.transform.localScale = new Vector3(scaleAmount, scaleAmount, 1f);
		}
	}
}
