/*
 * Sells items by loading the server's "NotSollevia" identifier list, pricing them from a fixed
 * table, and verifying each purchase through the service under the "Web" platform. RefreshItems
 * starts the base class's identifier request, whose callback reaches MapPurchaseIdentifiers to
 * rebuild _items. Purchase depends on that list already existing to find the requested product.
 * Verification results go through the base OnReceiptVerified, which updates game state and raises
 * the success or failure events.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/IAP Web Manager")]
public class IAPWebManager : IAPManager, IPurchaseManager
{
    public bool CanMakePayments
    {
        // Always reports that payments can be made.
        get { return true; }
    }


    #region GameManager implementation

    public override void Startup()
    {
        // No items are requested here; a caller must invoke RefreshItems.
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    #endregion

    #region Service

    public void Purchase(string identifier)
    {
        Debug.Log("attempting fake purchase");

        WarBondData item = null;
        // Searches the list built by MapPurchaseIdentifiers, so RefreshItems must have completed
        // first.
        foreach (WarBondData wb in _items)
        {
            if (wb.ProductID == identifier)
            {
                item = wb;
                break;
            }
        }

        // A product absent from the list fails with an empty message, and no verification request
        // is made.
        if (item == null)
        {
            Messenger<string>.Broadcast(GameEvent.IAP_PURCHASE_FAILED, string.Empty);
            return;
        }

        // Sends the product id as the receipt with an empty signature; the reply goes to
        // OnReceiptVerified.
        StartCoroutine(GameManager._service.VerifyPurchase("Web", identifier, string.Empty, OnReceiptVerified));
    }

    protected override void VerifyPurchase(string platform, string receiptData)
    {
    }

    protected override void VerifyPurchase(string platform, string receiptData, string signature)
    {
    }

    #endregion

    public void RefreshItems()
    {
        // Uses the "NotSollevia" platform list of identifiers.
        GetPurchaseIdentifiers("NotSollevia");
    }

    #region RetrieveIdentifiers delegate

    protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
    {
        // On null the old item list stays and no update event fires.
        if (identifiers == null)
        {
            Debug.LogWarning("no purchase identifiers");
            return;
        }

        // the server does not return the cost, so set them here
        Dictionary<string, string> costMap = new Dictionary<string, string>();
        // Server identifiers are priced from this table; anything missing falls back to "$0.00",
        // e.g. an unlisted id shows "$0.00".
        costMap.Add("com.priletia.tyrant.t5", "$4.99");
        costMap.Add("com.priletia.tyrant.t10", "$9.99");
        costMap.Add("com.priletia.tyrant.t20", "$19.99");
        costMap.Add("com.priletia.tyrant.t50", "$49.99");
        costMap.Add("com.priletia.tyrant.t60", "$99.99");
        costMap.Add("com.priletia.tyrant.t70", "$199.99");
        costMap.Add("com.priletia.tyrant.nbp", "$19.99");

        // A fresh list each call, so the result mirrors only the latest server response.
        _items = new List<WarBondData>();
        foreach (ServicePurchaseIdentifierData identifier in identifiers)
        {
            Debug.Log("identifier: " + identifier.Identifier + ", " + identifier.Warbonds);

            WarBondData item = new WarBondData();
            item.ProductID = identifier.Identifier;
            item.WarBondAmount = identifier.Warbonds;
            item.WarBondIcon = identifier.Icon;
            item.Discount = identifier.Discount;
            item.SpecialIcon = identifier.SpecialIcon;
            item.Hidden = identifier.Hidden;
            item.WebPicture = identifier.WebPicture;

            string cost = "$0.00";
            if (costMap.ContainsKey(identifier.Identifier))
            {
                cost = costMap[identifier.Identifier];
            }
            item.WarBondCost = cost;

            _items.Add(item);

        }

        // Listeners are told only after every item is added.
        Messenger.Broadcast(GameEvent.IAP_ITEMS_UPDATED);
    }

    #endregion

    #region IPurchaseManager interface
    /// <summary>
    /// Interface access returns the same backing fields the base class exposes.
    /// </summary>
    List<WarBondData> IPurchaseManager.Items
    {
        get { return _items; }
    }

    bool IPurchaseManager.IsTransactionPending
    {
        get { return _isTransactionPending; }
    }
    #endregion

}
