using System.Collections;
using UnityEngine;

/// <summary>
/// Remembers which kind of battle the battle screen is to run, drives arena matchmaking (each
/// arena reply is passed on to the arena screen as a Messenger event), and fights the battle: it
/// starts it, plays cards and abilities, fetches the results or forfeits, and passes each reply's
/// battle data on to the battle screen (COMBAT_STARTED for the first, COMBAT_UPDATED for the rest).
/// </summary>
[AddComponentMenu("Tyrant/Managers/Combat Manager")]
public class CombatManager : GameManager
{
	/// <summary>
	/// Set by the screen that starts a battle, before it navigates to the battle screen.
	/// </summary>
	public TCombatType CombatType { get; set; }

	/// <summary>
	/// The id that goes with CombatType (campaign id, guild quest id, the enemy fortress slot that a
	/// guild war battle attacks).
	/// </summary>
	public int intID { get; set; }

	/// <summary>
	/// The battle as the last reply about it told; null until the first reply of a battle.
	/// </summary>
	public ServiceCombatData BattleData { get; private set; }

	/// <summary>
	/// The host and id of the battle, from the reply that started it; every later call about the
	/// battle names them.
	/// </summary>
	public string HostID { get; private set; }

	public long BattleID { get; private set; }

	/// <summary>
	/// True once the battle's results are in: with the last turns of a battle fought whole on the
	/// server, or with the reply to GetBattleResults or ForfeitBattle.
	/// </summary>
	public bool HasResults { get; private set; }

	/// <summary>
	/// The battle of the arena match found, named by the host and battle id of its matchmaking
	/// info; null until a match is found.
	/// </summary>
	private ServiceCombatData _arenaBattle;

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void GetArenaData()
	{
		StartCoroutine(Service.GetArenaData(OnArenaData));
	}

	/// <summary>
	/// The user data was applied while the reply was parsed; the arena battle counts go to the
	/// player.
	/// </summary>
	private void OnArenaData(GetArenaDataResponse response)
	{
		Managers.Player.UpdateArenaBattleInfo(response.ArenaBattleInfo);
	}

	/// <summary>
	/// A match found at once or later through UpdateArena is an arena battle.
	/// </summary>
	public void StartArena()
	{
		CombatType = TCombatType.Arena;
		StartCoroutine(Service.StartArena(OnArenaStarted));
	}

	public void UpdateArena()
	{
		StartCoroutine(Service.UpdateArena(OnArenaUpdated));
	}

	public void CancelArena()
	{
		StartCoroutine(Service.CancelArena(OnArenaCanceled));
	}

	/// <summary>
	/// Starts the battle of CombatType that the previous screen chose: the player's CurrentMission,
	/// the campaign intID, the guild war battle against the enemy slot intID or the guild quest
	/// intID, whose battles the server fights whole, or the arena match found.
	/// </summary>
	public void StartBattle()
	{
		BattleData = null;
		HasResults = false;
		switch (CombatType)
		{
			case TCombatType.Mission:
				StartCoroutine(Service.StartMission(Managers.Player.CurrentMission.ID, OnBattleStarted));
				break;
			case TCombatType.Campaign:
				StartCoroutine(Service.FightCampaignBattle(intID, OnBattleFought));
				break;
			case TCombatType.Arena:
				StartCoroutine(BeginArenaBattle());
				break;
			case TCombatType.GuildWar:
				StartCoroutine(Service.startWarBattle(intID.ToString(), OnBattleFought));
				break;
			case TCombatType.GuildQuest:
				StartCoroutine(Service.FightGuildQuest(intID, OnBattleFought));
				break;
			default:
				Debug.LogWarning("no battle to start for " + CombatType);
				break;
		}
	}

	public void PlayCard(int cardUID)
	{
		StartCoroutine(Service.PlayCard(HostID, BattleID, cardUID, false, OnCardPlayed));
	}

	public void PlayAbility(int abilityID)
	{
		StartCoroutine(Service.PlayAbility(HostID, BattleID, abilityID, false, OnCardPlayed));
	}

	public void GetBattleResults()
	{
		StartCoroutine(Service.GetBattleResults(HostID, BattleID, OnBattleResults));
	}

	public void ForfeitBattle()
	{
		StartCoroutine(Service.ForfeitBattle(HostID, BattleID, OnBattleForfeited));
	}

	/// <summary>
	/// A start the server refused (e.g. for too little energy) goes to the screen as COMBAT_ERROR
	/// with the server's message.
	/// </summary>
	private void OnBattleStarted(StartBattleResponse response)
	{
		if (!response.Response.Result)
		{
			Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
			return;
		}
		BeginBattle(response.BattleData);
	}

	private void OnBattleFought(GetBattleResultsResponse response)
	{
		if (!response.Response.Result)
		{
			Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
			return;
		}
		HasResults = true;
		BeginBattle(response.BattleData);
	}

	/// <summary>
	/// The match's reply brought the battle: it begins on the next frame, as a reply would, once the
	/// battle screen's panels have started.
	/// </summary>
	private IEnumerator BeginArenaBattle()
	{
		yield return null;
		BeginBattle(_arenaBattle);
	}

	private void BeginBattle(ServiceCombatData battle)
	{
		HostID = battle.HostID;
		BattleID = battle.BattleID;
		BattleData = battle;
		Messenger<ServiceCombatData>.Broadcast("COMBAT_STARTED", battle);
	}

	private void OnCardPlayed(PlayCardResponse response)
	{
		ContinueBattle(response.BattleData);
	}

	private void OnBattleResults(GetBattleResultsResponse response)
	{
		HasResults = true;
		ContinueBattle(response.BattleData);
	}

	private void OnBattleForfeited(ForfeitBattleResponse response)
	{
		HasResults = true;
		ContinueBattle(response.BattleData);
	}

	private void ContinueBattle(ServiceCombatData battle)
	{
		BattleData = battle;
		Messenger<ServiceCombatData>.Broadcast("COMBAT_UPDATED", battle);
	}

	private void OnArenaStarted(StartArenaResponse response)
	{
		KeepMatch(response.MatchmakingData, response.BattleData);
		Messenger<StartArenaResponse>.Broadcast("ARENA_STARTED", response);
	}

	private void OnArenaUpdated(UpdateArenaResponse response)
	{
		KeepMatch(response.MatchmakingData, response.BattleData);
		Messenger<UpdateArenaResponse>.Broadcast("ARENA_UPDATED", response);
	}

	private void KeepMatch(ServiceMatchmakingData match, ServiceCombatData battle)
	{
		if (match.MatchFound)
		{
			battle.HostID = match.HostID.ToString();
			battle.BattleID = match.BattleID;
			_arenaBattle = battle;
		}
	}

	private void OnArenaCanceled(CancelArenaResponse response)
	{
		Messenger<CancelArenaResponse>.Broadcast("ARENA_CANCELED", response);
	}
}
