// Stand-in for the Amazon In-App Purchasing v2 Unity plug-in (com.amazon.device.iap.cpt): requests are
// answered on the next frame through the registered listeners. It answers unpaid: a purchase comes
// back "FAILED", and the store offers no product (every SKU asked for is unavailable).
// Not the plug-in's code; written from what the game calls.
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
    /// <summary>
    /// Each request gets an id from a counter, and its response is built at once but reaches the
    /// listeners registered for its kind only on the next Unity frame, through
    /// UnityEngine.Engine.NextFrame; nothing is sent to the Amazon Appstore, as the real plug-in
    /// does.
    /// </summary>
    public delegate void GetProductDataResponseDelegate(GetProductDataResponse eventName);
    public delegate void GetUserDataResponseDelegate(GetUserDataResponse eventName);
    public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse eventName);
    public delegate void PurchaseResponseDelegate(PurchaseResponse eventName);

    public class SkuInput
    {
        public string Sku { get; set; }
    }

    public class SkusInput
    {
        public List<string> Skus { get; set; }
    }

    public class RequestOutput
    {
        public string RequestId { get; set; }
    }

    public class ProductData
    {
        public string Sku { get; private set; }
        public string Price { get; private set; }
    }

    public class AmazonUserData
    {
        public string UserId { get; set; }
    }

    public class PurchaseReceipt
    {
        public string ReceiptId { get; set; }
        public string Sku { get; set; }
    }

    public class GetProductDataResponse
    {
        public string RequestId { get; set; }
        public string Status { get; set; }
        public Dictionary<string, ProductData> ProductDataMap { get; set; }
        public List<string> UnavailableSkus { get; set; }
    }

    public class GetUserDataResponse
    {
        public string RequestId { get; set; }
        public string Status { get; set; }
        public AmazonUserData AmazonUserData { get; set; }
    }

    public class GetPurchaseUpdatesResponse
    {
        public string RequestId { get; set; }
        public string Status { get; set; }
    }

    public class PurchaseResponse
    {
        public string RequestId { get; set; }
        public string Status { get; set; }
        public AmazonUserData AmazonUserData { get; set; }
        public PurchaseReceipt PurchaseReceipt { get; set; }
    }

    public interface IAmazonIapV2
    {
        RequestOutput GetProductData(SkusInput skusInput);
        RequestOutput Purchase(SkuInput skuInput);
        void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
        void RemoveGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
        void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
        void RemoveGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
        void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);
        void RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);
        void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
        void RemovePurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
    }

    public abstract class AmazonIapV2Impl
    {
        private static readonly IAmazonIapV2 s_instance = new StandIn();

        public static IAmazonIapV2 Instance
        {
            get { return s_instance; }
        }

        private sealed class StandIn : IAmazonIapV2
        {
            private readonly List<GetProductDataResponseDelegate> _productData = new List<GetProductDataResponseDelegate>();
            /// <summary>
            /// These two listener lists are filled and emptied but never called, since no request
            /// here produces user data or purchase updates; the real plug-in calls such listeners
            /// after GetUserData and GetPurchaseUpdates.
            /// </summary>
            private readonly List<GetUserDataResponseDelegate> _userData = new List<GetUserDataResponseDelegate>();
            private readonly List<GetPurchaseUpdatesResponseDelegate> _purchaseUpdates = new List<GetPurchaseUpdatesResponseDelegate>();
            private readonly List<PurchaseResponseDelegate> _purchase = new List<PurchaseResponseDelegate>();
            private int _requests;

            public RequestOutput GetProductData(SkusInput skusInput)
            {
                var output = NewRequest();
                var response = new GetProductDataResponse
                {
                    RequestId = output.RequestId,
                    Status = "SUCCESSFUL",
                    ProductDataMap = new Dictionary<string, ProductData>(),
                    UnavailableSkus = new List<string>()
                };
                foreach (string sku in skusInput.Skus ?? new List<string>())
                {
                    response.UnavailableSkus.Add(sku);
                }
                UnityEngine.Engine.NextFrame(() => { foreach (var d in _productData.ToArray()) d(response); });
                return output;
            }

            public RequestOutput Purchase(SkuInput skuInput)
            {
                var output = NewRequest();
                // Every purchase fails, and its PurchaseReceipt and AmazonUserData stay null. The
                // real plug-in reports what the Appstore decided and gives a receipt when the
                // purchase succeeds.
                var response = new PurchaseResponse { RequestId = output.RequestId, Status = "FAILED" };
                UnityEngine.Engine.NextFrame(() => { foreach (var d in _purchase.ToArray()) d(response); });
                return output;
            }

            private RequestOutput NewRequest()
            {
                _requests++;
                return new RequestOutput { RequestId = _requests.ToString() };
            }

            public void AddGetProductDataResponseListener(GetProductDataResponseDelegate d) { _productData.Add(d); }
            public void RemoveGetProductDataResponseListener(GetProductDataResponseDelegate d) { _productData.Remove(d); }
            public void AddGetUserDataResponseListener(GetUserDataResponseDelegate d) { _userData.Add(d); }
            public void RemoveGetUserDataResponseListener(GetUserDataResponseDelegate d) { _userData.Remove(d); }
            public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate d) { _purchaseUpdates.Add(d); }
            public void RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate d) { _purchaseUpdates.Remove(d); }
            public void AddPurchaseResponseListener(PurchaseResponseDelegate d) { _purchase.Add(d); }
            public void RemovePurchaseResponseListener(PurchaseResponseDelegate d) { _purchase.Remove(d); }
        }
    }
}
