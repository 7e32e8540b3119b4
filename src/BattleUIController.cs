using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The battle screen. It has CombatManager start the battle that the previous screen chose, then
/// plays back what the server's replies tell: the battle's cards (card_map, unique id to card id;
/// the player's side has positive ids, the opponent's negative ones), then turn by turn the cards
/// drawn and played, the skills' actions and the statuses, at the player's battle speed. Between
/// turns the player plays a card of the hand or an ability; once the battle has a winner the
/// outcome shows, with the player's gold and the cards won once the results are in.
/// </summary>
[AddComponentMenu("Tyrant/Combat/Battle UI Controller")]
public class BattleUIController : MonoBehaviour
{
	public CombatPlayerPanel PlayerArea;
	public CombatEnemyPanel EnemyArea;
	public CombatFieldPanel FieldPanel;
	public CombatSurrenderPopup SurrenderPopup;
	public GameObject OutcomePanel;
	public tk2dTextMesh OutcomeLabel;
	public tk2dTextMesh GoldLabel;
	public CardRewardPopup RewardPopup;

	/// <summary>
	/// Seconds a play or an action takes at battle speed 1; speed 2 halves it.
	/// </summary>
	public float ActionSeconds = 0.5f;

	private readonly Dictionary<int, int> _cardMap = new Dictionary<int, int>();
	private readonly Dictionary<string, CombatSkill> _skills = new Dictionary<string, CombatSkill>();
	private readonly Dictionary<string, CombatStatusEffect> _statusEffects = new Dictionary<string, CombatStatusEffect>();
	private readonly Queue<ServiceCombatTurnData> _turns = new Queue<ServiceCombatTurnData>();
	private int _lastTurn;
	private bool _isPlaying;

	public CombatArea OpponentArea
	{
		get { return EnemyArea; }
	}

	/// <summary>
	/// True while an action of one of the opponent's cards plays.
	/// </summary>
	public bool IsEnemyTurn { get; private set; }

	public CombatArea GetOwnerArea(int uniqueID)
	{
		return uniqueID < 0 ? (CombatArea)EnemyArea : PlayerArea;
	}

	public CombatCard GetCard(int uniqueID)
	{
		return GetOwnerArea(uniqueID).GetCard(uniqueID);
	}

	private void Awake()
	{
		_skills["attack"] = new CombatSkillAttack(this, "attack");
		_statusEffects["avenge_attack"] = new CombatStatusEffectAvengeAttack(this, "avenge_attack", "avenge");

		Messenger<ServiceCombatData>.AddListener("COMBAT_STARTED", OnCombatStarted);
		Messenger<ServiceCombatData>.AddListener("COMBAT_UPDATED", OnCombatUpdated);
		Messenger<string>.AddListener("COMBAT_ERROR", OnCombatError);
		Messenger<int>.AddListener("PLAY_COMBAT_CARD", OnPlayCard);
		Messenger<int>.AddListener("ACTIVATE_ABILITY", OnActivateAbility);
		Messenger.AddListener("BACK_BUTTON_PRESSED", OnBackButtonPressed);
		Messenger.AddListener("COMBAT_SURRENDER_CONFIRMED", OnSurrenderConfirmed);
	}

	private void Start()
	{
		OutcomePanel.SetActive(false);
		Managers.Tutorial.SendEvent("inCombat", "1");
		Managers.Combat.StartBattle();
	}

	private void OnDestroy()
	{
		Messenger<ServiceCombatData>.RemoveListener("COMBAT_STARTED", OnCombatStarted);
		Messenger<ServiceCombatData>.RemoveListener("COMBAT_UPDATED", OnCombatUpdated);
		Messenger<string>.RemoveListener("COMBAT_ERROR", OnCombatError);
		Messenger<int>.RemoveListener("PLAY_COMBAT_CARD", OnPlayCard);
		Messenger<int>.RemoveListener("ACTIVATE_ABILITY", OnActivateAbility);
		Messenger.RemoveListener("BACK_BUTTON_PRESSED", OnBackButtonPressed);
		Messenger.RemoveListener("COMBAT_SURRENDER_CONFIRMED", OnSurrenderConfirmed);
	}

	private void OnCombatStarted(ServiceCombatData battle)
	{
		_cardMap.Clear();
		foreach (ServiceCombatCardMapData card in battle.CardMap)
		{
			_cardMap[card.CardUID] = card.CardID;
		}
		SetupArea(PlayerArea, Managers.Player.PlayerName, battle.AttackCommanderID, 1);
		SetupArea(EnemyArea, battle.EnemyName, battle.DefendCommanderID, -1);
		_lastTurn = 0;
		OnCombatUpdated(battle);
	}

	/// <summary>
	/// A side's commander is its card of the commander's id, its deck the side's other cards, and
	/// its health that of all its cards together.
	/// </summary>
	private void SetupArea(CombatArea area, string playerName, int commanderID, int side)
	{
		int commanderUID = 0;
		int deckCount = 0;
		int health = 0;
		foreach (KeyValuePair<int, int> card in _cardMap.Where(c => Math.Sign(c.Key) == side))
		{
			health += Managers.Card.GetCardByID(card.Value).Health;
			if (card.Value == commanderID && commanderUID == 0)
			{
				commanderUID = card.Key;
			}
			else
			{
				deckCount++;
			}
		}
		area.Setup(playerName, commanderUID, commanderID, deckCount, health);
	}

	/// <summary>
	/// Each reply repeats the turns already shown; only the later ones are played.
	/// </summary>
	private void OnCombatUpdated(ServiceCombatData battle)
	{
		foreach (ServiceCombatTurnData turn in battle.Turns.OrderBy(t => t.Turn))
		{
			if (turn.Turn > _lastTurn)
			{
				_turns.Enqueue(turn);
				_lastTurn = turn.Turn;
			}
		}
		if (!_isPlaying)
		{
			StartCoroutine(PlayTurns());
		}
	}

	private IEnumerator PlayTurns()
	{
		_isPlaying = true;
		while (_turns.Count > 0)
		{
			ServiceCombatTurnData turn = _turns.Dequeue();
			ApplyStatus(turn.BeginData);
			foreach (ServiceCombatDrawData draw in turn.Draws)
			{
				GetOwnerArea(draw.CardUID).DrawCard(draw.CardUID, _cardMap[draw.CardUID]);
			}
			foreach (ServiceCombatPlayData play in turn.Plays)
			{
				GetOwnerArea(play.CardUID).PlayCard(play.CardUID, _cardMap[play.CardUID]);
				FieldPanel.TrySetEdge(GetCard(play.CardUID));
				ApplyStatus(play.Status);
				yield return new WaitForSeconds(ActionTime);
			}
			foreach (ServiceCombatActionData action in turn.AbilityActions.Concat(turn.Upkeep.Cast<ServiceCombatActionData>()).Concat(turn.Actions))
			{
				DoAction(action);
				yield return new WaitForSeconds(ActionTime);
			}
			ApplyStatus(turn.EndData);
		}
		_isPlaying = false;

		if (Managers.Combat.BattleData.HasOutcome)
		{
			ShowOutcome();
		}
		else
		{
			PlayerArea.DisplayHand();
		}
	}

	private float ActionTime
	{
		get { return ActionSeconds / Mathf.Max(1, Managers.Player.CombatSpeedSetting); }
	}

	/// <summary>
	/// A skill the screen does not know plays without effect.
	/// </summary>
	private void DoAction(ServiceCombatActionData action)
	{
		IsEnemyTurn = action.CardUID < 0;
		FieldPanel.PanTo(GetCard(action.CardUID));
		CombatSkill skill;
		if (!_skills.TryGetValue(action.SkillID, out skill))
		{
			skill = new CombatSkill(this, action.SkillID);
		}
		skill.DoAction(action);
		ApplyStatus(action.Status);
	}

	/// <summary>
	/// A status with a value takes effect on its card; a value of 0 ends it. Statuses without an
	/// effect on the screen are skipped.
	/// </summary>
	private void ApplyStatus(List<ServiceCombatStatusData> statuses)
	{
		foreach (ServiceCombatStatusData status in statuses)
		{
			CombatStatusEffect effect;
			if (!_statusEffects.TryGetValue(status.StatusFlag, out effect))
			{
				continue;
			}
			if (status.StatusValue != 0)
			{
				effect.DoEffect(GetCard(status.CardUID), status.StatusValue);
			}
			else
			{
				effect.StopEffect(GetCard(status.CardUID), status.StatusValue);
			}
		}
	}

	/// <summary>
	/// A battle fought live has its results (the rewards) fetched once it is over; the outcome
	/// shows again when they are in, with the cards won in the reward popup.
	/// </summary>
	private void ShowOutcome()
	{
		PlayerArea.HideHand();
		EnemyArea.HideHand();
		OutcomePanel.SetActive(true);
		OutcomeLabel.text = Managers.Combat.BattleData.IsWinner ? "Victory!" : "Defeat";
		if (Managers.Combat.HasResults)
		{
			GoldLabel.text = Managers.Player.Gold.ToString();
			List<ServiceCardData> cards = Managers.Mission.newCards;
			if (cards != null && cards.Count > 0)
			{
				RewardPopup.OpenPopupWithCards(cards, null);
			}
		}
		else
		{
			GoldLabel.text = string.Empty;
			Managers.Combat.GetBattleResults();
		}
	}

	/// <summary>
	/// A battle the server refused to start shows why, and the outcome's button leads back.
	/// </summary>
	private void OnCombatError(string message)
	{
		OutcomePanel.SetActive(true);
		OutcomeLabel.text = message;
		GoldLabel.text = string.Empty;
	}

	private void OnPlayCard(int cardUID)
	{
		PlayerArea.HideHand();
		Managers.Combat.PlayCard(cardUID);
	}

	private void OnActivateAbility(int abilityID)
	{
		PlayerArea.HideHand();
		Managers.Combat.PlayAbility(abilityID);
	}

	/// <summary>
	/// Back in a battle offers to surrender, until the battle is over.
	/// </summary>
	private void OnBackButtonPressed()
	{
		if (!OutcomePanel.activeSelf)
		{
			SurrenderPopup.OpenPopup();
		}
	}

	private void OnSurrenderConfirmed()
	{
		Managers.Combat.ForfeitBattle();
	}

	/// <summary>
	/// The outcome's button: back to the missions after a mission or campaign battle, to the guild
	/// screen's war after a guild war battle, home after any other.
	/// </summary>
	public void OutcomeTapped()
	{
		TCombatType type = Managers.Combat.CombatType;
		if (type == TCombatType.GuildWar)
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Guild, false, "war");
			return;
		}
		Managers.ScreenMgr.NavigateTo(type == TCombatType.Mission || type == TCombatType.Campaign ? TScreen.Mission : TScreen.Home);
	}
}
