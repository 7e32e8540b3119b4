// Stand-in for the Kongregate mobile SDK (KongregateAPI): nobody is signed in (a guest, user 0, no
// token), the services do nothing (opening the window is only recorded), and the API is not ready.
// Its events reach the listener set with SetEventListener only when a test raises them with FireEvent.
// Not the plug-in's code; written from what the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class KongregateAPI
{
    public const string ReadyEvent = "SOLLEVIA_API_EVENT_READY";

    public static class Settings
    {
        public static string AdxId;
        public static string AppleId;
        public static string KeenProjectId;
        public static string KeenWriteKey;
        public static bool AdXEnabledAndroid;
        public static string AutoAnalyticsMode;
        public static string AdjustAppToken;
        public static Dictionary<string, object> AdjustEventTokenMap;
        public static Dictionary<string, object> SwrveConfig;
        public static string AdjustEnvironment;
        public static int SwrveAppId;
        public static string SwrveApiKey;
    }

    public interface IAnalytics
    {
        void SetCommonPropsCallback(Func<Dictionary<string, object>> callback);
    }

    public interface IMobile
    {
        void ButtonSetNativeRendering(bool value);
        void OpenKongregateWindow();
    }

    public interface IServices
    {
        bool IsGuest();
        long GetUserId();
        string GetGameAuthToken();
    }

    private sealed class NotSignedIn : IAnalytics, IMobile, IServices
    {
        public void SetCommonPropsCallback(Func<Dictionary<string, object>> callback) { }
        public void ButtonSetNativeRendering(bool value) { }
        public bool WindowOpened;
        public void OpenKongregateWindow() { WindowOpened = true; }
        public bool IsGuest() { return true; }
        public long GetUserId() { return 0L; }
        public string GetGameAuthToken() { return null; }
    }

    private static KongregateAPI s_api;
    private readonly NotSignedIn _services = new NotSignedIn();
    private string _listenerObject;
    private string _listenerMethod;
    private bool _ready;

    private KongregateAPI()
    {
    }

    public static KongregateAPI Initialize(long gameId, string apiKey)
    {
        s_api = new KongregateAPI();
        return s_api;
    }

    /// <summary>The API made by Initialize, or null before.</summary>
    public static KongregateAPI GetAPI()
    {
        return s_api;
    }

    public IAnalytics Analytics { get { return _services; } }
    public IMobile Mobile { get { return _services; } }
    public IServices Services { get { return _services; } }

    /// <summary>Test read: whether OpenKongregateWindow was called.</summary>
    public bool WindowOpened { get { return _services.WindowOpened; } }

    public bool IsReady()
    {
        return _ready;
    }

    public void SetEventListener(string gameObjectName, string methodName)
    {
        _listenerObject = gameObjectName;
        _listenerMethod = methodName;
    }

    public void MessageReceived(string eventName) { }
    public void OnPause() { }
    public void OnResume() { }

    /// <summary>
    /// Test hook: the SDK sends an event to the listener object (found by name). The ready event also
    /// makes IsReady true.
    /// </summary>
    public void FireEvent(string eventName)
    {
        if (eventName == ReadyEvent)
        {
            _ready = true;
        }
        GameObject listener = _listenerObject == null ? null : GameObject.Find(_listenerObject);
        if (listener != null)
        {
            listener.SendMessage(_listenerMethod, eventName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
