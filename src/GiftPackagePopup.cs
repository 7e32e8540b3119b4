using UnityEngine;

/// <summary>
/// Tells the player a gift package is waiting; ScreenManager opens it on GIFT_PACKAGE_AVAILABLE.
/// It shows the gift package of the last init reply, which the server has already given: each
/// amount's label only when there is some, and the card when there is one.
/// </summary>
[AddComponentMenu("Tyrant/UI/Gift Package Popup")]
public class GiftPackagePopup : Popup
{
	public tk2dTextMesh GoldLabel;
	public tk2dTextMesh WarBondLabel;
	public tk2dTextMesh SalvageLabel;
	public UICard Card;

	public override void OpenPopup()
	{
		ServiceRewardData gift = Managers.Initialization.LastResponse.GiftPackage;
		ShowAmount(GoldLabel, gift.Gold);
		ShowAmount(WarBondLabel, gift.WarBonds);
		ShowAmount(SalvageLabel, gift.SalvagePoints);
		if (gift.CardID > 0)
		{
			Card.LoadCard(gift.CardID);
			Card.Show();
		}
		else
		{
			Card.Hide();
		}
		base.OpenPopup();
	}

	private void ShowAmount(tk2dTextMesh label, int amount)
	{
		label.gameObject.SetActive(amount > 0);
		label.text = amount.ToString();
	}
}
