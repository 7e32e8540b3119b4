using UnityEngine;

/// <summary>
/// Detail of a combat ability. Like the card detail it is shown outside ScreenManager's popup
/// stack, so it is open while it is shown.
/// </summary>
[AddComponentMenu("Tyrant/UI/Ability Detail Popup")]
public class AbilityDetailPopup : Popup
{
	public bool isOpen
	{
		get { return gameObject.activeSelf; }
	}

	public void CloseDetail()
	{
		Hide();
	}
}
