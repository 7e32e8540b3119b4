using UnityEngine;

/// <summary>
/// Base of the store's popups that show what a purchase gave. Opened with the store controller,
/// they offer to buy the same again, at the price and in the currency the controller gives.
/// </summary>
public class StorePurchasePopup : Popup
{
	public GameObject BuyAgainButton;
	public tk2dTextMesh BuyAgainCostLabel;
	public tk2dSprite BuyAgainCurrencyIcon;

	protected StoreController _controller;

	/// <summary>
	/// Without a controller the buy-again button is hidden.
	/// </summary>
	protected void ShowBuyAgain(StoreController controller)
	{
		_controller = controller;
		BuyAgainButton.SetActive(controller != null);
		if (controller != null)
		{
			BuyAgainCostLabel.text = controller.BuyAgainCost.ToString("#,##0");
			Managers.Sprite.SwapSprite(BuyAgainCurrencyIcon, TSprite.UI, controller.BuyAgainUsesWarbonds ? "icon_warbond" : "icon_gold");
		}
	}

	public void BuyAgainTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		_controller.BuyAgain();
	}
}
