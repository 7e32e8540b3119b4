/*
 * Drives the store screen: it turns the store service's packs and promo items into grid tiles,
 * starts gold, war bond and in-app purchases, and shows the cards or items that come back. Each
 * purchase request records the last pack ID, promo item and transaction kind. OnPurchase records
 * them again from the server's reply, so BuyAgain and the BuyAgain properties can repeat or price
 * the same buy. Results arrive through Messenger events that are added in Awake and removed in
 * OnDestroy. A successful buy picks a reward popup by card count and item list, and a failed buy
 * with a full inventory opens a salvage path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Data;

/// <summary>
/// Kind of the last purchase; BuyAgain and the BuyAgain properties switch on it to choose what to
/// repeat and which price and currency apply.
/// </summary>
public enum TStoreTransaction
{
    PackGold,
    PackTokens,
    PromoItem
}

/// <summary>
/// Display data for one store tile. PackID above zero marks a pack and PromoID above zero marks a
/// promo item; with both at zero the tile is the war bond entry, which is how StoreGridBox.OnTapped
/// routes a tap.
/// </summary>
public class StoreData :DataObject
{
    public string ProductID { get; set; }
    public string ItemTitle { get; set; }
    public string Cost { get; set; }
    public string CostIcon { get; set; }
    public string ItemImage { get; set; }
    public string WebImage { get; set; }
    public string AnimImage { get; set; }
    /// <summary>
    /// Compared with AbstractManagers.GameTime.seconds by the tile; a value of zero or less shows
    /// no countdown.
    /// </summary>
    public long EndTime { get; set;}
    public string DiscountString { get; set;}
    public string Bundle { get; set; }
    public string SpecialIcon { get; set;}
    public bool IsWarBondPackage { get; set; }
    public int PromoID { get; set; }
    public int PackID { get; set; }
}

[AddComponentMenu("Tyrant/Store/Store Controller")]
public class StoreController : MonoBehaviour  {
    #region SerializeFields
    [SerializeField]
    private StorePackPanel PackPanel;
    [SerializeField]
    private StorePromoPanel PromoPanel;
    [SerializeField]
    private StoreGrid storeGrid;
    [SerializeField]
    private StoreBanner storeBanner;
    [SerializeField]
    private StoreConfirmPopup ConfirmSinglePopup;
    [SerializeField]
    private StoreInfoPopup storeInfoPopup;
    [SerializeField]
    private StorePackPopup ConfirmMultiPopup;
    [SerializeField]
    private BuyWarBondPopup WarBondPopup;
    [SerializeField]
    private GachaPopup gachaPopup;
    [SerializeField]
    private MultiGachaPopup multiGachaPopup;
    [SerializeField]
    private AudioClip ButtonTapSound;
    [SerializeField]
    private tk2dTextMesh cardCountLabel;
    [SerializeField]
    private tk2dTextMesh wbLabel;
    [SerializeField]
    private CardRewardPopup manyPackPopup;
    [SerializeField]
    private Popup tooManyCards;
    [SerializeField]
    private tk2dButton salvageMultiButton;
    [SerializeField]
    private ConfirmSalvagePopup ConfirmSalvage;
    #endregion

    /// <summary>
    /// Also set from a promo purchase's product ID in OnPurchase, so it names a pack only when
    /// _lastTrans is a pack kind.
    /// </summary>
    protected int _lastPackID;
    /// <summary>
    /// Null until a promo is bought or opened; BuyAgainCost and BuyAgainUsesWarbonds read it only
    /// when _lastTrans is PromoItem.
    /// </summary>
    protected ServicePromoItemData _lastPromoItem;
    /// <summary>
    /// Starts as PackGold, the enum's first value, before any purchase is made.
    /// </summary>
    protected TStoreTransaction _lastTrans;

    /// <summary>
    /// Price for Buy Again in the currency of the last transaction; for example, after a token pack
    /// it is that pack's WarBondCost, read fresh from the store.
    /// </summary>
    public int BuyAgainCost
    {
        get
        {
            switch(_lastTrans)
            {
                case TStoreTransaction.PackGold:
                    return _lastPack.GoldCost;
                case TStoreTransaction.PackTokens:
                    return _lastPack.WarBondCost;
                case TStoreTransaction.PromoItem:
                    return _lastPromoItem.Cost;
            }
            return 0;
        }
    }

    /// <summary>
    /// Looks the pack up on every read, so prices follow the latest store refresh; a pack missing
    /// from the store gives a blank ServiceStorePackData instead of null.
    /// </summary>
    protected ServiceStorePackData _lastPack
    {
        get
        {
            return Managers.Store.GetStorePack(_lastPackID) ?? new ServiceStorePackData();
        }
    }

    /// <summary>
    /// Gold packs pay in gold and token packs in war bonds, while a promo item states its own
    /// currency.
    /// </summary>
    public bool BuyAgainUsesWarbonds
    {
        get
        {
            if (_lastTrans == TStoreTransaction.PromoItem)
                return _lastPromoItem.UsesWarBonds;

            if (_lastTrans == TStoreTransaction.PackGold)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Balance that Buy Again would spend from, chosen by BuyAgainUsesWarbonds.
    /// </summary>
    public int BuyAgainCurrencyBalance
    {
        get
        {
            if (BuyAgainUsesWarbonds)
                return Managers.Player.WarBonds;

            return Managers.Player.Gold;
        }
    }

    void Awake()
    {
        // Listeners are added before the refresh calls below so that any update those calls raise
        // reaches this controller.
        Messenger<BuyResponse>.AddListener("STORE_PURCHASE", OnPurchase);
        Messenger.AddListener("STORE_ITEMS_UPDATED", OnItemsUpdated);
        Messenger.AddListener("PLAYER_DATA_UPDATED", OnPlayerUpdated);

        Messenger<VerifyPurchaseResponse>.AddListener("IAP_ITEM_PURCHASED", OnPurchaseIAP);

        // Fills the grid from the data the store already holds before the refresh brings new data.
        OnItemsUpdated();
        Managers.Store.Refresh();
        Managers.IAP.RefreshItems();

        UpdateCount();
        // A screen opened with an item_id parameter goes straight to that promo's info or gacha
        // popup; int.Parse throws if the value is not numeric.
        if (Managers.ScreenMgr.ScreenParams.ContainsKey("item_id")){
            BuyPromoItem(int.Parse(Managers.ScreenMgr.ScreenParams["item_id"]));
        }
    }

    void Start() {
        Managers.Tutorial.SendEvent("nav", "store");
        Managers.Tutorial.SendEvent("inCombat", "0");
    }

    void OnDestroy()
    {
        // Mirrors Awake's listeners so the Messenger keeps no handler of a destroyed controller.
        Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", OnPurchase);
        Messenger.RemoveListener("STORE_ITEMS_UPDATED", OnItemsUpdated);
        Messenger.RemoveListener("PLAYER_DATA_UPDATED", OnPlayerUpdated);
        Messenger<VerifyPurchaseResponse>.RemoveListener("IAP_ITEM_PURCHASED", OnPurchaseIAP);
    }

    void OnPlayerUpdated()
    {
        UpdateCount();
    }

    void UpdateCount()
    {
        // For example, 37 cards owned with a limit of 50 shows "Cards:" above "37/50".
        cardCountLabel.text = "Cards:\n" + Managers.Deck.GetTotalCardsOwned().ToString() + "/" + Managers.Player.MaxCards;
        wbLabel.text = Managers.Player.WarBonds.ToString();
    }

    public void OnTapViewDropRates()
    {
        string url = Managers.Store.StoreDropRateLink;
        // When no link is configured, the tap does nothing.
        if (string.IsNullOrEmpty(url)){ return; }
        Application.OpenURL(url);
    }

    void OnPurchaseIAP(VerifyPurchaseResponse response)
    {
        // && binds tighter than ||, so any non-null item list shows the reward even when no cards
        // came back; IAP rewards are shown with Buy Again hidden.
        if(response.NewCards != null && response.NewCards.Count > 0 || response.NewItems != null)
        {
            OnSuccessPack(response.NewCards, response.NewItems, true);
        }
    }

    void OnPurchase(BuyResponse response)
    {
        if (response.Response.Result)
        {
            Debug.Log("buy success, with message: " + response.Response.ResultMessage);

            // The request's ProductID serves as both the pack ID and the promo ID; the request
            // message below decides which one it was.
            _lastPackID = response.Request.ProductID;
            ServicePromoItemData promo = Managers.Store.GetPromoItem(response.Request.ProductID);

            // Replaced only when the ID matches a current promo, so a pack purchase leaves the
            // previous promo in place.
            if(promo != null)
            	_lastPromoItem = promo;

            // An unrecognised message leaves _lastTrans as the call that started the purchase set
            // it.
            switch (response.Request.Message)
            {
                case "buyPackGold":
				    _lastTrans = TStoreTransaction.PackGold;
                    break;
                case "buyPackTokens":
				    _lastTrans = TStoreTransaction.PackTokens;
                    break;
                case "buyStorePromoGold":
				    _lastTrans = TStoreTransaction.PromoItem;
                    break;
                case "buyStorePromoTokens":
				    _lastTrans = TStoreTransaction.PromoItem;
                    break;
            }

            // Packs go straight to the reward popups, while promos first choose between a
            // single-card view, a multi-card view and a plain item view.
            switch (_lastTrans)
            {
                case TStoreTransaction.PackGold:
                    OnSuccessPack(response.NewCards, response.NewItems, response.hideBuyAgain);
                    break;
                case TStoreTransaction.PackTokens:
                    OnSuccessPack(response.NewCards, response.NewItems, response.hideBuyAgain);
                    break;
                case TStoreTransaction.PromoItem:
                    OnSuccessPromoItem(response);
                    break;
            }

			// Card count and war bond balance change after any successful buy.
			UpdateCount();
        }
        else // Failure
        {
            // A full inventory opens the too-many-cards popup; the salvage button shows only when
            // at least five commons can be salvaged, so a count of four hides it.
            if(response.inventoryFull)
            {
                tooManyCards.OpenPopup("Purchase Failed", response.Response.ResultMessage);
                if(Managers.Deck.GetSalvageCommonsCount() >= 5)
                {
                    salvageMultiButton.gameObject.SetActive(true);
                }
                else
                {
                    salvageMultiButton.gameObject.SetActive(false);
                }
            }
            else
            {
                Managers.ScreenMgr.Say("Purchase failed", response.Response.ResultMessage);
            }
        }
    }

    /// <summary>
    /// Shows only the first built card, in the single-card confirm popup; an empty result shows a
    /// message.
    /// </summary>
    protected void OnSuccessPackCard(BuyResponse response)
    {
        List<Card> NewCards = Managers.Card.BuildFromCardData(response.NewCards,true);

        if (NewCards.Count > 0) {
            ConfirmSinglePopup.OpenPopupWithCard(this, NewCards[0]);
        } else {
            Managers.ScreenMgr.Say("Purchase did not return any cards.");
        }
    }

    /// <summary>
    /// More than four cards, or any item list, uses the CardRewardPopup; one to four cards use the
    /// multi-card popup; no cards shows a message. For example, five cards go to CardRewardPopup,
    /// while three cards with no items go to ConfirmMultiPopup.
    /// </summary>
    protected void OnSuccessPack(List<ServiceCardData> NewCards, List<ServiceItemData> NewItems, bool hideBuyAgain) {
        // Built only to count the cards; the popups are given the raw service data.
        List<Card> NewCardObjects = Managers.Card.BuildFromCardData(NewCards, true);

		// Get the picture of the pack that was bought...
		string anim = _lastTrans != TStoreTransaction.PromoItem || _lastPromoItem == null ? "tyrantpack" : _lastPromoItem.Picture;

		// "tyrantpack" is the fallback when the promo has no picture or no promo was bought, as
		// well as for gold and token packs.
		if(string.IsNullOrEmpty(anim)){ anim = "tyrantpack"; }

        if (NewCardObjects.Count > 4 || NewItems != null) {
            // Reuses a CardRewardPopup already in the scene. Otherwise it instantiates the prefab
            // and keeps the instance in manyPackPopup.
            UnityEngine.Object pop = FindObjectOfType(typeof(CardRewardPopup));

            if (pop == null) {
                manyPackPopup = Instantiate(manyPackPopup) as CardRewardPopup;
            } else {
                manyPackPopup = pop as CardRewardPopup;
            }

            manyPackPopup.SetController(this);
            // When hideBuyAgain is set, an extra false is passed; otherwise the popup's default
            // for that argument applies.
            if (hideBuyAgain)
                manyPackPopup.OpenPopupWithCardsAndItems(NewCards, NewItems, anim, false);
            else
                manyPackPopup.OpenPopupWithCardsAndItems(NewCards, NewItems, anim);
		}
		else if(NewCardObjects.Count > 0)
		{
            // Without hideBuyAgain the popup is given this controller; with it, no controller is
            // passed.
            if (hideBuyAgain)
                ConfirmMultiPopup.OpenPopupWithCards(NewCards, anim);
            else
                ConfirmMultiPopup.OpenPopupWithCards(this, NewCards, anim);

        } else {
            Managers.ScreenMgr.Say("Purchase did not return any cards.");
        }
    }

    /// <summary>
    /// The checks run in order. A card-specific or rarity promo, or a gacha with exactly one card,
    /// shows one card. A mini pack, a multi-card gacha, any reply with more than one card, or any
    /// item list goes to the pack popups. Anything else shows the promo itself. NewCards is read
    /// unless an earlier check has already matched, so it must be non-null in those cases.
    /// </summary>
    protected void OnSuccessPromoItem(BuyResponse response)
    {
        if (_lastPromoItem.IsCardSpecific || _lastPromoItem.IsCardRarity || (_lastPromoItem.IsCardGacha && response.NewCards.Count == 1)) {
            OnSuccessPackCard(response);
        } else if (_lastPromoItem.IsMiniPack || (_lastPromoItem.IsCardGacha && response.NewCards.Count > 1) || response.NewCards.Count > 1 || response.NewItems != null) {
            OnSuccessPack(response.NewCards, response.NewItems, response.hideBuyAgain);
        } else {
            ConfirmSinglePopup.OpenPopupWithItem(this, _lastPromoItem);
        }
    }

    /// <summary>
    /// Rebuilds every tile in a fixed order: store packs, then the war bond entry, then promo
    /// items; the grid is given the whole list each time.
    /// </summary>
    void OnItemsUpdated()
    {
        List<DataObject> items = new List<DataObject>();

        foreach(ServiceStorePackData pack in Managers.Store.StorePacks)
        {
            StoreData data = new StoreData();
            data.ItemTitle = pack.Name;
            data.ItemImage = pack.Picture;
            // A pack with no gold cost shows its war bond price instead; for example, GoldCost
            // 12345 is shown as "12,345" with the gold icon.
            if (pack.GoldCost > 0)
            {
                data.Cost = pack.GoldCost.ToString("#,##0");
                data.CostIcon = "icon_gold";
            }
            else
            {
                data.Cost = string.Empty + pack.WarBondCost;
                data.CostIcon = "icon_warbond";
            }
            data.PackID = pack.PackID;
            items.Add(data);
        }

        // Hardcode the War Bond Package
        StoreData x = new StoreData();
        // PackID and PromoID both stay zero, which makes a tap on this tile open the war bond
        // purchase.
        x.ItemTitle = "Get War Bonds";
        x.ItemImage = "graphic_wb_5";
        // An empty CostIcon makes the tile hide its cost icon.
        x.Cost = string.Empty;
        x.CostIcon = string.Empty;
        items.Add(x);

        foreach (ServicePromoItemData item in Managers.Store.PromoItems)
        {
            StoreData data = new StoreData();
            data.ItemTitle = item.Name;
            // Only one image field is set, preferring animation, then web picture, then sprite,
            // which is the same order the tile checks them in.
            if (!string.IsNullOrEmpty(item.AnimPicture))
                data.AnimImage = item.AnimPicture;
            else if (!string.IsNullOrEmpty(item.WebPicture))
                data.WebImage = item.WebPicture;
            else
                data.ItemImage = item.Picture;
            if (item.GoldCost > 0)
            {
                data.Cost = item.GoldCost.ToString("#,##0");
                data.CostIcon = "icon_gold";
            }
            else if (item.WarBondCost > 0)
            {
                data.Cost = string.Empty + item.WarBondCost;
                data.CostIcon = "icon_warbond";
            }
            else
            {
                // A promo with neither a gold nor a war bond cost shows its DisplayPrice text with
                // no icon.
                data.Cost = string.Empty + item.DisplayPrice;
                data.CostIcon = string.Empty;
            }
            
            // Must be above zero for a tap on this tile to open this promo.
            data.PromoID = item.ItemID;
            data.DiscountString = item.Discount;
            data.EndTime = item.EndTime;
            data.Bundle = item.Bundle;
            items.Add(data);
        }

        // The banner is refreshed from the store's BannerItem at the same time as the grid.
        storeGrid.SetData(items);
        storeBanner.UpdateElement(Managers.Store.BannerItem);
    }

    public void AddWarBondsTapped()
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        AddWarBonds(0);
    }

    /// <summary>
    /// Opens a new war bond popup with the shortfall; for example, a cost of 50 with 20 war bonds
    /// in hand opens it with 30. Called with 0, the amount passed is the negated balance.
    /// </summary>
    protected void AddWarBonds(int minWarBondsNeeded)
    {
        BuyWarBondPopup popup = UnityEngine.Object.Instantiate(WarBondPopup) as BuyWarBondPopup;
        minWarBondsNeeded -= Managers.Player.WarBonds;
        popup.OpenPopup(minWarBondsNeeded);
    }
    
    /// <summary>
    /// Always asks for confirmation, so a tile tap or an item_id parameter only opens the promo's
    /// popup.
    /// </summary>
    public void BuyPromoItem(int promoID)
    {
        ServicePromoItemData item = Managers.Store.GetPromoItem(promoID);
        BuyPromoItem(item, true);
    }

    /// <summary>
    /// A promo no longer in the store (null) is ignored. Otherwise it is stored as the last
    /// transaction before any check, so Buy Again repeats it. When confirm is true, this only opens
    /// an info or gacha popup.
    /// </summary>
    public void BuyPromoItem(ServicePromoItemData item, bool confirm)
    {
        if (item == null) return;
        _lastPromoItem = item;
        _lastTrans = TStoreTransaction.PromoItem;
        if (confirm) {
            // Non-gacha promos get the info popup. A gacha gets the single or the multi gacha
            // popup, depending on which data the promo carries, and neither if both are null.
            if (!item.IsCardGacha) {
                storeInfoPopup.OpenPopup(this, item.Name, item.Picture, item.Desc, item.GoldCost, item.WarBondCost, item.WebPicture, item.Cards);
                if (item.CardID > 0)
                    storeInfoPopup.setCard(item.CardID);
                if (!string.IsNullOrEmpty(item.Bundle))
                    storeInfoPopup.setBundle(item.Bundle);
                Managers.Analytics.addClientEvent("promoInfoPopup", true, item.ItemID);
            } else {
                if (item.gachaData != null) {
                    gachaPopup.OpenPopup(this, item.ItemID, item.gachaData);
                } else if (item.multiGachaData != null){
                    multiGachaPopup.OpenPopup(this, item.ItemID, item.multiGachaData);
                }
                Managers.Analytics.addClientEvent("eventBoxPopup", true, item.ItemID);
            }
        } else {
            // A promo with a bundle is bought through IAP by that bundle, and OnPurchaseIAP
            // handles the IAP_ITEM_PURCHASED reply.
            if (!string.IsNullOrEmpty(item.Bundle)) {
                Managers.Store.RemovePromoTemporarily(item.ItemID);
                Managers.IAP.Purchase(item.Bundle);
            } else {
                // Only war bond promos are checked here. Gold promos go straight to the store, and
                // OnPurchase shows any failure reply.
                if (item.UsesWarBonds && !VerifyFunds(item.Cost)) {
                    AddWarBonds(item.Cost);
                    return;
                }

                Managers.Store.BuyPromoItem(item);
            }
        }
    }

    /// <summary>
    /// A pack with a gold cost is bought at once, while a war bond pack first opens the info popup.
    /// </summary>
    public void BuyPack(int packID) {
        ServiceStorePackData pack = Managers.Store.GetStorePack(packID);
        if (pack.GoldCost > 0) {
            BuyPackGold(packID, false);
        } else {
            BuyPackTokens(packID, true);
        }
    }

    /// <summary>
    /// Records the pack for Buy Again and sends the gold purchase with no local balance check.
    /// </summary>
    public void BuyPackGold(int packID, bool confirm)
    {
        _lastPackID = packID;
        _lastTrans = TStoreTransaction.PackGold;

        ServiceStorePackData data = Managers.Store.GetStorePack(packID);
        Managers.Store.BuyPackGold(packID);
    }
    
    /// <summary>
    /// With confirm set, the info popup opens. Without it, a balance below WarBondCost opens the
    /// war bond popup for the shortfall instead of buying.
    /// </summary>
    public void BuyPackTokens(int packID, bool confirm)
    {
        _lastPackID = packID;
        _lastTrans = TStoreTransaction.PackTokens;

        ServiceStorePackData data = Managers.Store.GetStorePack(packID);
        if (confirm) {
            storeInfoPopup.OpenPopup(this, data.Name, data.Picture, data.Desc, data.GoldCost, data.WarBondCost, null, null);
            Managers.Analytics.addClientEvent("packInfoPopup", true, packID);
        } else {
            if (!VerifyFunds(data.WarBondCost)){
                AddWarBonds(data.WarBondCost);
            } else {
                Managers.Store.BuyPackTokens(packID);
            }
        }
    }
    
    /// <summary>
    /// Repeats the recorded transaction without confirmation, so war bond checks and bundle
    /// purchases run as they do in a direct buy.
    /// </summary>
    public void BuyAgain()
    {
        Debug.Log("Buy Again: " + _lastTrans.ToString());
        switch(_lastTrans)
        {
            case TStoreTransaction.PackTokens:
                BuyPackTokens(_lastPackID, false);
                break;
            case TStoreTransaction.PackGold:
                BuyPackGold(_lastPackID,false);
                break;
            case TStoreTransaction.PromoItem:
                BuyPromoItem(_lastPromoItem, false);
                break;
        }
    }

    /// <summary>
    /// True when the balance covers the price; for example, 30 war bonds against a price of 30
    /// passes.
    /// </summary>
    protected bool VerifyFunds(int warBondPrice)
    {
        return (Managers.Player.WarBonds >= warBondPrice);
    }
    
    /// <summary>
    /// Replaces the too-many-cards popup with the salvage confirm, which shows the current count of
    /// salvageable commons.
    /// </summary>
    public void SalvageMultiTapped()
    {
        tooManyCards.ClosePopup();
        ConfirmSalvage.OpenPopup(Managers.Deck.GetSalvageCommonsCount(), true, false); // salvage commons
    }

    public void SalvageConfirmTapped()
    {
        SalvageMultiConfirmed();
    }

    public void SalvageCancelTapped()
    {
        ConfirmSalvage.ClosePopup();
    }

    public void SalvageMultiConfirmed()
    {
        ConfirmSalvage.ClosePopup();
        // The count is read before SalvageMultipleCommon runs, so the event reports how many
        // commons are being salvaged.
        Managers.Tutorial.SendEvent("numCardsSalvaged", Managers.Deck.GetSalvageCommonsCount().ToString());
        Managers.Store.SalvageMultipleCommon();
    }
}
