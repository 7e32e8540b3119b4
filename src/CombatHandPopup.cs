using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cards a side holds, shown over the battlefield when it is that side's turn to play one,
/// with the abilities it can pay for. A tap on a shown card plays it (PLAY_COMBAT_CARD with its
/// unique id); a tap on an ability button uses that ability (ACTIVATE_ABILITY with its id).
/// </summary>
[AddComponentMenu("Tyrant/Combat/Hand Popup")]
public class CombatHandPopup : MonoBehaviour
{
	public CombatCard CardTemplate;
	public float CardSpacing = 110f;
	public tk2dButton[] AbilityButtons;
	public tk2dTextMesh[] AbilityLabels;
	public GameObject TimeRemaining;

	private readonly List<CombatCard> _hand = new List<CombatCard>();
	private readonly List<int> _abilities = new List<int>();

	/// <summary>
	/// Whether ShowHand shows the time left to choose (in arena battles).
	/// </summary>
	public bool ShowTimeRemaining { get; set; }

	public bool IsShowingAbilities
	{
		get { return _abilities.Count > 0; }
	}

	private void Awake()
	{
		Messenger<CombatCard>.AddListener("COMBAT_CARD_SELECTED", OnCardSelected);
	}

	private void OnDestroy()
	{
		Messenger<CombatCard>.RemoveListener("COMBAT_CARD_SELECTED", OnCardSelected);
	}

	/// <summary>
	/// The abilities shown are the attacker's of the battle (the player's side), as many as the
	/// battle's attack power pays for and the buttons hold.
	/// </summary>
	public void ShowHand()
	{
		_abilities.Clear();
		ServiceCombatData battle = Managers.Combat.BattleData;
		if (battle != null && battle.attackAbilities != null)
		{
			foreach (int id in battle.attackAbilities)
			{
				ServiceAbilityData ability = Managers.Ability.GetAbility(id);
				if (ability != null && ability.cost <= battle.attackPower && _abilities.Count < AbilityButtons.Length)
				{
					AbilityLabels[_abilities.Count].text = ability.name;
					_abilities.Add(id);
				}
			}
		}
		for (int i = 0; i < AbilityButtons.Length; i++)
		{
			AbilityButtons[i].gameObject.SetActive(i < _abilities.Count);
		}

		TimeRemaining.SetActive(ShowTimeRemaining);
		gameObject.SetActive(true);
	}

	public void HideHand()
	{
		gameObject.SetActive(false);
	}

	public void AddCardToHand(int cardUID, int cardID)
	{
		_hand.Add(CombatCard.Spawn(CardTemplate, transform, cardUID, cardID));
		Arrange();
	}

	public void RemoveCardFromHand(int cardUID)
	{
		CombatCard card = _hand.Find(c => c.UniqueID == cardUID);
		if (card != null)
		{
			_hand.Remove(card);
			Destroy(card.gameObject);
			Arrange();
		}
	}

	public void Ability1Tapped()
	{
		ActivateAbility(0);
	}

	public void Ability2Tapped()
	{
		ActivateAbility(1);
	}

	public void Ability3Tapped()
	{
		ActivateAbility(2);
	}

	private void ActivateAbility(int index)
	{
		if (gameObject.activeInHierarchy && index < _abilities.Count)
		{
			Messenger<int>.Broadcast("ACTIVATE_ABILITY", _abilities[index]);
		}
	}

	private void OnCardSelected(CombatCard card)
	{
		if (gameObject.activeInHierarchy && _hand.Contains(card))
		{
			Messenger<int>.Broadcast("PLAY_COMBAT_CARD", card.UniqueID);
		}
	}

	private void Arrange()
	{
		for (int i = 0; i < _hand.Count; i++)
		{
			_hand[i].transform.localPosition = new Vector3(i * CardSpacing, 0f, 0f);
		}
	}
}
