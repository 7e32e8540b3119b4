using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;

/// <summary>
/// Tells what a War Bond pack or a promo is and what it costs before it is bought. Its confirm
/// buys what the store controller recorded when it opened the popup.
/// </summary>
[AddComponentMenu("Tyrant/Store/Store Info Popup")]
public class StoreInfoPopup : Popup
{
	public WebLoadingSprite Picture;
	public tk2dTextMesh CostLabel;
	public tk2dSprite CostIcon;
	public PagedGrid CardGrid;
	public UICard CardSlot;

	private StoreController _controller;

	/// <summary>
	/// A gold price shows when there is one, else the War Bond price. cards, those the offer may
	/// give, may be null; cards unknown here are left out.
	/// </summary>
	public void OpenPopup(StoreController controller, string name, string picture, string desc, int goldCost, int warBondCost, string webPicture, List<int> cards)
	{
		_controller = controller;
		TitleText = name;
		DetailText = desc;
		Picture.SetSprite(TSprite.UI, picture, webPicture);
		CostIcon.gameObject.SetActive(true);
		CostLabel.text = goldCost > 0 ? goldCost.ToString("#,##0") : warBondCost.ToString();
		Managers.Sprite.SwapSprite(CostIcon, TSprite.UI, goldCost > 0 ? "icon_gold" : "icon_warbond");

		List<DataObject> shown = new List<DataObject>();
		if (cards != null)
		{
			foreach (int cardID in cards)
			{
				Card card = Managers.Card.GetCardByID(cardID);
				if (card != null)
				{
					shown.Add(card);
				}
			}
		}
		CardGrid.EmptyData();
		CardGrid.RefreshData(shown);
		CardSlot.gameObject.SetActive(false);
		OpenPopup();
	}

	/// <summary>
	/// The card the promo gives.
	/// </summary>
	public void setCard(int cardID)
	{
		CardSlot.gameObject.SetActive(true);
		CardSlot.LoadCard(cardID);
	}

	/// <summary>
	/// A bundle is sold for real money: its price is the platform store's, blank until known.
	/// </summary>
	public void setBundle(string bundle)
	{
		CostIcon.gameObject.SetActive(false);
		CostLabel.text = ((IAPManager)Managers.IAP).GetSkuCost(bundle) ?? string.Empty;
	}

	public void ConfirmTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		_controller.BuyAgain();
	}
}
