/*
 * Keeps the player's hand popup in step with combat: each drawn card is added and each played card
 * removed after the base area handles it, and the popup is shown or hidden on request.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Player Panel")]
public class CombatPlayerPanel : CombatArea
{
	protected override void Start()
	{
		base.Start();
		this.HandPopup.HideHand();
	}

	public override void DrawCard(int cardUID, int cardID)
	{
		base.DrawCard(cardUID, cardID);
		Debug.Log("player panel draw card: " + cardUID + ", " + cardID);
		this.HandPopup.AddCardToHand(cardUID, cardID);
	}

	public override void DisplayHand()
	{
		// Time remaining is shown only in arena combat.
		this.HandPopup.ShowTimeRemaining = this.IsArena;
		this.HandPopup.ShowHand();
		if (this.HandPopup.IsShowingAbilities)
		{
			Managers.Tutorial.SendEvent("abilityAvailable", "1");
		}
	}

	public override void HideHand()
	{
		this.HandPopup.HideHand();
	}

	public override void PlayCard(int cardUID, int cardID)
	{
		base.PlayCard(cardUID, cardID);
		Debug.Log("player panel play card: " + cardUID);
		this.HandPopup.RemoveCardFromHand(cardUID);
	}
}
