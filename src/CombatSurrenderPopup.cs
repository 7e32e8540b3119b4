/*
 * Confirms or cancels surrender. Both buttons play a sound and close the popup, and only OK
 * broadcasts the confirmation message.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Surrender Popup")]
public class CombatSurrenderPopup : Popup
{
	public void OKButtonTapped()
	{
		Managers.Audio.PlaySound(this.ButtonTappedSound);
		this.ClosePopup();
		Messenger.Broadcast("COMBAT_SURRENDER_CONFIRMED");
	}

	public void CancelButtonTapped()
	{
		Managers.Audio.PlaySound(this.ButtonTappedSound);
		this.ClosePopup();
	}
}
