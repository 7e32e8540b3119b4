using UnityEngine;

[AddComponentMenu("Tyrant/Arena/Matchmaking Popup")]
public class MatchmakingPopup : Popup
{
	protected override void Start()
	{
		base.Start();
	}

	public void CancelTapped()
	{
		// Cancel matchmaking so we don't have a matchmaking entry hanging around the backend
		Managers.Combat.CancelArena();
		ClosePopup();
	}
}
