/*
 * Holds per-project build settings in a ScriptableObject asset and exposes them through static
 * properties that read the most recently enabled instance. Many values come in dev and live pairs
 * chosen by DevMode, which returns false, so each pair yields its live member. The server URL
 * checks a runtime staging flag before that choice. Build metadata is read lazily from a JSON text
 * resource into a dictionary, with placeholder values when the resource is absent. Every accessor
 * backed by the instance needs the asset to have been enabled first, since _instance stays null
 * until then.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;
using DorvaDex;

/// <summary>
/// intentionally don't put this into DorvaDex namespace so
/// it's easy for developers to choose between it and their own AppInfo class.
/// All projects should have either one or the other, but not both.
/// </summary>
public class AppInfo: ScriptableObject
{
	/// <summary>
	/// Runtime-only flag with no SerializeField, so it is not saved with the asset; it changes only
	/// through EnableStagingMode and is read first by SynapseServerUrl.
	/// </summary>
	bool stagingMode;

    [SerializeField] int client_version;
    [SerializeField] string assetUrl;
    [SerializeField] string imageUrl;
	[SerializeField] string devUrl;

	/// <summary>
	/// Read through the instance property LiveUrl, which SynapseServerUrl uses when neither staging
	/// nor dev mode applies.
	/// </summary>
	[SerializeField] string liveUrl;

	[SerializeField] string stagingUrl;

	/// <summary>
	/// Dev and live pair; IAPAndroidPublicKey returns one of them according to DevMode.
	/// </summary>
	[SerializeField] string iapAndroidPublicKeyDev;
	[SerializeField] string iapAndroidPublicKey;

	[SerializeField] string appleIdKeyDev;
	[SerializeField] string appleIdKeyLive;

	[SerializeField] string _clientID;

	[SerializeField] string keenWriteKeyDev;
	[SerializeField] string keenWriteKeyLive;
	
	[SerializeField] string keenProductIdDev;
	[SerializeField] string keenProductIdLive;

	// swrve 
	[SerializeField] int swrveIdAndroidDev;
	/// <summary>
	/// The Android ids and keys in this group feed SwrveId and SwrveKey through DevMode; the sender
	/// id is returned as object.
	/// </summary>
	[SerializeField] int swrveIdAndroidLive;
	[SerializeField] int swrveIdIosDev;
	[SerializeField] int swrveIdIosLive;
	[SerializeField] string swrveKeyAndroidDev;
	[SerializeField] string swrveKeyAndroidLive;
	[SerializeField] string swrveKeyIosDev;
	[SerializeField] string swrveKeyIosLive;
	[SerializeField] string  swrveSenderID;

	// kongregate
	[SerializeField] int solleviaAppIdDev;
	[SerializeField] int solleviaAppIdLive;
	[SerializeField] string solleviaApiKeyDev;
	[SerializeField] string solleviaApiKeyLive;

    // hockey app
    [SerializeField] string hockeyAppAndroidDev;
    /// <summary>
    /// HockeyAppKeyLive and HockeyAppKeyDev return the Android entries directly, without going
    /// through DevMode.
    /// </summary>
    [SerializeField] string hockeyAppAndroidLive;
    [SerializeField] string hockeyAppIosDev;
    [SerializeField] string hockeyAppIosLive;

    // adjust
	[SerializeField] string adjustGoogleAppToken;
	/// <summary>
	/// The Google entries back the token, session, install and sale accessors with no dev or live
	/// choice, while AdjustLogLevel and AdjustEnvironment do follow DevMode.
	/// </summary>
	[SerializeField] string adjustGoogleSaleToken;
	[SerializeField] string adjustGoogleSession;
	[SerializeField] string adjustGoogleInstall;
	[SerializeField] string adjustIosAppToken;
	[SerializeField] string adjustIosSaleToken;
	[SerializeField] string adjustIosSession;
	[SerializeField] string adjustIosInstall;

    // bundle ids. Simply change the ios bundle stuff
	[SerializeField] public string iosDevBundle;
	/// <summary>
	/// Public, so other code can read them directly as well as through AppBundle, GetAppBundle,
	/// AdxBundle and GetAdxBundle.
	/// </summary>
	[SerializeField] public string iosLiveBundle;
	[SerializeField] public string solleviaBundle;
	[SerializeField] public string googleDevBundle;
	[SerializeField] public string googleBundle;
	[SerializeField] public string amazonBundle;
	[SerializeField] public string webBundle;

	// for KONGREGATE
	[SerializeField] string adxDev;
	/// <summary>
	/// Dev and live pair chosen by AdxID from DevMode, or by GetAdxID from its argument.
	/// </summary>
	[SerializeField] string adxLive;

    // app / package lable
	[SerializeField] public string appName;

    // android package key
	[SerializeField] string keyName;

    // steam app id
	[SerializeField] int steamAppID = 480;

	// packetzoom
	[SerializeField] public string packetZoomAppID;
	[SerializeField] public string packetZoomApiKey;


	[SerializeField] DorvaDex.MilaNex.LocalPref_bool debug_DevMode = new DorvaDex.MilaNex.LocalPref_bool("debug_DevMode", true);
	
	
	/// <summary>
	/// Set only by OnEnable; the static getters dereference it without a null check, so the asset
	/// must be loaded before any of them is read.
	/// </summary>
	private static AppInfo _instance = null;
	private static AppInfo instance		{ get { return _instance; } }
	
	void OnEnable()
	{
		// If several AppInfo assets are enabled, the last one enabled is the one every accessor
		// reads.
		_instance = this;
	}

	/// <summary>
	/// Fixed false, so AppBundle never returns amazonBundle; GetAppBundle lets a caller choose it
	/// explicitly.
	/// </summary>
	public static bool IsAmazonBuild	{ get { return false; } }

	/// <summary>
	/// Fixed false, so every DevMode choice below returns the live member, AdjustLogLevel is
	/// "info", AdjustEnvironment is "production" and ProductName has no " Dev" suffix.
	/// </summary>
	public static bool DevMode				{ get { return false; } }

	public static bool StagingMode			{ get { return instance.stagingMode; } }


	public static void EnableStagingMode(bool enable)
	{
		instance.stagingMode = enable;
	}

	public static int		CLIENT_VERSION				{ get { return instance.client_version; } }
    public static string	AssetUrl					{ get { return instance.assetUrl; } }
    public static string	ImageUrl					{ get { return instance.imageUrl; } }
	static string DevUrl						{ get { return instance.devUrl; } }
	/// <summary>
	/// An instance property, unlike its neighbours, so SynapseServerUrl reaches it through
	/// instance.LiveUrl.
	/// </summary>
	string LiveUrl								{ get { return liveUrl; } }
	static string StagingUrl					{ get { return instance.stagingUrl; } }
	




	public static string		IAPAndroidPublicKey			{ get { return DevMode ? instance.iapAndroidPublicKeyDev : instance.iapAndroidPublicKey; } }
	public static string		AppleIDKey					{ get { return DevMode ? _instance.appleIdKeyDev : _instance.appleIdKeyLive; } }
	public static string		ClientID					{ get { return instance._clientID; } }
	public static string		KeenKey						{ get { return DevMode ? instance.keenWriteKeyDev : instance.keenWriteKeyLive; } }
	public static string		KeenId						{ get { return DevMode ? instance.keenProductIdDev : instance.keenProductIdLive; } }
	public static int		SwrveId						{ get { return DevMode ? instance.swrveIdAndroidDev : instance.swrveIdAndroidLive; } }
	public static string		SwrveKey					{ get { return DevMode ? instance.swrveKeyAndroidDev : instance.swrveKeyAndroidLive; } }
	public static object		SwrveSenderID				{ get { return instance.swrveSenderID; } }
	public static int		SolleviaAppID					{ get { return DevMode ? instance.solleviaAppIdDev : instance.solleviaAppIdLive; } }
	public static string		SolleviaApiKey					{ get { return DevMode ? instance.solleviaApiKeyDev : instance.solleviaApiKeyLive; } }
	public static string		HockeyAppKeyLive			    { get { return instance.hockeyAppAndroidLive; } }
	public static string		HockeyAppKeyDev			    { get { return instance.hockeyAppAndroidDev; } }
	public static string		AdjustAppToken				{ get { return instance.adjustGoogleAppToken; } }
	public static string		AdjustSession				{ get { return instance.adjustGoogleSession; } }
	public static string		AdjustInstall				{ get { return instance.adjustGoogleInstall; } }
	public static string		AdjustSaleToken				{ get { return instance.adjustGoogleSaleToken; } }
	public static string 		AdjustLogLevel 				{get { return DevMode? "verbose": "info";} }
	public static string 		AdjustEnvironment 			{get { return DevMode? "sandbox": "production";} }

	public static string		AppBundle					{ get { return IsAmazonBuild ? instance.amazonBundle : ( DevMode ? instance.googleDevBundle : instance.googleBundle) ; } }
	/// <summary>
	/// Example: GetAppBundle(true, false) gives googleDevBundle; with isamazon true it gives
	/// amazonBundle whatever isdev is.
	/// </summary>
	public static string 		GetAppBundle(bool isdev, bool isamazon)			{ return isamazon? instance.amazonBundle: (isdev ? instance.googleDevBundle : instance.googleBundle); }

	/// <summary>
	/// Dev uses iosDevBundle and live uses solleviaBundle.
	/// </summary>
	public static string		AdxBundle	                { get { return DevMode ? instance.iosDevBundle : instance.solleviaBundle; } }
    public static string        GetAdxBundle                (bool isdev) { return isdev ? instance.iosDevBundle : instance.solleviaBundle; }

	public static string		AdxID		                { get { return DevMode ? instance.adxDev : instance.adxLive;} }
    public static string        GetAdxID                    (bool isdev) { return isdev ? instance.adxDev : instance.adxLive; }

	public static string		ProductName		            { get { return instance.appName; } }
    /// <summary>
    /// Example: appName "Game" with isdev true gives "Game Dev".
    /// </summary>
    public static string        GetProductName              (bool isdev) { return isdev ? instance.appName + " Dev" : instance.appName; }

	public static string		KeyName						{ get { return instance.keyName; } }

	public static uint		SteamAppID					{ get { return (uint)instance.steamAppID; } }

	public static string		PacketZoomAppID				{ get { return instance.packetZoomAppID; } }
	public static string		PacketZoomApiKey			{ get { return instance.packetZoomApiKey; } }

	/// <summary>
	/// Priority is staging, then dev, then live; with DevMode false the result is stagingUrl after
	/// EnableStagingMode(true) and liveUrl otherwise.
	/// </summary>
	public static string SynapseServerUrl
	{
		get
		{
			if( StagingMode )
				return StagingUrl;
			
			if( DevMode )
				return DevUrl;
			
			return instance.LiveUrl;
		}
	}

	/// <summary>
	/// Built on first access and cached for the rest of the run, including when it holds
	/// placeholders.
	/// </summary>
	private static Dictionary<string, string> _UCBmanifest;
	private static Dictionary<string, string> UCBmanifest
	{
		get
		{
			if( _UCBmanifest == null )
			{
				// The cast yields null when nothing loads or the asset is not a TextAsset, which
				// leads to the placeholder branch.
				TextAsset file = Resources.Load("UnityCloudBuildManifest.json") as TextAsset;
				if( file != null )
				{
					// Keys come from the resource's JSON; a key missing there makes the matching
					// accessor below throw KeyNotFoundException.
					_UCBmanifest = new DorvaDex.Data.JSONObject(file.text).ToDictionary();
				}
				else
				{
					// Each key read by the accessors below gets "???", so none of them throws when
					// the resource is absent.
					_UCBmanifest = new Dictionary<string, string>();
					_UCBmanifest.Add("scmCommitId", "???");
					_UCBmanifest.Add("scmBranch", "???");
					_UCBmanifest.Add("buildNumber", "???");
					_UCBmanifest.Add("buildStartTime", "???");
					_UCBmanifest.Add("projectId", "???");
					_UCBmanifest.Add("bundleId", "???");
					_UCBmanifest.Add("unityVersion", "???");
					_UCBmanifest.Add("xcodeVersion", "???");
					_UCBmanifest.Add("cloudBuildTargetName", "???");
				}
			}
			
			return _UCBmanifest;
		}
	}

	
	public static string	Revision					{ get { return UCBmanifest["scmCommitId"]; } }
	public static string	Branch						{ get { return UCBmanifest["scmBranch"]; } }
	public static string	BuildNumber					{ get { return UCBmanifest["buildNumber"]; } }
	public static string	BuildDate					{ get { return UCBmanifest["buildStartTime"]; } }
	public static string	ProjectID					{ get { return UCBmanifest["projectId"]; } }
	public static string	BundleID					{ get { return UCBmanifest["bundleId"]; } }
	public static string	UnityVersion				{ get { return UCBmanifest["unityVersion"]; } }
	public static string	XCodeVersion				{ get { return UCBmanifest["xcodeVersion"]; } }
	public static string	CloudBuildTargetName		{ get { return UCBmanifest["cloudBuildTargetName"]; } }
}
