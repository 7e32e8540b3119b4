/*
 * Builds and sends requests to an api.php endpoint, posting a form in which the common fields come
 * first and the caller's own arguments last. The common fields are the password, the social user,
 * the signed client time, the Unity and client versions, the last call's timing, any pending error
 * logs and any registered extra fields. SendAPI drives the flow: CallAPI fills in credentials if
 * none are set, formats the URL, builds the form and starts the request. The reply is then
 * checked, parsed to JSON, dispatched globally and handed to the optional callback. Extra form
 * fields come from a static delegate that every instance shares.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using DorvaDex.Data;

public class SynapseServer
{
    /// <summary>
    /// The placeholders are base URL, message and user id; with base "B/", message "login" and id
    /// "42" this gives "B/api.php?message=login&amp;user_id=42".
    /// </summary>
    public const string SERVER_URL = "{0}api.php?message={1}&user_id={2}";
    public const string SERVER_URL_NO_CREDENTIALS = "{0}api.php?message={1}";

    protected string _url;
    protected string _userID;
    protected string _password;

    private static SynapseServer instance = null;
    
    public SynapseServer(string url)
    {
        instance = this;
        _url = url;
    }
    public SynapseServer(string url, string userID, string password)
        :this(url)
    {
        instance = this;
        SetCredentials( userID, password );
    }

    private string UnityVersion
    {
        get
        {
            string version = Application.unityVersion.Replace('.', '_');
            // For "2017.4.1f1" the dots become "2017_4_1f1", the last 'f' is at index 8, and
            // everything from there is removed, giving "Unity2017_4_1".
            int letterPos = version.LastIndexOfAny( "bf".ToCharArray() );
            if( letterPos >= 0 )
            {
                version = version.Remove( letterPos );
            }
            return "Unity" + version;
        }
    }

	public void SetCredentials( string userID, string password )
	{
		_userID = userID;
		_password = password;
	}

    public string FormatMessage( string message, bool includeCredentials = true )
    {
        var whThaisurl = includeCredentials ?
                        string.Format( SERVER_URL, _url, message, _userID) :
                        string.Format( SERVER_URL_NO_CREDENTIALS, _url, message);
        Debug.Log("server api: " + whThaisurl);
        return whThaisurl;
    }

    public static void RegisterCommonAPIFields( Action<WWWForm> callback )
    {
        // Removing before adding keeps registration idempotent: a delegate already registered is
        // not added twice, and removing one never added does nothing.
        AddCommonFormFields -= callback;
        AddCommonFormFields += callback;
    }

    public WWWForm CreateForm( Hashtable args, bool includeCredentials )
    {
        WWWForm form = new WWWForm();

        if( includeCredentials && !String.IsNullOrEmpty( _password ) )
        {
            form.AddField( "password", _password );
        }

		//Add the social platform user so that we can identify logged in users
		if( Social.localUser != null && !String.IsNullOrEmpty( Social.localUser.id ) && Social.localUser.id != "0")
		{
			form.AddField( "gc_id", Social.localUser.id );
            form.AddField( "gc_name", Social.localUser.userName );
		}

        var gameTimeSeconds = DorvaDex.AbstractManagers.GameTime.seconds;
        form.AddField( "client_time", gameTimeSeconds.ToString() );
        // The signature hashes the same seconds value that is sent in client_time, joined with the
        // password and a fixed suffix, so both fields come from one read of the game time.
        form.AddField( "client_signature", CryptUtils.GetMd5Hash( gameTimeSeconds.ToString() + _password + "CLIENT_SALT_PLACEHOLDER" ) );
        form.AddField( "unity", UnityVersion );
        form.AddField( "client_version", AppInfo.CLIENT_VERSION );

        {
            if( DorvaDex.AbstractManagers.WWW.IsRecentCallValid )
            {
                form.AddField( "api_stat_name", DorvaDex.AbstractManagers.WWW.MostRecentCallName );
                form.AddField( "api_stat_time", DorvaDex.AbstractManagers.WWW.MostRecentCallMilliseconds.ToString() );
                // The stats are cleared once attached, so one call's timing rides on only this
                // request.
                DorvaDex.AbstractManagers.WWW.ClearRecentCallStats();
            }
        }

        {
            if( DorvaDex.ErrorReporting.HasErrors )
            {
                string logLines = DorvaDex.ErrorReporting.JSONString();
                form.AddField( "client_errors", logLines );
                // Pending errors are popped after being attached, so each batch is sent once.
                DorvaDex.ErrorReporting.PopErrors();
            }
        }
        
		// Registered fields are added before the caller's args, so they appear earlier in the form
		// data.
		if( AddCommonFormFields != null )
		{
			AddCommonFormFields( form );
		}

        if( args == null )
        {
            form.AddField( "dummy", "data" ); // php doesn't like empty forms!
        }
        else
        {
            foreach( DictionaryEntry entry in args )
            {
                form.AddField( entry.Key.ToString(), entry.Value.ToString() );
            }
        }

        if( AppInfo.DevMode )
        {
            // The password appears URL-escaped in the encoded form data, so the escaped form is
            // what gets masked before logging.
            string requestParams = Encoding.ASCII.GetString( form.data );
            if( !String.IsNullOrEmpty( _password ) )
            {
                requestParams = requestParams.Replace( WWW.EscapeURL( _password ), "***" );
            }
            Debug.Log("request params: " + requestParams);
        }
        return form;
    }

    public WWW CallAPI( string message, Hashtable args, bool includeCredentials = true )
    {
		// Credentials are filled here, before FormatMessage reads _userID, so the first call on an
		// instance built with only a URL still carries a user id.
		if( String.IsNullOrEmpty( _userID ) )
		{
			SetCredentials( DorvaDex.AbstractManagers.UserID, DorvaDex.AbstractManagers.Password );
		}
		return DorvaDex.AbstractManagers.WWW.Begin( FormatMessage( message, includeCredentials ), CreateForm( args, includeCredentials ) );
    }

    public IEnumerator SendAPI( string message, Hashtable args, bool includeCredentials = true, Action<JSONObject> callback = null )
    {
		WWW www = CallAPI( message, args, includeCredentials );

		yield return www;

		// On failure IsResponseValid has already broadcast the error, so neither the global
		// dispatch nor the callback runs.
		if( !IsResponseValid( www ) )
		{
			yield break; // error already handled, do not attempt recovery
		}

        var gameJson = ReadResponse( www.text );

        // The global dispatch runs before the caller's callback sees the same parsed object.
        DorvaDex.AbstractManagers.DispatchAPIResponse( gameJson );

        if( callback != null )
        {
            callback( gameJson );
        }
    }

    public DorvaDex.Data.JSONObject ReadResponse( string text )
    {
        var json = new JSONObject(text);

        return json;
    }

    static bool IsResponseValid( WWW www )
    {
        // A transport error is checked first; an empty body with no error is reported under a
        // separate message.
        if( www.error != null )
        {
            // some sideways way to communicate the error
            Messenger<string>.Broadcast( "CONNECTION_WWW_ERROR", www.error );
            return false;
        }

        if( string.IsNullOrEmpty( www.text ) )
        {
            // some sideways way to communicate the error
            Messenger<string>.Broadcast( "CONNECTION_BAD_RESPONSE", www.text );
            return false;
        }
        return true;
    }

    static Action<WWWForm> AddCommonFormFields;
}
