/*
 * Filters log messages and forwards them to the Unity console. Log writes a message only when its
 * tier is in ActiveTiers and its channel is in ActiveChannels, then picks the console level from
 * the verbosity. Startup and Shutdown only change the manager status, so Log behaves the same
 * whatever the status is.
 */
using DorvaDex;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Logging Manager")]
public class LoggingManager : GameManager
{
	public TTier[] ActiveTiers;

	public TChannel[] ActiveChannels;

	public TVerbosity Verbosity;

	public LoggingManager()
	{
	}

	public override void Startup()
	{
		this._status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		this._status = TManagerStatus.Shutdown;
	}

	private bool IsTierActive(TTier tier)
	{
		foreach (TTier activeTier in this.ActiveTiers)
		{
			if (activeTier == tier)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsChannelActive(TChannel channel)
	{
		foreach (TChannel activeChannel in this.ActiveChannels)
		{
			if (activeChannel == channel)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsVerbosityActive(TVerbosity verbosity)
	{
		return true;
	}

	public void Log(TTier tier, TChannel channel, TVerbosity verbosity, string message)
	{
		// Error goes to LogError, Important to LogWarning, and any other verbosity to plain Log.
		// An empty ActiveTiers or ActiveChannels array drops every message.
		if (this.IsTierActive(tier) && this.IsChannelActive(channel) && this.IsVerbosityActive(verbosity))
		{
			if (verbosity == TVerbosity.Error)
			{
				UnityEngine.Debug.LogError(message);
			}
			else if (verbosity == TVerbosity.Important)
			{
				UnityEngine.Debug.LogWarning(message);
			}
			else
			{
				UnityEngine.Debug.Log(message);
			}
		}
	}
}
