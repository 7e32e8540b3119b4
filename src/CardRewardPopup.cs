using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Shows what a pack, an opened item or a war reward gave: one grid entry per card copy, then the
/// items, under the art of the pack they came from. The store's button to buy the same again
/// shows only when asked for.
/// </summary>
[AddComponentMenu("Tyrant/UI/Card Reward Popup")]
public class CardRewardPopup : Popup
{
	public PagedGrid RewardGrid;
	public tk2dSprite PackSprite;
	public GameObject BuyAgainButton;

	private StoreController _controller;

	/// <summary>
	/// The store that opened the popup, whose last purchase the buy-again button repeats.
	/// </summary>
	public void SetController(StoreController controller)
	{
		_controller = controller;
	}

	public void OpenPopupWithCards(List<ServiceCardData> cards, string anim)
	{
		OpenPopupWithCardsAndItems(cards, null, anim, false);
	}

	/// <summary>
	/// items may be null, as most replies carry none. anim names the pack's art; without one the
	/// art is hidden.
	/// </summary>
	public void OpenPopupWithCardsAndItems(List<ServiceCardData> cards, List<ServiceItemData> items, string anim, bool showBuyAgain = true)
	{
		List<DataObject> rewards = DataObject.convertDataList(Managers.Card.BuildFromCardData(cards, false));
		if (items != null)
		{
			rewards.AddRange(GridCard.ItemEntries(items));
		}
		RewardGrid.EmptyData();
		RewardGrid.RefreshData(rewards);

		PackSprite.gameObject.SetActive(!string.IsNullOrEmpty(anim));
		if (!string.IsNullOrEmpty(anim))
		{
			Managers.Sprite.SwapSprite(PackSprite, TSprite.UI, anim);
		}
		BuyAgainButton.SetActive(showBuyAgain);
		OpenPopup();
	}

	public void BuyAgainTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		_controller.BuyAgain();
	}
}
