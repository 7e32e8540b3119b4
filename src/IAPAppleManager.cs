/*
 * Apple-platform purchase manager built on IAPManager: purchases are not started here, receipts go
 * to the service for verification under the "iOS" platform, and RefreshItems requests the iOS
 * purchase identifiers, which return through MapPurchaseIdentifiers.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;

[AddComponentMenu("Tyrant/Managers/IAP Apple Manager")]
public class IAPAppleManager : IAPManager, IPurchaseManager
{
	// Keeps track of the previous buy request with the server
	List<ServicePurchaseIdentifierData> _lastPurchaseIdentifiers;

	public bool CanMakePayments { get { return true; } }

	#region Server API Callbacks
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
		// iOS does not support this operation
	}

	protected override void VerifyPurchase(string platform, string receiptData)
	{
		// The platform argument is ignored; "iOS" is always sent, and OnReceiptVerified handles
		// the reply.
		StartCoroutine(Service.VerifyPurchase("iOS", receiptData, OnReceiptVerified));
	}

	protected override void VerifyPurchase(string platform, string receiptData, string signature)
	{
		Debug.LogError("Wrong verification for this platform");
	}

	public void RefreshItems()
	{
		GetPurchaseIdentifiers("iOS");
	}

	/// <summary>
	/// A null or empty list only logs a warning and leaves the previous identifiers and items in
	/// place.
	/// </summary>
	protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
	{
		// Check if the item returned
		if(identifiers == null || identifiers.Count == 0)
		{
			Debug.LogWarning("no purchase identifiers");
			return;
		}

		_lastPurchaseIdentifiers = identifiers;

		// Otherwise the identifiers are stored and the item list is reset to empty.
		_items = new List<WarBondData>();

		string [] productIds = new string[identifiers.Count];
		int i = 0;
		foreach (var servicePurchaseIdentifierData in identifiers)
		{
			productIds[i] = servicePurchaseIdentifierData.Identifier;
			i++;
		}
	}
	#endregion
	
	#region IPurchaseManager Implementation
	List<WarBondData> IPurchaseManager.Items { get { return Items; } }
	bool IPurchaseManager.IsTransactionPending { get { return IsTransactionPending; } }
	#endregion
}
