/*
 * Registers Refresh with the SolleviaGameObject found by name, then shows guest status on the
 * optional label and hides the button by the WhenVisible rule; OnDestroy clears the callback.
 */
using UnityEngine;

public class SolleviaButton : MonoBehaviour
{
	public tk2dTextMesh activeLabel;
	public WhenVisible whenVisible;
	
	public enum WhenVisible
	{
		Always = 0,
		UntilLogged = 1,
		ServerToggle = 2 // Will only show if the server enables it
	}
	
	private SolleviaGameObject _sollevia;
	
	private void Start()
	{
		// Get the Kongregate game object
		_sollevia = GameObject.Find("Kongregate").GetComponent<SolleviaGameObject>();
		if (_sollevia != null)
			_sollevia.SetCallback(Refresh);
		
		Refresh(true);
	}
	
	private void OnDestroy()
	{
		if (_sollevia != null)
			_sollevia.SetCallback(null);
	}

	private bool IsGuest()
	{
		return _sollevia.IsGuest();
	}

	private bool IsEverLogged()
	{
		return _sollevia.IsEverLogged;
	}

	/// <summary>
	/// Refresh only ever deactivates: ServerToggle hides when the last initialization response has
	/// showCombatK false, and any mode but Always hides once IsEverLogged is true; nothing here
	/// reactivates the button.
	/// </summary>
	private void Refresh(bool val)
	{
		if(_sollevia == null)
			return;

		if(activeLabel != null)
		{
			if(IsGuest())
			{
				activeLabel.text = "Inactive";
				activeLabel.color = Color.red;
			}
			else
			{
				activeLabel.text = "Active";
				activeLabel.color = Color.green;
			}
        }
        
		// Logic for setting visiblity
        if( (whenVisible == SolleviaButton.WhenVisible.ServerToggle && !Managers.Initialization.LastResponse.showCombatK) ||
			(whenVisible != SolleviaButton.WhenVisible.Always && IsEverLogged()))
			gameObject.SetActive(false);
    }
	
	public void OnSolleviaButton()
	{
		if (_sollevia != null)
			_sollevia.OnSolleviaButton();
	}
}
