using System.Collections.Generic;
using UnityEngine;

using DorvaDex.Data;

/// <summary>
/// Keeps the player's rivals, battle reports and brawl standing as replies deliver them, and
/// announces reports that came in while the player was away.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Stats Manager")]
public class StatsManager : GameManager
{
	private List<DataObject> _rivals;
	private List<DataObject> _reports;
	private ServicePvpEventData _activeBrawl;
	private JSONObject _playerBrawl;

	public override void Startup()
	{
		Messenger.AddListener("ANNOUNCEMENT_CHECK", OnAnnouncementCheck);

		// The init reply was parsed before this manager started, so its brawl event is taken here.
		if (Managers.Initialization.LastResponse != null && Managers.Initialization.LastResponse.PvpEvent != null)
		{
			_activeBrawl = Managers.Initialization.LastResponse.PvpEvent;
		}

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("ANNOUNCEMENT_CHECK", OnAnnouncementCheck);
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// Reports that arrived with the init reply (latest_reports) are announced once, on the first
	/// screen that checks for announcements, and then cleared from that reply.
	/// </summary>
	private void OnAnnouncementCheck()
	{
		InitResponse init = Managers.Initialization.LastResponse;
		if (init != null && init.reports != null && init.reports.Count > 0)
		{
			Messenger.Broadcast("NEW_REPORTS_AVAILABLE");
			Managers.Initialization.clearLatestReports();
		}
	}

	public void UpdateRivals(List<DataObject> rivals)
	{
		_rivals = rivals;
		Messenger<List<DataObject>>.Broadcast("HUNTING_RIVALS_UPDATED", _rivals);
	}

	/// <summary>
	/// The achievements in the same reply reach the achievement list while it is parsed.
	/// </summary>
	public void GetReportsData()
	{
		StartCoroutine(Service.GetBattleReports(OnReportsData));
	}

	private void OnReportsData(GetReportsResponse response)
	{
		_reports = response.reports;
		Messenger<List<DataObject>>.Broadcast("BATTLE_REPORTS_UPDATED", _reports);
	}

	public void SetActiveBrawlData(ServicePvpEventData data)
	{
		_activeBrawl = data;
		Messenger.Broadcast("PVP_BRAWL_UPDATED");
	}

	/// <summary>
	/// The player's own brawl standing (player_brawl_data), kept as the server sent it.
	/// </summary>
	public void SetPlayerBrawlData(JSONObject json)
	{
		_playerBrawl = json;
		Messenger.Broadcast("PVP_BRAWL_UPDATED");
	}
}
