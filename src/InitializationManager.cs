/*
 * Fetches the game's initial server data through the shared service and keeps the latest response
 * for other managers to read. Startup requests the data, and OnStartupComplete applies it, marks
 * the manager started and counts a session. Refresh and ForceRefresh request it again, and their
 * reply goes to OnInitialDataLoaded, which broadcasts INITIAL_DATA_UPDATED. Every reply passes
 * through ProcessData, which compares the server version with the stored one and may reload into
 * the reset scene or prompt for a client update. Pause, resume and quit hooks log analytics events
 * timed from _startTime, and the event helpers answer questions about the current event in
 * LastResponse.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System;
using static DorvaDex.AbstractManagers;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

[AddComponentMenu("Tyrant/Managers/Initialization Manager")]
public class InitializationManager : GameManager
{
	/// <summary>
	/// Threshold for NeedsUpdate, compared against whole seconds of real time since the last
	/// request.
	/// </summary>
	public int UpdateSeconds = 3600; //once an hour
	public InitResponse LastResponse { get; set; }
	public GetVersionResponse LastVersionResponse { get; set; }

	/// <summary>
	/// Server version from the last accepted check; empty until CheckVersion first runs outside the
	/// blocked screens.
	/// </summary>
	protected string _version;
	/// <summary>
	/// Time.realtimeSinceStartup at the last init request, so SecondsSinceLastUpdate keeps counting
	/// even when Time.time is paused or scaled.
	/// </summary>
	protected float _lastLocalUpdateTime;
	/// <summary>
	/// Time.time baseline for session_length and time_to_load; it is set on each refresh and
	/// restarted after each pause.
	/// </summary>
	protected float _startTime;
	/// <summary>
	/// Time of the last counted session; its default of DateTime.MinValue makes the first
	/// HandleNewSession call always count.
	/// </summary>
	private DateTime _sessionTimestamp;
	/// <summary>
	/// Minimum gap in seconds between two counted sessions in HandleNewSession.
	/// </summary>
	private const int SessionWait = 300; 

	public string Version
	{
		get { return _version; }
	} 

	public float StartTime
	{
		get { return _startTime;}
	}

	public int SecondsSinceLastUpdate
	{
		// Convert.ToInt32 rounds the float difference to the nearest integer, so 3600.6 seconds
		// becomes 3601.
		get { return Convert.ToInt32(Time.realtimeSinceStartup - _lastLocalUpdateTime); }
	} 

	public bool NeedsUpdate
	{
		// The comparison is strictly greater, so with UpdateSeconds at 3600 a refresh at exactly
		// 3600 seconds is skipped and one at 3601 goes ahead.
		get { return SecondsSinceLastUpdate > UpdateSeconds; }
	}

	public override void Startup() // Puts manager into starting State
	{
		// Reset before the request so that NeedsUpdate starts counting from startup.
		_lastLocalUpdateTime = Time.realtimeSinceStartup;

		_status = TManagerStatus.Initializing;

		// The status stays Initializing until the coroutine hands the response to
		// OnStartupComplete.
		StartCoroutine(_service.InitGame(new CallbackInitGame(OnStartupComplete)));
	} 

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void Refresh()
	{
		// Frequent calls do nothing until the interval has passed.
		if(NeedsUpdate)
		{
			Debug.Log("Refresh init data");
			// Timestamps are reset when the request starts, not when it answers, so a second
			// Refresh while one is pending is skipped.
			_lastLocalUpdateTime = Time.realtimeSinceStartup;
			_startTime = Time.time;

			StartCoroutine(_service.InitGame(new CallbackInitGame(OnInitialDataLoaded)));
		}
	}

	/// <summary>
	/// Sends the same request as Refresh but skips the interval check.
	/// </summary>
	public void ForceRefresh()
	{
		Debug.Log("Force Refresh init data");
		_lastLocalUpdateTime = Time.realtimeSinceStartup;
		_startTime = Time.time;

		StartCoroutine(_service.InitGame(new CallbackInitGame(OnInitialDataLoaded)));
	}
	
	private void OnStartupComplete(InitResponse res)
	{
		// Data is applied before the ban check, so LastResponse is filled even for a banned
		// player.
		ProcessData(res);
		
		if(res.gcmSenderID != string.Empty)
		{
			registerForNotifications(res);
		}
		
		// A banned player sees the message and the manager stays Initializing; no session is
		// counted and the later steps are skipped.
		if(res.Banned)
		{
			Managers.ScreenMgr.Say("Startup Error", res.Response.ResultMessage);
			return;
		}
		
		_status = TManagerStatus.Started;
		// Passing false skips the launch AdX event here; a resume passes true.
		HandleNewSession(false);
		
		Debug.Log("calling fb init");
		FB.Init(new InitDelegate(this.OnFBInit), null, null);

        Managers.Analytics.logCortexEvent("tutorial", "0", "10");
	}

	private void OnFBInit()
	{
		Debug.Log("FB init");
	}

    /// <summary>
    /// Unity calls this with true when the app goes to the background and with false when it
    /// returns.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
		Hashtable parms = new Hashtable();
		// focus is "0" on pause and "1" on resume.
		parms.Add("focus", string.Empty + (pause? 0 : 1));

		if(pause)
		{
			// Session length is whole seconds since the last baseline, and the baseline then
			// restarts for the next stretch.
			parms.Add("session_length", (int)(Time.time - this._startTime));
			_startTime = Time.time;
		}
		else
		{
			// A resume counts as a new session only if at least SessionWait seconds have passed
			// since the last counted one.
			HandleNewSession( true );
		}
			
			
		Managers.Analytics.logCortexEvent("app_event", parms);
		
		// Pending notification fire times are logged on every pause and every resume.
		logNotifications();
    }

    private void OnApplicationQuit()
    {
		Hashtable parms = new Hashtable();
		parms.Add("closed", "1");
		// Measured from _startTime, which is reset on each pause and each refresh.
		parms.Add("session_length", (int)(Time.time - this._startTime));

		Managers.Analytics.logCortexEvent("app_event", parms);
		
		logNotifications();
    }
	   
	private void OnInitialDataLoaded(InitResponse res)
	{
		ProcessData(res);

		//send initial events
		Messenger.Broadcast("INITIAL_DATA_UPDATED");

	

		Hashtable parms = new Hashtable();
		parms.Add("init", "1");
		// Seconds, as a float, since Refresh or ForceRefresh set _startTime.
		parms.Add("time_to_load", Time.time - this._startTime);

		Managers.Analytics.logCortexEvent("app_event", parms);
	}


			
    /// <summary>
    /// Logs one notification event per pending timer, type 2 for energy and type 3 for stamina; a
    /// time of zero or less counts as not scheduled.
    /// </summary>
    private void logNotifications()
    {
		if(Managers.Player.EnergyNotificationTime > 0)
		{
			Hashtable parms = new Hashtable();
			parms.Add("type", "2");
			parms.Add("fire_time", Managers.Player.EnergyNotificationTime);
			
			Managers.Analytics.logCortexEvent("notification", parms);
		}
		
		if(Managers.Player.StaminaNotificationTime > 0)
		{
			Hashtable parms = new Hashtable();
			parms.Add("type", "3");
			parms.Add("fire_time", Managers.Player.StaminaNotificationTime);
			
			Managers.Analytics.logCortexEvent("notification", parms);		
		}
    }
	
	
	
	
	private void HandleNewSession( bool notifyAdx = false )
	{
		double seconds = DateTime.Now.Subtract(_sessionTimestamp).TotalSeconds;
		// For example, a resume 120 seconds after the last counted session returns here without
		// counting.
		if(seconds < SessionWait)
			return;
		
		_sessionTimestamp = DateTime.Now;
		
		Debug.Log("New Session event");
		if(notifyAdx)
		{
			Managers.Analytics.SendSimpleAdXEvent("Launch",string.Empty,string.Empty);
		}
		// The count lives in PlayerPrefs, so it persists across launches; the second and tenth
		// sessions each fire one event.
		int sessionNumber = PlayerPrefs.GetInt( "session_count" , 0);
		sessionNumber++;
		PlayerPrefs.SetInt( "session_count" , sessionNumber);
			
		switch(sessionNumber)
		{
			case 2:
				Managers.Analytics.SendFilteredAdXEvent( "session2" );
				break;
			case 10:
				Managers.Analytics.SendFilteredAdXEvent( "session10" );
				break;
		}
	}

	private void ProcessData(InitResponse res)
	{
		Debug.Log("INIT: initial user data loaded");
		// Stored first, so managers reacting to later broadcasts read this response.
		LastResponse = res;
		Managers.Player.TutorialFile = res.TutorialFile;
		Managers.Player.MissionFile = res.MissionFile;
		
		// May load ResetScreen if the server version has changed.
		CheckVersion(res.Response.Version);
		
		
		int latestVersion = res.LatestClientVersion;
		int currentVersion = AppInfo.CLIENT_VERSION;
		// A latest version of zero or less disables the check; for example, latest 12 against
		// client 11 shows the alert.
		if(latestVersion > 0 && latestVersion > currentVersion)
		{
			// Removing before adding keeps a single subscription even when several responses
			// trigger the alert.
			EtceteraAndroidManager.alertButtonClickedEvent -= onClickUpdate;
			EtceteraAndroidManager.alertButtonClickedEvent += onClickUpdate;
			EtceteraAndroid.showAlert("New Version","A new update is available!  Please update now.","Update");
			Debug.Log("Client needs an update. "+res.iTunesAppID);
		}	
	}


	
	private void registerForNotifications( InitResponse res )
	{
		string uaAppId = res.uaAppID;
		string uaAppSecret = res.uaAppSecret;
		string senderID = res.gcmSenderID;
	}
	
	void onUrbanAirshipSuccess()
	{
		Debug.Log("<***> Urban Airship Success");
	}
	
	
	void onUrbanAirshipFail( string pError )
	{
		Debug.Log("<***> Urban Airship Fail: " + pError);
	}
	
	
	void onNotificationReceived( IDictionary notification )
	{
		Debug.Log("<***> Notification Received: " + notification );
	}
	
	
	void onRegisterNotificationFail( string pError )
	{
		Debug.Log("<***> Remote Register Fail: " + pError);
	}
	
	
	void onRegisterNotificationSuccess( string deviceToken )
	{
		Debug.Log("<***> Remote Register S: " + deviceToken);
		StartCoroutine(_service.setDeviceToken("iOS",deviceToken));
	}
	
	void onRemoteRegistrationSucceeded( string apid )
	{
		Debug.Log("UA Registration Succeeded: " + apid );
	}

	void notificationReceivedEvent( Dictionary<string, object> dict )
	{
		Debug.Log( "notificationReceivedEvent" );
		Prime31.Utils.logObject( dict );
	}
	
	
	
	void registrationSucceededEvent( string registrationId )
	{
		Debug.Log( "registrationSucceededEvent: " + registrationId );
		StartCoroutine(_service.setDeviceToken("Droid",registrationId));
	}
	
	void unregistrationFailedEvent( string error )
	{
		Debug.Log( "unregistrationFailedEvent: " + error );
	}
	
	void registrationFailedEvent( string error )
	{
		Debug.Log( "registrationFailedEvent: " + error );
	}
	
	
	void unregistrationSucceededEvent()
	{
		Debug.Log( "UnregistrationSucceededEvent" );
	}
	

	





	/// <summary>
	/// The clear helpers null a field on the stored response so later readers treat it as gone;
	/// they do nothing when no response is stored.
	/// </summary>
	public void clearLatestReports()
	{
		if(LastResponse != null)
		{
			LastResponse.reports = null;
		}
	}


	public void clearSpecialEvent()
	{
		if(LastResponse != null)
		{
			LastResponse.EventBanners = null;
		}
	}

	public void clearGiftPackage()
	{
		if(LastResponse != null)
		{
			LastResponse.GiftPackage = null;
		}		
	}
	
	public void GetVersion()
	{
		StartCoroutine(_service.GetVersionNumber(new CallbackGetVersionNumber(OnVersionRetrieved)));
	}
	
	private void OnVersionRetrieved(GetVersionResponse response)
	{
		CheckVersion(response.Response.Version);
	
		LastVersionResponse = response;
		Messenger.Broadcast("VERSION_UPDATED");
	}
	
	public void CheckVersion(string version)
	{
		Debug.Log("version retrieved: "+version);
		
		//we never want to pull a version check while they are on this screens. We can do a check when they return from this screen 
		if(Managers.ScreenMgr.CurrentScreen == TScreen.Battle || Managers.ScreenMgr.CurrentScreen == TScreen.Mission || Managers.ScreenMgr.CurrentScreen == TScreen.Store)
			return;
		
		// The first version seen is only recorded, and a later change triggers the reset. On
		// blocked screens nothing is stored, so the comparison waits for the next check on another
		// screen.
		if(!string.IsNullOrEmpty(_version) && _version != version)
		{
			SceneManager.LoadScene("ResetScreen");		
		}	
		
		_version = version;	
	}
	
	/// <summary>
	/// Opens the store page and then reloads into ResetScreen, whatever the clicked button's text.
	/// </summary>
	private void onClickUpdate( string text )
	{
		Application.OpenURL( "market://details?id=com.sollenex.mobile.tyrant.google" );
		SceneManager.LoadScene("ResetScreen");
	}

	/// <summary>
	/// True only when the current event has this ID and GameTime.seconds is strictly after the
	/// start time and at or before the end time.
	/// </summary>
	public bool IsEventGoing(int eventID)
	{
		if(LastResponse.CurrentEvent == null)
			return false;

		bool correctEvent = LastResponse.CurrentEvent.EventID == eventID;
		bool started = LastResponse.CurrentEvent.EventStartTime < GameTime.seconds;
		bool ended = LastResponse.CurrentEvent.EventEndTime < GameTime.seconds;

		return correctEvent && started && !ended;
	}

	/// <summary>
	/// An unknown phase ID gives false; if the ID appears more than once, the last match decides.
	/// </summary>
	public bool IsPhasePassed(int phaseID)
	{
		if(LastResponse.CurrentEvent == null)
			return false;

		bool passed = false;
		foreach(KeyValuePair<int, long> phase in LastResponse.CurrentEvent.phases)
		{
			if(phase.Key == phaseID)
			{
				passed = phase.Value < GameTime.seconds;
			}
		}
		return passed;
	}

	/// <summary>
	/// Returns the highest phase key whose start time has passed, or 0 if none has; for example,
	/// phases {1: 100, 2: 200, 3: 900} at time 500 give 2.
	/// </summary>
	public int IsInPhase()
	{
		if(LastResponse.CurrentEvent == null)
			return 0;

		int phase = 0;
		long seconds = GameTime.seconds;

		foreach(KeyValuePair<int, long> entry in LastResponse.CurrentEvent.phases)
		{
			if(entry.Key > phase && entry.Value < seconds)
			{
				phase = entry.Key;
			}
		}

		return phase;
	}
}
