/*
 * Confirmation popup for turning off the tutorial: Yes sets the player's TutorialSetting to -1, No
 * asks the tutorial manager to update, and both play their sound and then close the popup, which
 * hides and destroys it.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Confirm Disable")]
public class TutorialConfirmDisable : MonoBehaviour
{
	public AudioClip YesTappedSound;
	public AudioClip NoTappedSound;

	private void Start()
	{
	}
	
	public void YesTapped()
	{
		Managers.Audio.PlaySound(YesTappedSound);		
		Managers.Player.TutorialSetting = -1;
		ClosePopup();
	}

	public void NoTapped()
	{
		Managers.Audio.PlaySound(NoTappedSound);		
		Managers.Tutorial.UpdateTutorial();
		ClosePopup();
	}


#region Popup Show/Hide Functions

	public virtual void OpenPopup()
	{
		Show();
	}
	
	public virtual void ClosePopup()
	{
		Hide();
		DestroyObject(gameObject);
	}

	private void Show()
	{
		tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		
		if (anchor == null)
		{
			anchor = gameObject.AddComponent<tk2dCameraAnchor>();
			anchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
		}
		
		// Binds the anchor to the first tk2dCamera found in the scene; a newly added anchor
		// centres the popup.
		anchor.AnchorCamera = (FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera).GetComponent<Camera>();
		anchor.enabled = true;
		
		// important if at layer 1 for stacked popups  (power/quest in target info panel)
		transform.position = new Vector3(transform.position.x, transform.position.y, Managers.ScreenMgr.TutorialLayer); 
	}
	
	private void Hide()
	{		
		tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		
		if (anchor != null)
		{
			anchor.enabled = false;
		}
		// Moves the popup off screen at x -1000, keeping its depth.
		transform.position = new Vector3(-1000f, 0, transform.position.z);
	}
#endregion
	
}
