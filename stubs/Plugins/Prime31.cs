// Stand-in for the Prime31 Android plug-ins: Google In-App Billing (GoogleIAB, GoogleIABManager events,
// GooglePurchase, GoogleSkuInfo), Etcetera (EtceteraAndroid alerts) and Prime31.Utils. Billing answers
// on the next frame and answers unpaid: a purchase fails unless a test has set GoogleIAB.TestPays; the
// store offers only the SKUs a test put in GoogleIAB.TestSkus (none by default). Alerts show nothing
// and are never answered.
// Not the plug-in's code; written from what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GooglePurchase
{
    public GooglePurchase(string productId, string originalJson, string signature)
    {
        this.productId = productId;
        this.originalJson = originalJson;
        this.signature = signature;
    }

    public string productId { get; private set; }
    public string originalJson { get; private set; }
    public string signature { get; private set; }

    public override string ToString()
    {
        return "GooglePurchase " + productId + " " + originalJson;
    }
}

public class GoogleSkuInfo
{
    public GoogleSkuInfo(string productId, string price)
    {
        this.productId = productId;
        this.price = price;
    }

    public string productId { get; private set; }
    public string price { get; private set; }

    public override string ToString()
    {
        return "GoogleSkuInfo " + productId + " " + price;
    }
}

public static class GoogleIAB
{
    /// <summary>Signature of the purchases made while <see cref="TestPays"/> is set (the only ones).</summary>
    public const string StandInSignature = "billing-stand-in";

    /// <summary>Test hook: when true, purchaseProduct succeeds for a SKU in <see cref="TestSkus"/>.</summary>
    public static bool TestPays;

    /// <summary>Test hook: the products the store offers (queryInventory answers with the ones asked for).</summary>
    public static List<GoogleSkuInfo> TestSkus = new List<GoogleSkuInfo>();

    // Paid and not yet consumed.
    private static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();
    private static int s_orders;

    public static void init(string publicKey)
    {
        Engine.NextFrame(GoogleIABManager.RaiseBillingSupported);
    }

    public static void unbindService()
    {
    }

    public static void queryInventory(string[] skus)
    {
        var wanted = new List<string>(skus ?? new string[0]);
        var found = TestSkus.FindAll(s => wanted.Contains(s.productId));
        var owned = new List<GooglePurchase>(s_owned);
        Engine.NextFrame(() => GoogleIABManager.RaiseQueryInventorySucceeded(owned, found));
    }

    public static void purchaseProduct(string sku)
    {
        if (!TestPays || !TestSkus.Exists(s => s.productId == sku))
        {
            Engine.NextFrame(() => GoogleIABManager.RaisePurchaseFailed(
                "Purchase not completed: the billing stand-in is not set to pay"));
            return;
        }
        s_orders++;
        string json = "{\"orderId\":\"stand-in." + s_orders + "\",\"productId\":\"" + sku +
            "\",\"purchaseState\":0,\"purchaseToken\":\"stand-in-token-" + s_orders + "\"}";
        var purchase = new GooglePurchase(sku, json, StandInSignature);
        s_owned.Add(purchase);
        Engine.NextFrame(() =>
        {
            GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature);
            GoogleIABManager.RaisePurchaseSucceeded(purchase);
        });
    }

    public static void consumeProduct(string sku)
    {
        GooglePurchase purchase = s_owned.Find(p => p.productId == sku);
        if (purchase == null)
        {
            Engine.NextFrame(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku));
            return;
        }
        s_owned.Remove(purchase);
        Engine.NextFrame(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
    }

    public static void consumeProducts(string[] skus)
    {
        foreach (string sku in skus)
        {
            consumeProduct(sku);
        }
    }
}

public class GoogleIABManager : MonoBehaviour
{
    public static event Action billingSupportedEvent;
#pragma warning disable 0067 // subscribed by the game, never raised here
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
#pragma warning restore 0067
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void RaiseBillingSupported()
    {
        var h = billingSupportedEvent;
        if (h != null) h();
    }

    internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        var h = queryInventorySucceededEvent;
        if (h != null) h(purchases, skus);
    }

    internal static void RaisePurchaseCompleteAwaitingVerification(string purchaseData, string signature)
    {
        var h = purchaseCompleteAwaitingVerificationEvent;
        if (h != null) h(purchaseData, signature);
    }

    internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
    {
        var h = purchaseSucceededEvent;
        if (h != null) h(purchase);
    }

    internal static void RaisePurchaseFailed(string error)
    {
        var h = purchaseFailedEvent;
        if (h != null) h(error);
    }

    internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
    {
        var h = consumePurchaseSucceededEvent;
        if (h != null) h(purchase);
    }

    internal static void RaiseConsumePurchaseFailed(string error)
    {
        var h = consumePurchaseFailedEvent;
        if (h != null) h(error);
    }
}

public static class EtceteraAndroid
{
    /// <summary>No dialog exists here: the alert is logged and stays unanswered.</summary>
    public static void showAlert(string title, string message, string positiveButton)
    {
        Debug.Log("[EtceteraAndroid] alert: " + title + " - " + message + " [" + positiveButton + "]");
    }
}

public class EtceteraAndroidManager : MonoBehaviour
{
    /// <summary>Never raised: no alert is answered, so a handler is not kept.</summary>
    public static event Action<string> alertButtonClickedEvent { add { } remove { } }
}

namespace Prime31
{
    public static class Utils
    {
        /// <summary>Logs a readable form of the object (lists and dictionaries item by item).</summary>
        public static void logObject(object obj)
        {
            Debug.Log(Describe(obj));
        }

        private static string Describe(object obj)
        {
            if (obj == null) return "null";
            if (obj is string) return (string)obj;
            var sb = new StringBuilder();
            var dict = obj as IDictionary;
            if (dict != null)
            {
                sb.Append("{");
                foreach (DictionaryEntry e in dict)
                {
                    sb.Append(sb.Length > 1 ? ", " : "").Append(Describe(e.Key)).Append(": ").Append(Describe(e.Value));
                }
                return sb.Append("}").ToString();
            }
            var list = obj as IEnumerable;
            if (list != null)
            {
                sb.Append("[");
                foreach (object item in list)
                {
                    sb.Append(sb.Length > 1 ? ", " : "").Append(Describe(item));
                }
                return sb.Append("]").ToString();
            }
            return obj.ToString();
        }
    }
}
