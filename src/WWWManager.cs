using System.Collections;
using UnityEngine;
using DorvaDex;

/// <summary>
/// Starts every web request of the game. API calls (those sent with a form) are timed: once one
/// finishes without error its message name and round trip in milliseconds become the most recent
/// call's stats, which SynapseServer reports with the next request and then clears.
/// </summary>
[AddComponentMenu("Tyrant/Managers/WWW Manager")]
public class WWWManager : AbstractManager
{
	private string _mostRecentCallName;
	private long _mostRecentCallMilliseconds;
	private bool _isRecentCallValid;

	public bool IsRecentCallValid { get { return _isRecentCallValid; } }
	public string MostRecentCallName { get { return _mostRecentCallName; } }
	public long MostRecentCallMilliseconds { get { return _mostRecentCallMilliseconds; } }

	public override void PreInit()
	{
	}

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// A plain GET (data files, images); not counted in the call stats.
	/// </summary>
	public WWW Begin(string url)
	{
		return new WWW(url);
	}

	public WWW Begin(string url, WWWForm form)
	{
		WWW www = new WWW(url, form);
		StartCoroutine(TimeCall(www, Time.realtimeSinceStartup));
		return www;
	}

	public WWW LoadFromCacheOrDownload(string url, int version, uint crc)
	{
		return WWW.LoadFromCacheOrDownload(url, version, crc);
	}

	public void ClearRecentCallStats()
	{
		_isRecentCallValid = false;
		_mostRecentCallName = null;
		_mostRecentCallMilliseconds = 0;
	}

	private IEnumerator TimeCall(WWW www, float startTime)
	{
		yield return www;
		if (www.error == null)
		{
			_mostRecentCallName = CallName(www.url);
			_mostRecentCallMilliseconds = (long)((Time.realtimeSinceStartup - startTime) * 1000f);
			_isRecentCallValid = true;
		}
	}

	/// <summary>
	/// The value of the url's "message" parameter, e.g. "init" for ".../api.php?message=init&amp;user_id=7";
	/// the whole url when it has none.
	/// </summary>
	private static string CallName(string url)
	{
		int start = url.IndexOf("message=");
		if (start < 0)
		{
			return url;
		}
		start += "message=".Length;
		int end = url.IndexOf('&', start);
		return end < 0 ? url.Substring(start) : url.Substring(start, end - start);
	}
}
