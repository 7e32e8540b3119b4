using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the guild raid state that replies carry: the running raids, the player's standing in them
/// and the raid leaderboard.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Raid Manager")]
public class RaidManager : GameManager
{
	private List<ServiceRaidEventData> _currentRaids;
	private List<ServiceRaidStatusData> _raidStatus;
	private List<ServiceRaidRankInfo> _raidLeaderboard;

	/// <summary>
	/// A raid event runs while the server lists at least one current raid.
	/// </summary>
	public bool IsRaidEventActive
	{
		get { return _currentRaids != null && _currentRaids.Count > 0; }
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
		if (response.currentRaids == null && response.currentRaidStatus == null && response.raidLeaderboard == null)
		{
			return;
		}

		if (response.currentRaids != null)
		{
			_currentRaids = response.currentRaids;
		}

		if (response.currentRaidStatus != null)
		{
			_raidStatus = response.currentRaidStatus;
		}

		if (response.raidLeaderboard != null)
		{
			_raidLeaderboard = response.raidLeaderboard;
		}

		Messenger.Broadcast("RAID_DATA_UPDATED");
	}

	/// <summary>
	/// The reply reaches updateData while it is parsed, so no callback is needed.
	/// </summary>
	public void getRaidInfo()
	{
		StartCoroutine(Service.getRaidInfo(null));
	}
}
