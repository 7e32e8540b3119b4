/*
 * Sells items by loading the server's "iOS" identifier list, pricing them from a fixed table and
 * sending each purchase straight to the service for verification on the "Web" platform.
 * RefreshItems starts the base class's identifier request, and its callback lands in
 * MapPurchaseIdentifiers, which rebuilds _items. Purchase looks up the requested id in that list,
 * so RefreshItems has to finish first. Verification results are handled by the base
 * OnReceiptVerified.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/IAP Mock Manager")]
public class IAPMockManager : IAPManager, IPurchaseManager
{
    /// <summary>
    /// Always true, so callers never see purchasing as unavailable.
    /// </summary>
    public bool CanMakePayments
    {
        get { return true; }
    }


    #region GameManager implementation

    /// <summary>
    /// Only marks the manager started; items stay unloaded until RefreshItems runs.
    /// </summary>
    public override void Startup()
    {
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
        // Iterates _items directly, so a purchase before any successful RefreshItems finds no list
        // to search.
        foreach (WarBondData wb in _items)
        {
            if (wb.ProductID == identifier)
            {
                item = wb;
                break;
            }
        }

        // An unknown id fails locally with an empty message and makes no server call or analytics
        // report.
        if (item == null)
        {
            Messenger<string>.Broadcast(GameEvent.IAP_PURCHASE_FAILED, string.Empty);
            return;
        } 

        // The product id is sent in place of receipt data and the signature is empty.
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
        GetPurchaseIdentifiers("iOS");
    }

    #region RetrieveIdentifiers delegate

    protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
    {
        // A null list keeps the previous _items and sends no update event.
        if (identifiers == null)
        {
            Debug.LogWarning("no purchase identifiers");
            return;
        }

        // the server does not return the cost, so set them here
        Dictionary<string, string> costMap = new Dictionary<string, string>();
        // Prices keyed by product id; any identifier not listed gets "$0.00", so a new server
        // product shows as free until added here.
        costMap.Add("com.priletia.tyrant.t5", "$4.99");
        costMap.Add("com.priletia.tyrant.t10", "$9.99");
        costMap.Add("com.priletia.tyrant.t20", "$19.99");
        costMap.Add("com.priletia.tyrant.t50", "$49.99");
        costMap.Add("com.priletia.tyrant.t60", "$99.99");
        costMap.Add("com.priletia.tyrant.t70", "$199.99");
        costMap.Add("com.priletia.tyrant.nbp", "$19.99");

        // Replaced, not merged, so products dropped by the server disappear from the store.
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

        // Sent once, after the whole list is built.
        Messenger.Broadcast(GameEvent.IAP_ITEMS_UPDATED);
    }

    #endregion

    #region IPurchaseManager interface
    /// <summary>
    /// Explicit interface members expose the same fields as the base properties.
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
