using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game events go to the game server's "recordEvent" (fire-and-forget). The sale, payment and AdX
/// events, which belong to outside analytics services, are only written to the log as records.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Analytics Manager")]
public class AnalyticsManager : GameManager
{
	/// <summary>
	/// AppInfo gives each key only for the mode it runs in (AppInfo.DevMode), so both keys of a
	/// pair read that one value; callers pick a key by the same DevMode.
	/// </summary>
	public string ClientID { get { return AppInfo.ClientID; } }
	public string DevKey { get { return AppInfo.AppleIDKey; } }
	public string LiveKey { get { return AppInfo.AppleIDKey; } }
	public string KeenIdDev { get { return AppInfo.KeenId; } }
	public string KeenIdLive { get { return AppInfo.KeenId; } }
	public string KeenKeyDev { get { return AppInfo.KeenKey; } }
	public string KeenKeyLive { get { return AppInfo.KeenKey; } }

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	#region Server events

	/// <summary>
	/// Sent as category eventName with the parameters as the other fields, e.g. "buyFortressRepair"
	/// with cost=5.
	/// </summary>
	public void LogEvent(string name, Dictionary<string, object> parameters)
	{
		Hashtable args = new Hashtable();
		foreach (KeyValuePair<string, object> parameter in parameters)
		{
			args.Add(parameter.Key, parameter.Value);
		}
		StartCoroutine(Service.LogEvent(name, args));
	}

	/// <summary>
	/// A client-side UI event: the flag goes as sub_category "1"/"0" and the id as item_id.
	/// </summary>
	public void addClientEvent(string eventName, bool flag, int id)
	{
		StartCoroutine(Service.LogEvent(eventName, flag ? "1" : "0", id.ToString()));
	}

	public void logCortexEvent(string eventName, string value1, string value2)
	{
		StartCoroutine(Service.LogEvent(eventName, value1, value2));
	}

	/// <summary>
	/// The table gets a "category" entry added, so it cannot be sent twice.
	/// </summary>
	public void logCortexEvent(string eventName, Hashtable parms)
	{
		StartCoroutine(Service.LogEvent(eventName, parms));
	}

	#endregion

	#region Sale and AdX records

	public void StartSale(string productIdentifier, int quantity)
	{
		Record("sale started: " + productIdentifier + " x" + quantity);
	}

	public void FinishSaleSuccess(string transactionId, string purchaseType, int hc, int sc, int sc2)
	{
		Record("sale finished: transaction=" + transactionId + " type=" + purchaseType + " hc=" + hc + " sc=" + sc + " sc2=" + sc2);
	}

	public void FinishSaleFailed(string resultMessage)
	{
		Record("sale failed: " + resultMessage);
	}

	public void SendPaymentEvent(string grossAmount, string currencyCode)
	{
		Record("payment: " + grossAmount + " " + currencyCode);
	}

	public void SendSimpleAdXEvent(string eventName, string data, string currency)
	{
		Record("AdX event: " + eventName + " data=" + data + " currency=" + currency);
	}

	public void SendFilteredAdXEvent(string name)
	{
		Record("AdX filtered event: " + name);
	}

	private void Record(string line)
	{
		Debug.Log("Analytics " + line);
	}

	#endregion
}
