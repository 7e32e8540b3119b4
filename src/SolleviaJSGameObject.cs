/*
 * Bridges the game to a browser-side Sollevia JavaScript API and keeps the signed-in user in
 * PlayerPrefs. Awake or CheckInstance keeps one instance alive across scenes, and the state is
 * static, so callers need no reference to it. Outgoing requests are built as JavaScript call
 * strings and passed to CallJSFunction, some naming a method here as their callback. Incoming
 * messages such as OnKongregateAPILoaded and OnKongregateUserSignedIn parse "id|name|token", store
 * or reset the user and raise the static events. On API load the Managers login wait is also
 * ended.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SolleviaJSGameObject : MonoBehaviour
{
	/// <summary>
	/// The Managers component that OnKongregateAPILoaded notifies; it is set in the inspector.
	/// </summary>
	[SerializeField]
	private Managers managers;

	protected static bool jsAPILoaded;

	private static bool _isJSAPIInitialized;

	private static GameObject _gameObject;

	public static bool _hasCheckedForSollevia;

	private static bool _isSolleviaAvailable;

	protected static SolleviaJSGameObject _instance;

	/// <summary>
	/// Starts as true, so everyone is treated as a guest until a sign-in or a parsed isGuest reply
	/// says otherwise.
	/// </summary>
	protected static bool _isGuest = true;

	public static event Action<string> purchaseSuccessEvent;

	public static event Action<string> purchaseFailedEvent;

	public static event Action<string, int> loginEvent;

	public static event Action connectionSuccessEvent;

	public static bool IsEverLogged
	{
		get
		{
			// True once OnLogin has run, since that is the only place the key is written;
			// PlayerPrefs.DeleteAll clears it.
			return PlayerPrefs.HasKey("sollevia_done");
		}
	}

	public static bool isConnected
	{
		get
		{
			return SolleviaJSGameObject.jsAPILoaded;
		}
	}

	public static bool HasCheckedForSollevia
	{
		get
		{
			return SolleviaJSGameObject._hasCheckedForSollevia;
		}
	}

	public static bool IsSolleviaAvailable
	{
		get
		{
			return SolleviaJSGameObject._isSolleviaAvailable;
		}
	}

	/// <summary>
	/// The user's name, ID and token live in PlayerPrefs and default to an empty string or 0 when
	/// absent, so they survive restarts but not a DeleteAll.
	/// </summary>
	public static string username
	{
		get
		{
			return PlayerPrefs.GetString("kongregate_username", string.Empty);
		}
		private set
		{
			PlayerPrefs.SetString("kongregate_username", value);
		}
	}

	public static int userId
	{
		get
		{
			return PlayerPrefs.GetInt("kongregate_userId", 0);
		}
		private set
		{
			PlayerPrefs.SetInt("kongregate_userId", value);
		}
	}

	public static string userToken
	{
		get
		{
			return PlayerPrefs.GetString("kongregate_userToken", string.Empty);
		}
		private set
		{
			PlayerPrefs.SetString("kongregate_userToken", value);
		}
	}

	public static SolleviaJSGameObject Instance
	{
		get
		{
			return SolleviaJSGameObject._instance;
		}
	}

	public SolleviaJSGameObject()
	{
	}

	public static void SetIsSolleviaAvailable(object returnValue)
	{
		// An unparsable value counts as unavailable; either way the check is then marked done so
		// HasCheckedForSollevia becomes true.
		if (!bool.TryParse(returnValue.ToString(), out SolleviaJSGameObject._isSolleviaAvailable))
		{
			SolleviaJSGameObject._isSolleviaAvailable = false;
		}
		SolleviaJSGameObject._hasCheckedForSollevia = true;
		UnityEngine.Debug.Log("Setting _isSolleviaAvailable: " + SolleviaJSGameObject._isSolleviaAvailable);
	}

	public static void SolleviaAvailableCheck(GameObject go, string functName)
	{
	}

	public static bool IsGuest()
	{
		// Returns the cached value at once; the call names SetIsGuest as its callback, so a reply
		// changes only what later calls return.
		SolleviaJSGameObject.CallJSFunction("isGuest()", "SetIsGuest");
		return SolleviaJSGameObject._isGuest;
	}

	public static void ShowSignIn()
	{
		SolleviaJSGameObject.CallJSFunction("showSignInBox()");
	}

	public static void ShowKredDialog(int option = 0)
	{
		// Guests get no dialog; option 1 picks the offer dialog, option 2 the mobile dialog, and
		// any other value the default one.
		if (SolleviaJSGameObject.IsGuest())
		{
			return;
		}
		switch (option)
		{
			case 1:
			{
				SolleviaJSGameObject.CallJSFunction("showKredOfferDialog()");
				break;
			}
			case 2:
			{
				SolleviaJSGameObject.CallJSFunction("showKredMobileDialog()");
				break;
			}
			default:
			{
				SolleviaJSGameObject.CallJSFunction("showKredDialog()");
				break;
			}
		}
	}

	public static void queryInventory(string[] skus)
	{
		// SKUs are joined with "|": for example, {"gold", "gems"} gives
		// "queryInventory(gold|gems)".
		string skuList = string.Join("|", skus);
		SolleviaJSGameObject.CallJSFunction("queryInventory(" + skuList + ")", "InventoryUpdated");
	}

	public static void PurchaseItem(string itemName)
	{
		SolleviaJSGameObject.CallJSFunction("showPurchaseDialog('" + itemName + "')");
	}

	public static void GetUserItems()
	{
		SolleviaJSGameObject.CallJSFunction("getUserItems()");
	}

	private void Awake()
	{
		// The first instance becomes the singleton and persists across scene loads; a later one
		// destroys only its own component, not its GameObject.
		if (SolleviaJSGameObject._instance == null)
		{
			SolleviaJSGameObject._instance = this;
			SolleviaJSGameObject._gameObject = base.gameObject;
			UnityEngine.Object.DontDestroyOnLoad(SolleviaJSGameObject._gameObject);
		}
		else
		{
			UnityEngine.Debug.Log("Removing Duplicate Sollevia JS GO");
			UnityEngine.Object.Destroy(this);
		}
	}

	private static bool CheckInstance(SolleviaJSGameObject inst = null)
	{
		// With no singleton yet, the given instance, or else the first found in the scene, is
		// adopted and persisted, and false is returned if none exists. With a singleton already
		// set, any other inst, including the default null, returns false.
		if (SolleviaJSGameObject._instance == null)
		{
			if (inst != null)
			{
				SolleviaJSGameObject._instance = inst;
			}
			else
			{
				SolleviaJSGameObject._instance = UnityEngine.Object.FindObjectOfType(typeof(SolleviaJSGameObject)) as SolleviaJSGameObject;
				if (SolleviaJSGameObject._instance == null)
				{
					return false;
				}
			}
			SolleviaJSGameObject._gameObject = SolleviaJSGameObject._instance.gameObject;
			UnityEngine.Object.DontDestroyOnLoad(SolleviaJSGameObject._gameObject);
		}
		else if (SolleviaJSGameObject._instance != inst)
		{
			UnityEngine.Debug.Log("Removing Duplicate Sollevia JS GO");
			UnityEngine.Object.Destroy(inst);
			return false;
		}
		UnityEngine.Debug.Log(string.Format("Sollevia JS instance: {0}, {1}", SolleviaJSGameObject._instance, SolleviaJSGameObject._gameObject));
		return true;
	}

	public static void SubmitStat(string name, int number)
	{
		// For example, ("initialized", 1) gives "reportStat('initialized', 1)".
		SolleviaJSGameObject.CallJSFunction("reportStat('" + name + "', " + number + ")");
	}

	protected void ResetUser()
	{
		SolleviaJSGameObject.username = string.Empty;
		SolleviaJSGameObject.userId = 0;
		SolleviaJSGameObject.userToken = string.Empty;
	}

	protected static void CallJSFunction(string functionCall)
	{
		SolleviaJSGameObject.CallJSFunction(functionCall, null);
	}

	protected static void CallJSFunction(string functionCall, string callback)
	{
		UnityEngine.Debug.Log("calling " + functionCall);
	}

	public static void Init()
	{
		// Runs once, and only after an instance has registered its GameObject; otherwise it logs
		// why it did nothing.
		if (SolleviaJSGameObject._isJSAPIInitialized || SolleviaJSGameObject._gameObject == null)
		{
			UnityEngine.Debug.Log(string.Concat(new object[] { "Not trying to Init Kongregate API. ", SolleviaJSGameObject._isJSAPIInitialized, ", ", SolleviaJSGameObject._gameObject }));
			return;
		}
		SolleviaJSGameObject._isJSAPIInitialized = true;
	}

	protected void SetIsGuest(object returnValue)
	{
		// An unparsable reply counts as a guest.
		if (!bool.TryParse(returnValue.ToString(), out SolleviaJSGameObject._isGuest))
		{
			SolleviaJSGameObject._isGuest = true;
		}
	}

	protected void OnKongregateAPILoaded(string userInfo)
	{
		UnityEngine.Debug.Log("OnKongregateAPILoaded: " + userInfo);
		SolleviaJSGameObject.jsAPILoaded = true;
		string[] parts = userInfo.Split(new char[] { '|' });
		// userInfo is "id|name|token", so "42|player|tok" gives ID 42. Fewer than three parts or a
		// non-numeric ID throws before the user is stored.
		int newUserId = int.Parse(parts[0]);
		string newUsername = parts[1];
		string newToken = parts[2];
		// A different user id wipes all PlayerPrefs, including "sollevia_done" and the stored
		// location, so one account's local data never carries over to another.
		if (SolleviaJSGameObject.userId != newUserId)
		{
			PlayerPrefs.DeleteAll();
		}
		// ID 0 is a guest, and the stored user is cleared. Otherwise the user is stored and
		// OnLogin(false) runs, so the first load never sends the player to the reset screen. Both
		// paths raise connectionSuccessEvent when it has subscribers.
		if (newUserId == 0)
		{
			SolleviaJSGameObject._isGuest = true;
			this.ResetUser();
			if (SolleviaJSGameObject.connectionSuccessEvent != null)
			{
				SolleviaJSGameObject.connectionSuccessEvent();
			}
			else
			{
				UnityEngine.Debug.Log("connectionSuccessEvent is null");
			}
		}
		else
		{
			SolleviaJSGameObject.userId = newUserId;
			SolleviaJSGameObject.username = newUsername;
			SolleviaJSGameObject.userToken = newToken;
			SolleviaJSGameObject._isGuest = false;
			if (SolleviaJSGameObject.connectionSuccessEvent != null)
			{
				SolleviaJSGameObject.connectionSuccessEvent();
			}
			else
			{
				UnityEngine.Debug.Log("connectionSuccessEvent is null");
			}
			this.OnLogin(false);
		}
		// Runs for guests and signed-in users alike, ending the Managers login wait.
		this.managers.OnSolleviaLogged();
		SolleviaJSGameObject.SubmitStat("initialized", 1);
	}

	protected void OnKongregateUserSignedIn(string userInfo)
	{
		UnityEngine.Debug.Log("OnKongregateAPILoaded: " + userInfo);
		string[] parts = userInfo.Split(new char[] { '|' });
		int newUserId = int.Parse(parts[0]);
		string newUsername = parts[1];
		string newToken = parts[2];
		if (SolleviaJSGameObject.userId != newUserId)
		{
			PlayerPrefs.DeleteAll();
		}
		// Signing out as ID 0 clears the stored user and resets authentication sync through
		// OnLogout.
		if (newUserId == 0)
		{
			SolleviaJSGameObject._isGuest = true;
			this.ResetUser();
			this.OnLogout();
		}
		else
		{
			// A changed ID already triggered DeleteAll above, so userId now reads 0 from the
			// cleared prefs and reset is true exactly when the ID changed. For example, stored 7
			// and new 9 give true, while stored 9 and new 9 give false.
			bool reset = SolleviaJSGameObject.userId != newUserId;
			SolleviaJSGameObject.userId = newUserId;
			SolleviaJSGameObject.username = newUsername;
			SolleviaJSGameObject.userToken = newToken;
			SolleviaJSGameObject._isGuest = false;
			this.OnLogin(reset);
		}
	}

	protected void OnPurchaseSuccess(string items)
	{
		// Purchase results go only to subscribers of the static events; with no subscribers they
		// are dropped.
		if (SolleviaJSGameObject.purchaseSuccessEvent != null)
		{
			SolleviaJSGameObject.purchaseSuccessEvent(items);
		}
	}

	protected void OnPurchaseFail(string error)
	{
		if (SolleviaJSGameObject.purchaseFailedEvent != null)
		{
			SolleviaJSGameObject.purchaseFailedEvent(error);
		}
	}

	protected void OnLogout()
	{
		Managers.Authentication.ResetSync();
	}

	protected void OnLogin(bool reset)
	{
		if (SolleviaJSGameObject.loginEvent != null)
		{
			SolleviaJSGameObject.loginEvent(SolleviaJSGameObject.username, SolleviaJSGameObject.userId);
		}
		// Marks the user as ever logged, which IsEverLogged reads, before any scene change.
		PlayerPrefs.SetString("sollevia_done", "done");
		// A user switch while the managers are ready reloads through "ResetScreen"; while the
		// managers are not ready, no scene is loaded.
		if (reset && DorvaDex.AbstractManagers.IsReady)
		{
			SceneManager.LoadScene("ResetScreen");
		}
	}
}
