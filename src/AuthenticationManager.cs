/*
 * Keeps the login credentials in PlayerPrefs and runs the account exchange with the service at
 * startup. Startup announces any stored user ID, marks itself Initializing and asks for the
 * account. OnUserAccount either finishes at once or, when the server offers another linked
 * profile, shows a confirmation popup whose buttons call OnConfirmYes or OnConfirmNo. Choosing no
 * drops the offered credentials and records "no_sync", so later startups skip the popup.
 * FinishAuthentication stores whatever credentials remain, closes the popup, broadcasts
 * "CREDENTIALS_UPDATED" and marks the manager Started. OnAPIResponse checks each API reply it
 * receives for a forced-login flag.
 */
using UnityEngine;

using DorvaDex.Data;

[AddComponentMenu("Tyrant/Managers/Authentication Manager")]
public class AuthenticationManager : GameManager
{
	/// <summary>
	/// {0} is filled with the response's PlatformLink.
	/// </summary>
	private const string CONF_MSG = "We've found an existing Tyrant profile linked to your {0} account.  Would you like to use this Tyrant profile?";

	public Popup confPopup;

	public tk2dTextMesh nameLabel;
	public tk2dTextMesh trophyLabel;
	public tk2dTextMesh starsLabel;

	/// <summary>
	/// Set in OnUserAccount and read later by OnConfirmNo and FinishAuthentication, so the popup
	/// handlers depend on it being set first.
	/// </summary>
	GetUserAccountResponse _response;

	public int MythicFrameBundle = 0;

	public string UserID
	{
		get
		{
			// A missing key reads as an empty string, which HasCredentials relies on.
			if (PlayerPrefs.HasKey("user_id"))
			{
				return PlayerPrefs.GetString("user_id");
			}
			return string.Empty;
		}

		set
		{
			PlayerPrefs.SetString("user_id", value);
		}
	}

	public string Password
	{
		get
		{
			if (PlayerPrefs.HasKey("password"))
			{
				return PlayerPrefs.GetString("password");
			}
			return string.Empty;
		}

		set
		{
			PlayerPrefs.SetString("password", value);
		}
	}

	public string Syncode
	{
		get
		{
			if (PlayerPrefs.HasKey("syncode"))
			{
				return PlayerPrefs.GetString("syncode");
			}
			return string.Empty;
		}

		set
		{
			PlayerPrefs.SetString("syncode", value);
		}
	}
	
	public bool HasCredentials
	{
		get
		{
			// Only the user ID is checked; an empty password still counts as having credentials.
			return !string.IsNullOrEmpty(UserID);
		}
	}
	
	public bool NoSync
	{
		get
		{
			// Only the key's presence matters. OnConfirmNo sets it, and ResetSync or
			// ResetCredentials removes it.
			return PlayerPrefs.HasKey("no_sync");
		}
	}

	public bool ForcedSolleviaLogin
	{
		get;
		private set;
	}

	public override void Startup()
	{
		if (HasCredentials)
		{
			Debug.Log("authentication has credentials: " + UserID);
			// Broadcast before the service replies, so listeners can use the stored ID right away.
			Messenger.Broadcast("CREDENTIALS_UPDATED");
		}

		ForcedSolleviaLogin = false;
		// Stays Initializing until FinishAuthentication runs, which may wait on the popup.
		_status = TManagerStatus.Initializing;
		GetUserAccount();
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}
	
	public void ResetCredentials()
	{
		UserID = string.Empty;
		Password = string.Empty;
		Syncode = string.Empty;
		// DeleteAll also removes "no_sync" and every other stored preference. Afterwards the
		// getters return empty because the keys are gone.
		PlayerPrefs.DeleteAll();

		Messenger.Broadcast("CREDENTIALS_UPDATED");
	}

	public void GetUserAccount()
	{
		StartCoroutine(_service.GetUserAccount(OnUserAccount));
	}

	void OnUserAccount(GetUserAccountResponse response)
	{
		Debug.Log("user account received result: " + response.Response.Result);
		
		_response = response;

		Managers.Analytics.logCortexEvent("tutorial", "0", "1");
		MythicFrameBundle = response.MythicFrameBundle;
		
		// The popup appears only when the server offers a new user, the device already has an ID,
		// and a platform link is named. A device with no stored ID skips it and adopts NewUser
		// directly.
		if (_response.NewUser.Length > 0 && HasCredentials && _response.PlatformLink.Length > 0)
		{
			if (NoSync)
			{
				OnConfirmNo();
			}
			else
			{
				nameLabel.text = _response.UserData.Name;
				trophyLabel.text = _response.UserData.TrophyRating.ToString();
				starsLabel.text = _response.UserData.Stars.ToString();
				
				confPopup.OpenPopup(string.Empty,
													string.Format(CONF_MSG, _response.PlatformLink));
			}
		}
		else
		{
			// The tutorial and mission files are copied only on this branch.
			Managers.Player.TutorialFile = response.TutorialFile; 
			Managers.Player.MissionFile = response.MissionFile;
			FinishAuthentication();
		}
	}
	
	/// <summary>
	/// The reply's user_data renames the player while it is parsed; the name popup hears the
	/// outcome.
	/// </summary>
	public void SetPlayerName(string name)
	{
		StartCoroutine(_service.SetPlayerName(name, OnPlayerNameSet));
	}

	void OnPlayerNameSet(SetPlayerNameResponse response)
	{
		if (response.Response.Result)
		{
			Messenger.Broadcast("SET_PLAYER_NAME_SUCCESS");
		}
		else
		{
			// The server's ResultMessage is passed on so the listener can show why the name was
			// refused.
			Messenger<string>.Broadcast("SET_PLAYER_NAME_FAILED", response.Response.ResultMessage);
		}
	}

	public void OnConfirmYes()
	{
		FinishAuthentication();
	}
	
	public void OnConfirmNo()
	{
		// Clearing these keeps the stored ID, and clearing NewSyncode also skips the syncode
		// branch in FinishAuthentication.
		_response.NewUser = string.Empty;
		_response.NewPassword = string.Empty;
		_response.NewSyncode = string.Empty;
		
		PlayerPrefs.SetString("no_sync", "no_sync");
		
		FinishAuthentication();
	}
	
	public void ResetSync()
	{
		PlayerPrefs.DeleteKey("no_sync");
	}
	
	void FinishAuthentication()
	{
		// A new user replaces all three values; otherwise only the syncode may be refreshed.
		if (_response.NewUser.Length > 0)
		{ 
			UserID = _response.NewUser;
			Password = _response.NewPassword;
			Syncode = _response.NewSyncode;
			
			Debug.Log("new user id: " + _response.NewUser);
		}
		else if (_response.NewSyncode.Length > 0)
		{
			Syncode = _response.NewSyncode;
			
			Debug.Log("new syncode received");
		}

		// Staging mode is only ever switched on here, never off.
		if (_response.UseStaging)
		{
			Managers.App.StagingMode = true;
		}

		confPopup.ClosePopup();
		
		Messenger.Broadcast("CREDENTIALS_UPDATED");

		_status = TManagerStatus.Started;
		
		Managers.Analytics.logCortexEvent("tutorial", "0", "5");
	}

	public override void OnAPIResponse(JSONObject json)
	{
		// The field must be present and equal to 1; ToJSONInt falls back to 0.
		if (json.HasField("force_sollevia_login") && JSONUtils.ToJSONInt(json, "force_sollevia_login",0) == 1)
		{
			ForcedSolleviaLogin = true;

			Managers.ScreenMgr.Say("Invalid Credentials",
			                       "Oops! Please login to your Kongregate account in order to play the game",
			                       SolleviaLogin);
		}
	}

	void SolleviaLogin()
	{
		// Looks the object up by name; if it is absent, or lacks the component, nothing happens.
		GameObject solleviaObject = GameObject.Find("Kongregate");
		if (solleviaObject == null)
		{
			return;
		}

		SolleviaGameObject gameObject = solleviaObject.GetComponent<SolleviaGameObject>();
		if (gameObject != null)
		{
			gameObject.OnSolleviaButton();
		}
	}
}
