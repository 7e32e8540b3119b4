using System;
using UnityEngine;
using DorvaDex;
using DorvaDex.Data;

/// <summary>
/// The game clock in server seconds: every reply carrying "time" resets it to the server's time, and
/// between replies it runs on with the engine's real-time clock. Before the first reply it starts
/// from the device's UTC clock, so the first request already sends a plausible client_time.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Time Manager")]
public class TimeManager : AbstractManager
{
	private long _baseSeconds;
	private float _baseRealtime;

	public long seconds
	{
		get { return _baseSeconds + (long)(Time.realtimeSinceStartup - _baseRealtime); }
	}

	public override void PreInit()
	{
		SetTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
	}

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public override void OnAPIResponse(JSONObject json)
	{
		if (json.HasField("time"))
		{
			SetTime(json.ToJSONLong("time"));
		}
	}

	private void SetTime(long serverSeconds)
	{
		_baseSeconds = serverSeconds;
		_baseRealtime = Time.realtimeSinceStartup;
	}
}
