using UnityEngine;

using DorvaDex;

/// <summary>
/// Holds the guild conquest state that replies carry: the event, the zone last looked at and the
/// last leaderboard loaded.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Conquest Manager")]
public class ConquestManager : AbstractManager
{
	private ServiceConquestEventData _conquestEvent;
	private ServiceConquestZoneData _zoneData;
	private ServiceRankingBoardData _rankings;

	/// <summary>
	/// Same rule as the guild war event: strictly between start and decay time, while the reward
	/// is unclaimed.
	/// </summary>
	public bool IsConquestEventActive
	{
		get
		{
			long now = AbstractManagers.GameTime.seconds;
			return _conquestEvent != null && _conquestEvent.startTime < now && _conquestEvent.decayTime > now && !_conquestEvent.claimedReward;
		}
	}

	public override void PreInit()
	{
	}

	public override void Startup()
	{
		// Replies only reach updateData once this manager has started, so the init reply parsed
		// before that is read here.
		if (Managers.Initialization.LastResponse != null)
		{
			updateData(Managers.Initialization.LastResponse);
		}

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// Called by every APIResponse; only the parts the reply carried replace what is held.
	/// </summary>
	public void updateData(APIResponse response)
	{
		if (response.conquestEvent != null || response.conquestZoneData != null)
		{
			if (response.conquestEvent != null)
			{
				_conquestEvent = response.conquestEvent;
			}

			if (response.conquestZoneData != null)
			{
				_zoneData = response.conquestZoneData;
			}

			Messenger.Broadcast("CONQUEST_DATA_UPDATED");
		}

		if (response.conquestRanks != null)
		{
			_rankings = response.conquestRanks;
			Messenger.Broadcast("CONQUEST_RANKINGS_LOADED");
		}
	}
}
