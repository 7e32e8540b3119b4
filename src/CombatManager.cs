using UnityEngine;

/// <summary>
/// Remembers which kind of battle the battle screen is to run, and drives arena matchmaking: each
/// arena reply is passed on to the arena screen as a Messenger event.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Combat Manager")]
public class CombatManager : GameManager
{
	/// <summary>
	/// Set by the screen that starts a battle, before it navigates to the battle screen.
	/// </summary>
	public TCombatType CombatType { get; set; }

	/// <summary>
	/// The id that goes with CombatType (campaign id, guild quest id).
	/// </summary>
	public int intID { get; set; }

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

	private void OnArenaStarted(StartArenaResponse response)
	{
		Messenger<StartArenaResponse>.Broadcast("ARENA_STARTED", response);
	}

	private void OnArenaUpdated(UpdateArenaResponse response)
	{
		Messenger<UpdateArenaResponse>.Broadcast("ARENA_UPDATED", response);
	}

	private void OnArenaCanceled(CancelArenaResponse response)
	{
		Messenger<CancelArenaResponse>.Broadcast("ARENA_CANCELED", response);
	}
}
