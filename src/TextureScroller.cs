using UnityEngine;

/// <summary>
/// Scrolls this renderer's main texture by a steady speed each frame.
/// </summary>
[AddComponentMenu("Effects/Scripts/TextureScroller")]
public class TextureScroller : MonoBehaviour {
	private float _xOffset;
	private float _yOffset;
	/// <summary>
	/// Speeds are divided by 10, so 0.5 moves the offset 0.05 per second.
	/// </summary>
	public float horScrolling = 0.5f;
	public float vertScrolling = 0.5f;
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Offsets build up without wrapping; this relies on the texture repeating.
		_xOffset += Time.deltaTime * horScrolling / 10; //scroll in x
		_yOffset += Time.deltaTime * vertScrolling / 10;//scroll in y
		// Renderer.material gives this renderer its own material copy, so only this object
		// scrolls.
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(_xOffset, _yOffset);
	}
}
