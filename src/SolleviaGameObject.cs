/*
 * Bridges the Kongregate SDK into the game. Awake fills KongregateAPI.Settings from the analytics
 * manager, initializes the API and registers HandleKongregateEvent by name as its event listener.
 * Incoming events then drive the login flow: the first ready or token event that arrives while the
 * managers are not ready calls managers.OnSolleviaLogged once, guarded by _hasLogged, while a
 * token change after the managers are ready reloads the ResetScreen scene. OnSolleviaButton opens
 * the Kongregate window and sets _hasClicked, which a later non-guest user change needs before it
 * records sollevia_done in PlayerPrefs.
 */
using DorvaDex;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SolleviaGameObject : MonoBehaviour
{
    #region Kongregate API Functions
    private string mAuthToken;
    private long mUserId;
    private bool mGuest;
    #endregion

    /// <summary>
    /// Stays true on later runs once sollevia_done has been saved, since PlayerPrefs keeps its keys
    /// between sessions.
    /// </summary>
    public bool IsEverLogged { get { return PlayerPrefs.HasKey("sollevia_done"); } }

    /// <summary>
    /// Set at the first login handoff to managers. It stops OnSolleviaLogged from running twice and
    /// makes a later switch to a guest reset the sync.
    /// </summary>
    private bool _hasLogged;
    /// <summary>
    /// Set only when OnSolleviaButton actually opened the window.
    /// </summary>
    private bool _hasClicked;

    public Managers managers;
    /// <summary>
    /// Receives true on every Kongregate event, whatever its name.
    /// </summary>
    private Action<bool> _callback;

    private static Dictionary<string, int> mm;

    private void Awake()
    {
        // The dev or live choice for the analytics keys comes from Managers.App.DevMode. Every
        // setting is assigned before Initialize is called on the API.
        KongregateAPI.Settings.AdxId = Managers.Analytics.ClientID;
        KongregateAPI.Settings.AppleId = Managers.App.DevMode ? Managers.Analytics.DevKey : Managers.Analytics.LiveKey;
        KongregateAPI.Settings.KeenProjectId = Managers.App.DevMode ? Managers.Analytics.KeenIdDev : Managers.Analytics.KeenIdLive;
        KongregateAPI.Settings.KeenWriteKey = Managers.App.DevMode ? Managers.Analytics.KeenKeyDev : Managers.Analytics.KeenKeyLive;
        KongregateAPI.Settings.AdXEnabledAndroid = true;
        KongregateAPI.Settings.AutoAnalyticsMode = "CLOUD";
        KongregateAPI.Settings.AdjustAppToken = "YOUR_ADJUST_APP_TOKEN";
        KongregateAPI.Settings.AdjustEventTokenMap = new Dictionary<string, object> { {"sale", "YOUR_ADJUST_SALE_TOKEN"}, {"session", "YOUR_ADJUST_SESSION_TOKEN"}, {"install", "YOUR_ADJUST_INSTALL_TOKEN"} };
        KongregateAPI.Settings.SwrveConfig = new Dictionary<string, object> { {"swrve.senderId", "YOUR_PUSH_SENDER_ID"  } };
        if (AppInfo.DevMode)
        {
            KongregateAPI.Settings.AdjustEnvironment = "sandbox";
            KongregateAPI.Settings.SwrveAppId = 0;
            KongregateAPI.Settings.SwrveApiKey = "YOUR_SWRVE_DEV_API_KEY";
        }
        else
        {
            KongregateAPI.Settings.AdjustEnvironment = "production";
            KongregateAPI.Settings.SwrveAppId = 0;
            KongregateAPI.Settings.SwrveApiKey = "YOUR_SWRVE_LIVE_API_KEY";
        }
        KongregateAPI api = KongregateAPI.Initialize(0L, "YOUR_KONGREGATE_API_KEY");
        // The listener is given as an object name and a method name, so HandleKongregateEvent is
        // reached through its name string and must keep that name.
        api.SetEventListener("Kongregate", "HandleKongregateEvent");
        api.Analytics.SetCommonPropsCallback(onCommonPropertiesCallback);
        Managers.Analytics.SendSimpleAdXEvent("Launch", String.Empty, String.Empty);
        api.Mobile.ButtonSetNativeRendering(false);
    }

	void OnApplicationPause(bool pausing)
	{
		Debug.Log("OnApplicationPause: " + pausing);
		// Pause and resume are forwarded only when an API instance exists; otherwise the call only
		// logs.
		KongregateAPI api = KongregateAPI.GetAPI();
		if (api != null) {
			if (pausing) {
				api.OnPause ();
			} else {
				api.OnResume ();
			}
		}
	}

    /// <summary>
    /// Builds a new dictionary on each call, with player_id read from the user_id PlayerPrefs key.
    /// If that key is absent, GetString yields an empty string.
    /// </summary>
    public Dictionary<string, object> onCommonPropertiesCallback()
    {
        Dictionary<string, object> commonProperties = new Dictionary<string, object>();
        commonProperties.Add("player_id", PlayerPrefs.GetString("user_id"));
        return commonProperties;
    }

    /// <summary>
    /// Treats a missing or not yet ready API as a guest, so callers get true until the SDK reports
    /// otherwise.
    /// </summary>
    public bool IsGuest()
    {
        KongregateAPI api = KongregateAPI.GetAPI();
        if (api != null)
        {
            if (api.IsReady())
            {
                return api.Services.IsGuest();
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Does nothing while the API is missing or not ready, and in that case _hasClicked stays
    /// false.
    /// </summary>
    public void OnSolleviaButton()
    {
        KongregateAPI api = KongregateAPI.GetAPI();
        if (api != null)
        {
            if (api.IsReady())
            {
                api.Mobile.OpenKongregateWindow();
                _hasClicked = true;
            }
        }
    }

    /// <summary>
    /// Replaces any earlier callback; passing null stops the notifications.
    /// </summary>
    public void SetCallback(Action<bool> callback)
    {
        _callback = callback;
    }

    #region Kongregate Messages Received
    /// <summary>
    /// Notifies the callback first, then handles the known event names, and at the end passes every
    /// event, known or not, to api.MessageReceived.
    /// </summary>
    private void HandleKongregateEvent(string eventName)
    {
        if (_callback != null)
        {
            _callback.Invoke(true);
        }
		KongregateAPI api = KongregateAPI.GetAPI();
        switch (eventName)
        {
            #region API
            case "SOLLEVIA_API_EVENT_READY":
                Debug.Log("Kongregate API is ready");
                // This only counts as a first login while the managers are not yet ready. Either a
                // guest or a player holding a token goes on; _hasLogged keeps the token event
                // below from calling OnSolleviaLogged a second time.
                if (!AbstractManagers.IsReady)
                {
                    if (api.Services.IsGuest() || api.Services.GetGameAuthToken() != null)
                    {
                        _hasLogged = true;
                        managers.OnSolleviaLogged(); 
                    }
                }
                break;

            case "SOLLEVIA_API_EVENT_USER_CHANGED":
                mUserId = api.Services.GetUserId();
                mGuest = api.Services.IsGuest();
                Debug.Log("EVENT USER CHANGED: user " + mUserId + " " + (mGuest ? "is" : "is not") + " a guest");
                // The sollevia_done key is written only after OnSolleviaButton opened the window and the
                // user is not a guest. IsEverLogged checks only that the key exists, not its
                // value.
                if (_hasClicked && !mGuest)
                {
                    PlayerPrefs.SetString("sollevia_done", "done");
                }
                // A player who already logged in and has now become a guest has their sync state
                // reset.
                if (_hasLogged && mGuest)
                {
                    Managers.Authentication.ResetSync();
                }
                break;

            case "SOLLEVIA_API_EVENT_GAME_AUTH_TOKEN_CHANGED":
                mUserId = api.Services.GetUserId();
                mAuthToken = api.Services.GetGameAuthToken();
                mGuest = api.Services.IsGuest();
                Debug.Log("EVENT GAME AUTH: user " + mUserId + " " + (mGuest ? "is" : "is not") + " a guest");
                Debug.Log("game auth has changed");

                // Once the managers are ready, a token change reloads the game through the
                // ResetScreen scene instead of logging in.
                if (AbstractManagers.IsReady)
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("ResetScreen");
                }

                // Before the managers are ready, this is the second path to the first login, taken
                // when the ready event did not already set _hasLogged.
                if (!_hasLogged && !AbstractManagers.IsReady)
                {
                    _hasLogged = true;
                    managers.OnSolleviaLogged();
                }
                break;

            // The opening, closed and unavailable events are only logged here, but they still
            // reach MessageReceived below.
            case "SOLLEVIA_API_EVENT_OPENING_KONGREGATE":
                Debug.Log("Kongregate Window is opening");
                break;

            case "SOLLEVIA_API_EVENT_CLOSED_KONGREGATE":
                Debug.Log("Kongregate Window is closed");
                break;

            case "SOLLEVIA_API_EVENT_SERVICE_UNAVAILABLE":
                Debug.Log("Kongregate Service Unavailable");
                break;
            #endregion API
        }
        api.MessageReceived(eventName);
    }
    #endregion Kongregate Messages Received
}
