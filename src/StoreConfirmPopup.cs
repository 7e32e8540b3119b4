/*
 * Fills the popup with either a card or a promo item, hiding the other slot so only one shows,
 * then sets the title and opens the popup through the base Popup.
 */
using Tyrant.Data;
using UnityEngine;

/// <summary>
/// Shows the single card or the item a promo gave.
/// </summary>
[AddComponentMenu("Tyrant/Store/Store Confirm Popup")]
public class StoreConfirmPopup : StorePurchasePopup
{
	public UICard CardSlot;
	public tk2dSprite ItemSprite;

	public void OpenPopupWithCard(StoreController controller, Card card)
	{
		// Both slots are set on each open, so a card never shows beside an item left from an
		// earlier open.
		CardSlot.gameObject.SetActive(true);
		ItemSprite.gameObject.SetActive(false);
		CardSlot.LoadCard(card);
		TitleText = card.Name;
		ShowBuyAgain(controller);
		OpenPopup();
	}

	public void OpenPopupWithItem(StoreController controller, ServicePromoItemData item)
	{
		CardSlot.gameObject.SetActive(false);
		ItemSprite.gameObject.SetActive(true);
		// The item's picture is looked up among the UI sprites, with no asset bundle.
		Managers.Sprite.SwapSprite(ItemSprite, TSprite.UI, item.Picture);
		TitleText = item.Name;
		ShowBuyAgain(controller);
		OpenPopup();
	}
}
