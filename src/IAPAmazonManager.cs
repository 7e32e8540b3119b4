/*
 * Connects the Amazon in-app purchasing plugin to the game's purchase manager. RefreshItems asks
 * for the service's purchase identifiers, and the MapPurchaseIdentifiers override stores them and
 * asks Amazon for product data on those SKUs. onGetProductData then joins Amazon's products with
 * the stored identifiers into a list of WarBondData items sorted by amount, and broadcasts
 * IAP_ITEMS_UPDATED. Purchase works only once product data has arrived, and onPurchase sends each
 * successful receipt to the game service for verification. The response listeners are added in
 * OnEnable and removed in OnDisable, and on non-Amazon builds the component destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.amazon.device.iap.cpt;


[AddComponentMenu("Tyrant/Managers/IAP Amazon Manager")]
public class IAPAmazonManager : IAPManager, IPurchaseManager
{
    private string amazonUserID;
    /// <summary>
    /// Amazon product data keyed by SKU; it stays null until the first product-data response
    /// arrives, and until then Purchase refuses to start.
    /// </summary>
    private Dictionary<string, ProductData> _products;
    /// <summary>
    /// Kept from MapPurchaseIdentifiers until Amazon answers, so onGetProductData can copy amounts,
    /// icons and flags onto the matching products.
    /// </summary>
    private List<ServicePurchaseIdentifierData> _lastPurchaseIdentifiers;

    // temp per transaction vars
    private string _lastPurchasedProductID;

    public bool CanMakePayments
    {
        get
        {
            // Always reports true; nothing is asked of the plugin.
            return true;
        }
    }

    public override void Startup()
    {
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    public void Purchase(string identifier)
    {
        // With no product data yet, or an empty map, the purchase fails at once through the
        // IAP_PURCHASE_FAILED message.
        if (_products != null && _products.Count > 0)
        {
            Debug.Log("preparing to purchase product: " + identifier);
            // Set before the asynchronous request; onPurchase clears it for every status,
            // including failure.
            _isTransactionPending = true;
            _lastPurchasedProductID = identifier;

            var skuInput = new SkuInput();
            skuInput.Sku = identifier;
            AmazonIapV2Impl.Instance.Purchase(skuInput);
        }
        else
        {
            Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", "No products found.");
        }
    }

    protected override void VerifyPurchase(string platform, string receiptData)
    {
        // not implemented for Amazon
    }

    protected override void VerifyPurchase(string platform, string receiptData, string signature)
    {
        // not implemented for Amazon
    }

    protected void VerifyPurchase(string platform, string sku, string token, string signature)
    {
        // Runs as a coroutine, and the result comes back through OnReceiptVerified.
        StartCoroutine(GameManager._service.VerifyPurchase(platform, sku, token, signature, OnReceiptVerified));
    }

    public void RefreshItems()
    {
        GetPurchaseIdentifiers("Amazon");
    }

    protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
    {
        // A null list leaves the earlier identifiers and items as they were.
        if (identifiers == null)
        {
            Debug.LogWarning("no purchase identifiers");
            return;
        }

        Debug.Log("total purchase identifiers received: " + identifiers.Count);
        _lastPurchaseIdentifiers = identifiers;

        // clear existing items
        _items = new List<WarBondData>();

        var skusInput = new SkusInput();
        skusInput.Skus = new List<string>();
        foreach (var identifier in identifiers)
        {
            skusInput.Skus.Add(identifier.Identifier);
        }

        // get products available from Amazon
        Debug.Log("querying amazon inventory for identifiers");
        AmazonIapV2Impl.Instance.GetProductData(skusInput);
    }

    private void OnEnable()
    {
        if (!AppInfo.IsAmazonBuild)
        {
            // Returning right after Destroy means no listeners are added on non-Amazon builds.
            Destroy(this);
            return;
        }

        Debug.Log("IAPAmazon OnEnable");

        var iapv2 = AmazonIapV2Impl.Instance;
        iapv2.AddGetProductDataResponseListener(new GetProductDataResponseDelegate(onGetProductData));
        iapv2.AddGetUserDataResponseListener(new GetUserDataResponseDelegate(onGetUserData));
        iapv2.AddGetPurchaseUpdatesResponseListener(new GetPurchaseUpdatesResponseDelegate(onGetPurchaseUpdates));
        iapv2.AddPurchaseResponseListener(new PurchaseResponseDelegate(onPurchase));
    }

    private void OnDisable()
    {
        if (!AppInfo.IsAmazonBuild)
        {
            Destroy(this);
            return;
        }

        Debug.Log("IAPAmazon OnDisable");

        var iapv2 = AmazonIapV2Impl.Instance;
        iapv2.RemoveGetProductDataResponseListener(new GetProductDataResponseDelegate(onGetProductData));
        iapv2.RemoveGetUserDataResponseListener(new GetUserDataResponseDelegate(onGetUserData));
        iapv2.RemoveGetPurchaseUpdatesResponseListener(new GetPurchaseUpdatesResponseDelegate(onGetPurchaseUpdates));
        iapv2.RemovePurchaseResponseListener(new PurchaseResponseDelegate(onPurchase));
    }

    private void onGetProductData(GetProductDataResponse response)
    {
        // Only "FAILED" stops here; any other status goes on to read the product map.
        switch (response.Status)
        {
            case "FAILED":
                Debug.Log("getProductData Failed");
                return;
        }
        Debug.Log("getProductData - unavailable skus: " + response.UnavailableSkus.Count +
            ", available items: " + response.ProductDataMap.Count
            );

        // The map is stored even if the identifier check below returns early, so Purchase can
        // still go ahead.
        _products = response.ProductDataMap;

        // clear existing items
        _items = new List<WarBondData>();

        if (_lastPurchaseIdentifiers == null)
        {
            Debug.LogWarning("no service purchase identifiers found");
            return;
        }

        foreach (var productPair in _products)
        {
            Debug.Log("mapping sku: " + productPair.Key + "\n");
            var data = new WarBondData();
            data.ProductID = productPair.Value.Sku;
            data.WarBondCost = productPair.Value.Price;

            var matchingIdentifer = false;
            // If several identifiers share one SKU, the last one in the list supplies the values.
            foreach (var identifier in _lastPurchaseIdentifiers)
            {
                if (data.ProductID == identifier.Identifier)
                {
                    matchingIdentifer = true;
                    data.WarBondAmount = identifier.Warbonds;
                    data.WarBondIcon = identifier.Icon;
                    data.Discount = identifier.Discount;
                    data.SpecialIcon = identifier.SpecialIcon;
                    data.Hidden = identifier.Hidden;
                }
            }

            // Products the service didn't list are left out of the items, even though they stay in
            // _products.
            if (matchingIdentifer)
            {
                _items.Add(data);
            }
            else
            {
                Debug.Log("no matching sku found for: " + data.ProductID);
            }
        }

        // sort by WarBondAmount
        _items.Sort((WarBondData x, WarBondData y) =>
        {
            return x.WarBondAmount.CompareTo(y.WarBondAmount);
        });

        Messenger.Broadcast("IAP_ITEMS_UPDATED");
    }

    private void onGetUserData(com.amazon.device.iap.cpt.GetUserDataResponse response)
    {
        Debug.Log("getUserData " + response.Status);
        amazonUserID = response.AmazonUserData.UserId;
    }

    private void onGetPurchaseUpdates(GetPurchaseUpdatesResponse response)
    {
        Debug.Log("getPurchaseUpdates " + response.Status);
    }

    private void onPurchase(PurchaseResponse response)
    {
        _isTransactionPending = false;
        switch (response.Status)
        {
            case "FAILED":
                Debug.Log("purchase Failed");
                return;
        }
        Debug.Log("purchase Successful - receipt id: " +
            response.PurchaseReceipt.ReceiptId);
        // The receipt ID goes in the token position, and the Amazon user ID takes the signature
        // position.
        VerifyPurchase("Amazon",
            response.PurchaseReceipt.Sku,
            response.PurchaseReceipt.ReceiptId,
            response.AmazonUserData.UserId
            );
    }
}
