using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// The War Bond packs on sale for real money, one tile each (bundles, which are hidden, left out):
/// a tapped tile buys its pack through the platform's store. The store makes a copy of this popup
/// each time, so a closed one is destroyed.
/// </summary>
[AddComponentMenu("Tyrant/Store/Buy War Bond Popup")]
public class BuyWarBondPopup : Popup
{
	public StoreGrid WarBondGrid;
	public tk2dTextMesh NeededLabel;

	void OnEnable()
	{
		Messenger<WarBondData>.AddListener("STORE_WB_ITEM_SELECTED", OnWarBondSelected);
		Messenger.AddListener("IAP_PURCHASE_SUCCESS", ClosePopup);
		Messenger<string>.AddListener("IAP_PURCHASE_FAILED", OnPurchaseFailed);
	}

	void OnDisable()
	{
		Messenger<WarBondData>.RemoveListener("STORE_WB_ITEM_SELECTED", OnWarBondSelected);
		Messenger.RemoveListener("IAP_PURCHASE_SUCCESS", ClosePopup);
		Messenger<string>.RemoveListener("IAP_PURCHASE_FAILED", OnPurchaseFailed);
	}

	/// <summary>
	/// amount is how many more War Bonds the player needs; none is told when it is 0 or less.
	/// </summary>
	public void OpenPopup(int amount)
	{
		List<DataObject> packs = new List<DataObject>();
		if (Managers.IAP.Items != null)
		{
			foreach (WarBondData pack in Managers.IAP.Items)
			{
				if (!pack.Hidden)
				{
					packs.Add(pack);
				}
			}
		}
		WarBondGrid.SetData(packs);
		NeededLabel.gameObject.SetActive(amount > 0);
		NeededLabel.text = string.Format("You need {0} more War Bonds", amount);
		OpenPopup();
	}

	public override void ClosePopup()
	{
		base.ClosePopup();
		Destroy(gameObject);
	}

	void OnWarBondSelected(WarBondData pack)
	{
		Managers.IAP.Purchase(pack.ProductID);
	}

	void OnPurchaseFailed(string error)
	{
		Managers.ScreenMgr.Say("Purchase Failed", error);
	}
}
