using System;
using System.Collections.Generic;
using UnityEngine;
using DorvaDex;
using Tyrant.Data;

/// <summary>
/// The local player's state as the server last sent it (the user_data block of every reply, the
/// init reply's limits, mission completions and arena battle info), plus the player's own settings,
/// which are kept in PlayerPrefs. Replies are parsed before this manager starts, so everything here
/// works from the moment the component exists.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Player Manager")]
public class PlayerManager : AbstractManager
{
	private ServiceUserData _userData = new ServiceUserData();
	private ServiceArenaBattleInfoData _battleInfo = new ServiceArenaBattleInfoData();
	private Dictionary<int, ServiceMissionCompletionData> _missionCompletions = new Dictionary<int, ServiceMissionCompletionData>();

	private int _maxEnergy;
	private int _maxStamina;
	private int _maxBattleEnergy;
	// Seconds for one point to come back; 0 until a reply tells.
	private int _energyRecharge;
	private int _staminaRecharge;
	private int _battleRecharge;

	public string TutorialFile { get; set; }
	public string MissionFile { get; set; }

	/// <summary>
	/// The mission the player chose to fight, set before navigating to the battle.
	/// </summary>
	public Mission CurrentMission { get; set; }

	#region User data

	public string PlayerName { get { return _userData.Name; } }
	public int Gold { get { return _userData.Gold; } }
	public int WarBonds { get { return _userData.WarBonds; } }
	public int SalvagePoints { get { return _userData.SalvagePoints; } }
	public int MaxSalvage { get { return _userData.MaxSalvage; } }
	public int MaxCards { get { return _userData.MaxCards; } }
	public int NameChanges { get { return _userData.NameChanges; } }
	public int ArenaBattles { get { return _userData.ArenaBattles; } }
	public int ArenaRating { get { return _userData.TrophyRating; } }

	/// <summary>
	/// The energy counted by the server plus the points recharged since, up to the maximum.
	/// </summary>
	public int Energy
	{
		get { return Recharged(_userData.Energy, _maxEnergy, _userData.EnergyUpdateTime, _energyRecharge); }
	}

	public int MaxEnergy { get { return _maxEnergy; } }

	/// <summary>
	/// Seconds until energy is full again (when a notification would fire); 0 when it is full or
	/// the recharge time is unknown.
	/// </summary>
	public int EnergyNotificationTime
	{
		get { return SecondsToFull(_userData.Energy, _maxEnergy, _userData.EnergyUpdateTime, _energyRecharge); }
	}

	public int StaminaNotificationTime
	{
		get { return SecondsToFull(_userData.Stamina, _maxStamina, _userData.StaminaUpdateTime, _staminaRecharge); }
	}

	public void UpdateUserData(ServiceUserData data)
	{
		_userData = data;
		Messenger.Broadcast("PLAYER_DATA_UPDATED");
	}

	public void UpdateMaxEnergy(int value)
	{
		_maxEnergy = value;
		Messenger.Broadcast("PLAYER_DATA_UPDATED");
	}

	public void UpdateMaxStamina(int value)
	{
		_maxStamina = value;
		Messenger.Broadcast("PLAYER_DATA_UPDATED");
	}

	public void UpdateMaxBattleEnergy(int value)
	{
		_maxBattleEnergy = value;
		Messenger.Broadcast("PLAYER_DATA_UPDATED");
	}

	public void UpdateEnergyRecharge(int value)
	{
		_energyRecharge = value;
		Messenger.Broadcast("PLAYER_DATA_UPDATED");
	}

	public void UpdateStaminaRecharge(int value)
	{
		_staminaRecharge = value;
		Messenger.Broadcast("PLAYER_DATA_UPDATED");
	}

	public void UpdateBattleRecharge(int value)
	{
		_battleRecharge = value;
		Messenger.Broadcast("PLAYER_DATA_UPDATED");
	}

	private static int Recharged(int value, int max, long countedAt, int recharge)
	{
		if (recharge <= 0 || value >= max)
		{
			return value;
		}
		long gained = (AbstractManagers.GameTime.seconds - countedAt) / recharge;
		return (int)Math.Min(max, value + gained);
	}

	/// <summary>
	/// E.g. 3 of 10 counted at time 1000 with 60 s per point is full at 1420; at 1300 that is 120.
	/// </summary>
	private static int SecondsToFull(int value, int max, long countedAt, int recharge)
	{
		if (recharge <= 0 || value >= max)
		{
			return 0;
		}
		long full = countedAt + (long)(max - value) * recharge;
		return (int)Math.Max(0, full - AbstractManagers.GameTime.seconds);
	}

	#endregion

	#region Arena battle info

	public int BattlesFought { get { return _battleInfo.BattlesFought; } }
	public int BattlesRewarded { get { return _battleInfo.BattlesRewarded; } }

	/// <summary>
	/// Rewarded battles left today; never below 0 (the server may count more fought than rewarded).
	/// </summary>
	public int BattlesRewardsRemaining { get { return Mathf.Max(0, _battleInfo.BattlesRemaining); } }

	/// <summary>
	/// The init reply brings the arena battle info; the reply to getArenaData carries it too.
	/// </summary>
	public void UpdateArenaBattleInfo(ServiceArenaBattleInfoData info)
	{
		_battleInfo = info;
		Messenger.Broadcast("PLAYER_BATTLE_INFO_UPDATED");
	}

	#endregion

	#region Missions

	/// <summary>
	/// Replies carry only the missions that changed, so each one replaces its own entry.
	/// </summary>
	public void UpdateMissionCompletions(List<ServiceMissionCompletionData> completions)
	{
		foreach (ServiceMissionCompletionData completion in completions)
		{
			_missionCompletions[completion.MissionID] = completion;
		}
	}

	/// <summary>
	/// Null for a mission never played.
	/// </summary>
	public ServiceMissionCompletionData GetMissionCompletion(int missionID)
	{
		ServiceMissionCompletionData completion;
		_missionCompletions.TryGetValue(missionID, out completion);
		return completion;
	}

	/// <summary>
	/// Mission 0 stands for "no mission" (a mission without a prerequisite), which counts as done.
	/// </summary>
	public bool HasCompletedMission(int missionID)
	{
		if (missionID == 0)
		{
			return true;
		}
		ServiceMissionCompletionData completion = GetMissionCompletion(missionID);
		return completion != null && completion.IsCompleted;
	}

	#endregion

	#region Settings

	/// <summary>
	/// Music and sound are on unless the player turned them off.
	/// </summary>
	public bool MusicSetting
	{
		get { return PlayerPrefs.GetInt("music_setting", 1) == 1; }
		set { SaveSetting("music_setting", value ? 1 : 0); }
	}

	public bool SoundSetting
	{
		get { return PlayerPrefs.GetInt("sound_setting", 1) == 1; }
		set { SaveSetting("sound_setting", value ? 1 : 0); }
	}

	/// <summary>
	/// The battle speed multiplier: 1, 2 or 4.
	/// </summary>
	public int CombatSpeedSetting
	{
		get { return PlayerPrefs.GetInt("combat_speed_setting", 1); }
		set { SaveSetting("combat_speed_setting", value); }
	}

	/// <summary>
	/// -1 when the player chose to turn the tutorial off.
	/// </summary>
	public int TutorialSetting
	{
		get { return PlayerPrefs.GetInt("tutorial_setting", 0); }
		set { SaveSetting("tutorial_setting", value); }
	}

	private void SaveSetting(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		Messenger.Broadcast("PLAYER_SETTING_UPDATED");
	}

	#endregion

	#region LifeCycle

	public override void PreInit()
	{
	}

	/// <summary>
	/// Takes what the init reply holds now, and again after each refresh of it.
	/// </summary>
	public override void Startup()
	{
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

		OnInitialDataUpdated();

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

		_status = TManagerStatus.Shutdown;
	}

	private void OnInitialDataUpdated()
	{
		InitResponse response = Managers.Initialization.LastResponse;

		UpdateMaxStamina(response.MaxStamina);
		UpdateMaxBattleEnergy(response.MaxBattleEnergy);
		UpdateMissionCompletions(response.MissionCompletions);
		UpdateArenaBattleInfo(response.ArenaBattleInfo);
	}

	#endregion
}
