/*
 * Shows the player's name, arena rating and remaining battle rewards on text meshes and a sliced
 * sprite bar. All of them are redrawn at start and on each player-data or battle-info message, and
 * the bar's width is scaled from its editor width by the share of rewards left.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Arena/Battle Info Panel")]
public class BattleInfoPanel : MonoBehaviour
{
	public tk2dTextMesh PlayerName;
	public tk2dTextMesh ArenaRating;
	public tk2dTextMesh RewardsText;
	public tk2dSlicedSprite RewardsBar;

	/// <summary>
	/// Full bar width, read once in Awake before any Refresh resizes the sprite, so every later
	/// width scales from the original.
	/// </summary>
	protected float _rewardBarWidth;

	public string NoRewardsMessage = "More Gold tomorrow";

	void Awake()
	{
		// The width is set in the sprite's editor
		_rewardBarWidth = RewardsBar.dimensions.x;

		Messenger.AddListener("PLAYER_DATA_UPDATED", Refresh);
		Messenger.AddListener("PLAYER_BATTLE_INFO_UPDATED", Refresh);
	}

	// Use this for initialization
	void Start()
	{
		Refresh();
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("PLAYER_DATA_UPDATED", Refresh);
		Messenger.RemoveListener("PLAYER_BATTLE_INFO_UPDATED", Refresh);
	}

	public void Refresh()
	{
		PlayerName.text = Managers.Player.PlayerName;
		ArenaRating.text = Managers.Player.ArenaRating.ToString();

		// Check to see if the player has any additional battle rewards they can receive
		if (Managers.Player.BattlesRewardsRemaining == 0)
		{
			RewardsText.text = NoRewardsMessage;
			RewardsBar.gameObject.SetActive(false);
		}
		else
		{
			RewardsText.text = string.Format("{0} of {1} battles", Managers.Player.BattlesFought, Managers.Player.BattlesRewarded);
			RewardsBar.gameObject.SetActive(true);

			// Example: 3 of 10 rewards remaining with a 200-wide bar gives a width of 60.
			float w = ((float)Managers.Player.BattlesRewardsRemaining / (float)Managers.Player.BattlesRewarded) * _rewardBarWidth;
			RewardsBar.dimensions = new Vector2(w, RewardsBar.dimensions.y);
		}
	}
}
