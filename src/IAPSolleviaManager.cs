#if USE_KONGREGATE
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/IAP Sollevia Manager")]
public class IAPSolleviaManager : IAPManager, IPurchaseManager
{
    public bool CanMakePayments
    {
        get { return true; }
    }

    #region GameManager implementation

    public override void Startup()
    {
        SolleviaJSGameObject.GetUserItems();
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
        //nothing to do here
    }

    protected override void VerifyPurchase(string platform, string receiptData)
    {
        StartCoroutine(GameManager._service.VerifyPurchaseSollevia("Web", receiptData, SolleviaJSGameObject.userToken, OnReceiptVerified));
    }

    protected override void VerifyPurchase(string platform, string receiptData, string signature)
    {
        Debug.LogError("Wrong verification for this platform");
    }

    protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
    {
        if (identifiers == null || identifiers.Count == 0)
        {
            Debug.LogWarning("no purchase identifiers");
            return;
        }
    }

    #endregion

    #region Public API
    //  ------------------------------------------------------------------------------------------
    //  PUBLIC  ( C#)

    public void RefreshItems()
    {
        GetPurchaseIdentifiers("Web");
        
    }

    #endregion

    #region IPurchaseManager implementation

    List<WarBondData> IPurchaseManager.Items
    {
        get { return Items; }
    }

    bool IPurchaseManager.IsTransactionPending
    {
        get { return IsTransactionPending; }
    }

    #endregion

}
#endif
