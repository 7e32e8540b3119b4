using UnityEngine;

[AddComponentMenu("Tyrant/Arena/Arena Controller")]
public class ArenaController : MonoBehaviour
{
	protected const float MATCHMAKING_REFRESH_INTERVAL = 2.0f;

	public AudioClip ButtonTappedSound;
	public MatchmakingPopup MatchmakingDisplay;
	public PlayerNamePopup SelectPlayerName;

	protected LocalTimer _pollTimer;
	protected bool _matchMakingActive = false;

	void Awake()
	{
		Messenger<StartArenaResponse>.AddListener("ARENA_STARTED", OnArenaStarted);
		Messenger<UpdateArenaResponse>.AddListener("ARENA_UPDATED", OnArenaUpdated);
		Messenger<CancelArenaResponse>.AddListener("ARENA_CANCELED", OnArenaCanceled);
		Messenger.AddListener("PLAYER_DATA_UPDATED", OnPlayerDataRefreshed);

		// Create a timer to be used during matchmaking
		_pollTimer = gameObject.AddComponent<LocalTimer>();
		_pollTimer.Interval = MATCHMAKING_REFRESH_INTERVAL;
		// The timer calls this method by name, so renaming OnPollTimer breaks polling without a
		// compile error.
		_pollTimer.NotifyMethod = "OnPollTimer";
	}

	// Use this for initialization
	void Start()
	{
		// Refresh the arena battle data
		Managers.Combat.GetArenaData();
		
		//make player change name
		if(Managers.Player.NameChanges == 1)
		{
			SelectPlayerName.OpenPopup();
		}
		
		Managers.Tutorial.SendEvent("inCombat", "0");
		Managers.Tutorial.SendEvent("numArenaBattles", Managers.Player.ArenaBattles.ToString());
	}

	/// <summary>
	/// Listeners must be removed here or the static Messenger keeps calling into this destroyed
	/// screen.
	/// </summary>
	void OnDestroy()
	{
		Messenger<StartArenaResponse>.RemoveListener("ARENA_STARTED", OnArenaStarted);
		Messenger<UpdateArenaResponse>.RemoveListener("ARENA_UPDATED", OnArenaUpdated);
		Messenger<CancelArenaResponse>.RemoveListener("ARENA_CANCELED", OnArenaCanceled);
		Messenger.RemoveListener("PLAYER_DATA_UPDATED", OnPlayerDataRefreshed);
	}

	private void OnPlayerDataRefreshed()
	{
		Managers.Tutorial.SendEvent("numArenaBattles", Managers.Player.ArenaBattles.ToString());
	}

	public void BattleTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);

		// Must be set before the request so an update reply arriving later is allowed to restart
		// polling.
		_matchMakingActive = true;
		Managers.Combat.StartArena();
	}

	private void OnArenaStarted(StartArenaResponse response)
	{
		// A failed start is treated like no match yet: polling begins and the popup opens either
		// way.
		if (response.Response.Result && response.MatchmakingData.MatchFound)
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Battle, false, string.Empty);
		}
		else
		{
			_pollTimer.StartTimer();
			MatchmakingDisplay.OpenPopup();
		}
	}

	private void OnArenaUpdated(UpdateArenaResponse response)
	{
		// Navigation to battle happens even if the player has cancelled, as long as the server
		// reports a match.
		if (response.Response.Result && response.MatchmakingData.MatchFound)
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Battle, false, string.Empty);
		}
		else if (_matchMakingActive)
		{
			// Match wasn't found - wait for the timer to poll again
			_pollTimer.StartTimer();
		}
	}

	private void OnArenaCanceled(CancelArenaResponse response)
	{
		// We won't be in matchmaking any more
		_matchMakingActive = false;
		_pollTimer.StopTimer();

		MatchmakingDisplay.ClosePopup();
	}

	private void OnPollTimer()
	{
		// The timer is about to poll - stop the current timer
		_pollTimer.StopTimer();

		// Send the data poll request
		Managers.Combat.UpdateArena();
	}
}
