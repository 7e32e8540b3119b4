using UnityEngine;
using System.Collections.Generic;

using DorvaDex.Data;

/// <summary>
/// The store's offer (packs, promos, banner), the War Bond prices of refills and repairs, and the
/// purchases. Every purchase reply goes out as STORE_PURCHASE, success or not; the cards it gives
/// reach the deck manager through the reply itself.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Store Manager")]
public class StoreManager : GameManager
{
	private List<ServiceStorePackData> _storePacks = new List<ServiceStorePackData>();
	private List<ServicePromoItemData> _promoItems = new List<ServicePromoItemData>();

	private int _energyCost;
	private int _staminaCost;
	private int _battleEnergyCost;
	private int _shieldCost;

	public List<ServiceStorePackData> StorePacks { get { return _storePacks; } }
	public List<ServicePromoItemData> PromoItems { get { return _promoItems; } }
	public ServiceStoreBannerData BannerItem { get; private set; }

	public int WarBondFortressRepairCost { get; private set; }

	/// <summary>
	/// The War Bonds that fill the energy up.
	/// </summary>
	public int EnergyRefillCost { get { return _energyCost; } }

	/// <summary>
	/// Sent with a reply's data as "store_drop_rate_link"; empty until then.
	/// </summary>
	public string StoreDropRateLink { get; private set; }

	/// <summary>
	/// Starts from the offer and prices of the init reply and takes them again on each later one.
	/// </summary>
	public override void Startup()
	{
		OnInitialDataUpdated();
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Shutdown;
	}

	private void OnInitialDataUpdated()
	{
		InitResponse response = Managers.Initialization.LastResponse;

		UpdateStore(response.StorePacks, response.PromoItems, response.StoreBanner);

		UpdateEnergyCost(response.WarBondEnergyCost);
		UpdateStaminaCost(response.WarBondStaminaCost);
		UpdateBattleEnergyCost(response.WarBondBattleEnergyCost);
		UpdateFortressRepairCost(response.WarBondFortressRepairCost);
		UpdateShieldCost(response.WarBondShieldCost);
	}

	public override void OnAPIResponse(JSONObject json)
	{
		if (json.HasField("store_drop_rate_link"))
		{
			StoreDropRateLink = json.ToJSONString("store_drop_rate_link", string.Empty);
		}
	}

	#region Offer

	public void Refresh()
	{
		StartCoroutine(Service.GetStoreData(OnStoreData));
	}

	private void OnStoreData(GetStoreDataResponse response)
	{
		if (response.Response.Result)
		{
			UpdateStore(response.StorePacks, response.PromoItems, response.StoreBanner);
		}
	}

	/// <summary>
	/// A part given as null keeps what the store held.
	/// </summary>
	private void UpdateStore(List<ServiceStorePackData> packs, List<ServicePromoItemData> promos, ServiceStoreBannerData banner)
	{
		if (packs != null) _storePacks = packs;
		if (promos != null) _promoItems = promos;
		if (banner != null) BannerItem = banner;

		Messenger.Broadcast("STORE_ITEMS_UPDATED");
	}

	public ServiceStorePackData GetStorePack(int packID)
	{
		return _storePacks.Find(p => p.PackID == packID);
	}

	public ServicePromoItemData GetPromoItem(int itemID)
	{
		return _promoItems.Find(p => p.ItemID == itemID);
	}

	/// <summary>
	/// Takes the promo out of the offer until the next refresh brings the list again (a bundle
	/// that is being bought through in-app purchase).
	/// </summary>
	public void RemovePromoTemporarily(int itemID)
	{
		_promoItems.RemoveAll(p => p.ItemID == itemID);
		Messenger.Broadcast("STORE_ITEMS_UPDATED");
	}

	#endregion

	#region Prices

	public void UpdateEnergyCost(int cost)
	{
		_energyCost = cost;
	}

	public void UpdateStaminaCost(int cost)
	{
		_staminaCost = cost;
	}

	public void UpdateBattleEnergyCost(int cost)
	{
		_battleEnergyCost = cost;
	}

	public void UpdateFortressRepairCost(int cost)
	{
		WarBondFortressRepairCost = cost;
	}

	public void UpdateShieldCost(int cost)
	{
		_shieldCost = cost;
	}

	#endregion

	#region Purchases

	public void BuyPackGold(int packID)
	{
		StartCoroutine(Service.BuyPackGold(packID, OnPurchase));
	}

	public void BuyPackTokens(int packID)
	{
		StartCoroutine(Service.BuyPackTokens(packID, OnPurchase));
	}

	/// <summary>
	/// The price the player saw goes along as the expected cost, in War Bonds when the promo has a
	/// War Bond price, else in gold.
	/// </summary>
	public void BuyPromoItem(ServicePromoItemData item)
	{
		if (item.UsesWarBonds)
		{
			StartCoroutine(Service.BuyStorePromoTokens(item.ItemType, item.ItemID, item.Cost, OnPurchase));
		}
		else
		{
			StartCoroutine(Service.BuyStorePromoGold(item.ItemType, item.ItemID, item.Cost, OnPurchase));
		}
	}

	/// <summary>
	/// The reply's user_data (energy and War Bonds) reaches the player while it is parsed.
	/// </summary>
	public void BuyEnergyRefill()
	{
		StartCoroutine(Service.BuyEnergyRefillTokens(OnBuyEnergyRefill));
	}

	private void OnBuyEnergyRefill(BuyRefillResponse response)
	{
		if (response.Response.Result)
		{
			if (response.MaxEnergy > 0) Managers.Player.UpdateMaxEnergy(response.MaxEnergy);
			if (response.WarBondEnergyCost > 0) UpdateEnergyCost(response.WarBondEnergyCost);
		}
		else
		{
			Managers.ScreenMgr.Say("Energy Refill", response.Response.ResultMessage);
		}
	}

	public void claimWarRewards()
	{
		StartCoroutine(Service.claimWarRewards(OnPurchase));
	}

	/// <summary>
	/// A purchase reply may carry the store's new offer (a promo sold out, say). Its pack list is
	/// empty, not null, when the reply has none, so an empty one is taken as absent.
	/// </summary>
	private void OnPurchase(BuyResponse response)
	{
		if (response.Response.Result)
		{
			UpdateStore(response.StorePacks.Count > 0 ? response.StorePacks : null, response.PromoItems, response.StoreBanner);
		}

		Messenger<BuyResponse>.Broadcast("STORE_PURCHASE", response);
	}

	#endregion

	#region Salvage and reset

	public void SalvageMultipleCommon()
	{
		StartCoroutine(Service.SalvageMultipleCommon(OnSalvageMultipleCommon));
	}

	private void OnSalvageMultipleCommon(SalvageCardResponse response)
	{
		if (response.Response.Result)
		{
			UpdateCards(response);
		}
		else
		{
			Managers.ScreenMgr.Say("Salvage", response.Response.ResultMessage);
		}
	}

	/// <summary>
	/// The reply names the dominion card the reset left (new_card_id), which the dominion screen
	/// then shows.
	/// </summary>
	public void ResetDominionCard(int cardID)
	{
		StartCoroutine(Service.ResetDominionCard(cardID, OnResetDominionCard));
	}

	private void OnResetDominionCard(SalvageCardResponse response)
	{
		if (response.Response.Result)
		{
			UpdateCards(response);
			Messenger<int>.Broadcast("SALVAGE_CARD_SUCCESS", response.NewCardID);
		}
		else
		{
			Managers.ScreenMgr.Say("Reset Dominion", response.Response.ResultMessage);
		}
	}

	/// <summary>
	/// The reply names the upgraded card (new_card_id), which the dominion screen then shows; a
	/// refused upgrade has the screen redrawn from the cards the reply carries.
	/// </summary>
	public void UpgradeDominionCard(int cardID)
	{
		StartCoroutine(Service.UpgradeDominionCard(cardID, OnUpgradeDominionCard));
	}

	private void OnUpgradeDominionCard(UpgradeCardResponse response)
	{
		Managers.Deck.UpdateInventory(response.Cards);
		Managers.Deck.UpdateDecks(response.Decks);
		if (response.Response.Result)
		{
			Messenger<int>.Broadcast("UPGRADE_CARD_SUCCESS", response.NewCardID);
		}
		else
		{
			Managers.ScreenMgr.Say("Upgrade Dominion", response.Response.ResultMessage);
			Messenger.Broadcast("DOMINION_CARD_UPDATED");
		}
	}

	/// <summary>
	/// Salvage replies are not APIResponses, so their cards and decks are handed on here (user_data
	/// already went to the player while parsing).
	/// </summary>
	private void UpdateCards(SalvageCardResponse response)
	{
		if (response.Cards.Count > 0)
		{
			Managers.Deck.UpdateInventory(response.Cards);
		}
		Managers.Deck.UpdateDecks(response.Decks);
	}

	#endregion
}
