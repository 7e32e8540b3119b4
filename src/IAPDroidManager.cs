using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu( "Tyrant/Managers/IAP Droid Manager" )]
public class IAPDroidManager :  IAPManager, IPurchaseManager
{
        private const string TASK_AFFINITY_ERROR = "Null data in IAB result (response: -1002:Bad response received)";
        public string PublicPortalKey;

        private List<GoogleSkuInfo> _products;
        private List<ServicePurchaseIdentifierData> _lastPurchaseIdentifiers;
        private string _lastPurchasedProductID;

        public bool CanMakePayments
        {
            get { return true; }
        }

        public override void Startup()
        {

                Debug.Log( "Google IAB starting..." );

                GoogleIAB.init( PublicPortalKey );


                Debug.Log( "Google IAB started" );

                _status = TManagerStatus.Started;
        }

        public override void Shutdown()
        {

                Debug.Log( "Google IAB shutting down..." );

                GoogleIAB.unbindService();

                Debug.Log( "Google IAB shut down" );
                _status = TManagerStatus.Shutdown;
        }

        public void Purchase(string identifier)
        {
                if( _products != null && _products.Count > 0 ) {

                        Debug.Log( "preparing to purchase product: " + identifier );


                        _isTransactionPending = true;

                        _lastPurchasedProductID = identifier;
                        GoogleIAB.purchaseProduct( identifier );
                        Managers.Analytics.StartSale( identifier, 1 );

                } else {
                        Messenger<string>.Broadcast( "IAP_PURCHASE_FAILED", "No products found." );
                }
        }
        protected override void VerifyPurchase(string platform, string receiptData) {
                Debug.LogError("Wrong verification for this platform");
        }

        protected override void VerifyPurchase(string platform, string receiptData, string signature) {
                StartCoroutine(
                        GameManager._service.VerifyPurchase(
                                "Droid",
                                receiptData,
                                signature,
                                OnReceiptVerified
                        )
                );
        }

        public void RefreshItems()
        {
                GetPurchaseIdentifiers("Droid");
        }

        protected override void MapPurchaseIdentifiers( List<ServicePurchaseIdentifierData> identifiers )
        {

                if( identifiers == null )
                {
                        Debug.LogWarning( "no purchase identifiers" );
                        return;
                }

                Debug.Log( "total purchase identifiers received: " + identifiers.Count );

                _lastPurchaseIdentifiers = identifiers;

                _items = new List<WarBondData>();

                string[] productIdentifiers = new string[identifiers.Count];

                int i = 0;


                foreach( ServicePurchaseIdentifierData pi in identifiers )
                {
                        productIdentifiers[i] = pi.Identifier;
                        i++;
                }

                Debug.Log( "querying google play inventory for identifiers" );
                GoogleIAB.queryInventory( productIdentifiers );
        }

        // Listens to all the events.  All event listeners MUST be removed before this object is disposed!
        void OnEnable()
        {
                if (AppInfo.IsAmazonBuild) {
                        Destroy(this);
                        return;
                }
                GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
                GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
                GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
                GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
                GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
                GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
                GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
                GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
                GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        }

        void OnDisable()
        {
                if (AppInfo.IsAmazonBuild) {
                        Destroy(this);
                        return;
                }
                // Remove all the event handlers
                GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
                GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
                GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
                GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
                GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
                GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
                GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
                GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
                GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        }

        void billingSupportedEvent()
        {
                Debug.Log( "billingSupportedEvent" );

                RefreshItems();

                Messenger.Broadcast( "IAP_INITIALIZED" );
        }


        void billingNotSupportedEvent( string error )
        {
                Debug.Log( "billingNotSupportedEvent: " + error );
        }


        void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
        {
                Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
                Prime31.Utils.logObject( purchases );
                Prime31.Utils.logObject( skus );

                _products = skus;

                _items = new List<WarBondData>();
                if( _lastPurchaseIdentifiers == null ){
                        Debug.LogWarning( "no service purchase identifiers found" );
                        return;
                }
                // map each sku to it's service counterpart
                foreach( GoogleSkuInfo sku in skus )
                {
                        Debug.Log( "mapping sku: " + sku.ToString() + "\n" );

                        WarBondData wb = new WarBondData();
                        wb.ProductID = sku.productId;
                        wb.WarBondCost = sku.price;

                        bool mappingFoundForProduct = false;

                        // find it's matching identifier in the services
                        foreach( ServicePurchaseIdentifierData identifier in _lastPurchaseIdentifiers )
                        {
                                if( identifier.Identifier == sku.productId )
                                {
                                        mappingFoundForProduct = true;
                                        wb.WarBondAmount = identifier.Warbonds;
                                        wb.WarBondIcon = identifier.Icon;
                                        wb.Discount = identifier.Discount;
                                        wb.SpecialIcon = identifier.SpecialIcon;
                                        wb.Hidden = identifier.Hidden;
                                        wb.WebPicture = identifier.WebPicture;
                                }
                        }

                        if( mappingFoundForProduct ){
                                _items.Add( wb );
                        } else {
                                Debug.Log( "no matching sku found for: " + wb.ProductID );
                        }
                }

                _items.Sort(delegate (WarBondData x, WarBondData y)
                {
                    return x.WarBondAmount.CompareTo(y.WarBondAmount);
                });

                // Items are never actually 'purchased' we just use this event to
                // figure out what is now available to be purchased.
                if( purchases.Count > 0 ) {

                        Debug.Log( "sku's to consume found" );

                        string[] productIdentifiers = new string[purchases.Count];
                        int i = 0;
                        foreach( GooglePurchase purchase in purchases ) {

                                Debug.Log("consuming sku: " + purchase.productId);

                            #if UNITY_EDITOR == false
                                productIdentifiers[i] = purchase.productId;
                                VerifyPurchase("Droid", purchase.originalJson, purchase.signature);
                            #endif
                                i++;
                        }

                        GoogleIAB.consumeProducts( productIdentifiers );
                }
                Messenger.Broadcast( "IAP_ITEMS_UPDATED" );
        }

        void queryInventoryFailedEvent( string error )
        {
                Debug.Log( "queryInventoryFailedEvent: " + error );
                Messenger.Broadcast( "IAP_ITEMS_UPDATED" );
        }

        void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
        {
                Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );

                VerifyPurchase( "Droid", purchaseData, signature );
        }

        void purchaseSucceededEvent( GooglePurchase purchase )
        {
                Debug.Log( "purchaseSucceededEvent: " + purchase );
                _isTransactionPending = false;
            #if UNITY_EDITOR == false
                GoogleIAB.consumeProduct(purchase.productId);
            #endif
        }

        void purchaseFailedEvent( string error )
        {
                Debug.Log( "purchaseFailedEvent: " + error );
                _isTransactionPending = false;

                if( error == TASK_AFFINITY_ERROR )
                {
                        Reset();
                        Messenger.Broadcast( "IAP_PURCHASE_SUCCESS" );
                } else {
                        Messenger<string>.Broadcast( "IAP_PURCHASE_FAILED", error );
                        Managers.Analytics.FinishSaleFailed(error);
                }
        }

        void consumePurchaseSucceededEvent( GooglePurchase purchase )
        {
                Debug.Log( "consumePurchaseSucceededEvent: " + purchase);
        }

        void consumePurchaseFailedEvent( string error )
        {
                Debug.Log( "consumePurchaseFailedEvent: " + error);
        }

        public override void Reset()
        {
                base.Reset();

                GoogleIAB.unbindService();
                GoogleIAB.init( PublicPortalKey );

                _isTransactionPending = false;
        }

        List<WarBondData> IPurchaseManager.Items
        {
            get { return Items; }
        }

        bool IPurchaseManager.IsTransactionPending
        {
            get { return IsTransactionPending; }
        }
}
