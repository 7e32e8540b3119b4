using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;

/// <summary>
/// Shows the one to four cards a pack gave, one a slot, under the art of the pack.
/// </summary>
[AddComponentMenu("Tyrant/Store/Store Pack Popup")]
public class StorePackPopup : StorePurchasePopup
{
	public UICard[] CardSlots;
	public tk2dSprite PackSprite;

	public void OpenPopupWithCards(List<ServiceCardData> cards, string anim)
	{
		OpenPopupWithCards(null, cards, anim);
	}

	/// <summary>
	/// A null controller leaves out the buy-again button. Slots beyond the cards are hidden.
	/// </summary>
	public void OpenPopupWithCards(StoreController controller, List<ServiceCardData> cards, string anim)
	{
		UICard.LoadSlots(CardSlots, Managers.Card.BuildFromCardData(cards, true));
		Managers.Sprite.SwapSprite(PackSprite, TSprite.UI, anim);
		ShowBuyAgain(controller);
		OpenPopup();
	}
}
