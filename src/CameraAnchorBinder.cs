/*
 * On Awake, points this object's tk2dCameraAnchor at the screen manager's active camera, skipping
 * when either is missing.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Camera Anchor Binder")]
public class CameraAnchorBinder : MonoBehaviour
{
	private void Awake()
	{
		tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		
		if (anchor != null && Managers.ScreenMgr != null)
		{
			anchor.AnchorCamera = Managers.ScreenMgr.ActiveCamera.GetComponent<Camera>();
		}		
	}

}
