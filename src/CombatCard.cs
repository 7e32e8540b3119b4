using System.Collections;
using Tyrant.Data;
using UnityEngine;

/// <summary>
/// Card on the battlefield. It keeps the health and attack buff that combat changes, starting from
/// the card's own values when loaded.
/// </summary>
[AddComponentMenu("Tyrant/Combat/Combat Card")]
public class CombatCard : UICard
{
	protected int _health;
	protected int _attackBuff;

	/// <summary>
	/// A shown copy of the template under parent, holding the card and its battle id.
	/// </summary>
	public static CombatCard Spawn(CombatCard template, Transform parent, int cardUID, int cardID)
	{
		CombatCard card = Instantiate(template) as CombatCard;
		card.transform.parent = parent;
		card.gameObject.SetActive(true);
		card.LoadCard(cardID);
		card.UniqueID = cardUID;
		return card;
	}

	/// <summary>
	/// A card is active while it is shown and still has health.
	/// </summary>
	public bool IsActive
	{
		get { return gameObject.activeSelf && _health > 0; }
	}

	public override void LoadCard(Card card)
	{
		base.LoadCard(card);
		_health = card.Health;
		_attackBuff = 0;
	}

	/// <summary>
	/// Returns the health left, which is 0 or less once the card is killed.
	/// </summary>
	public int TakeDamage(int amount)
	{
		_health -= amount;
		HealthLabel.text = _health.ToString();
		return _health;
	}

	/// <summary>
	/// Sets the buff on top of the card's own attack, e.g. attack 2 with buff 3 shows 5.
	/// </summary>
	public void BuffSetAttack(int value)
	{
		_attackBuff = value;
		AttackLabel.text = (_CardData.Attack + _attackBuff).ToString();
	}

	/// <summary>
	/// The card's button: a card of the hand shown to the player is played when tapped.
	/// </summary>
	public void OnTapped()
	{
		Messenger<CombatCard>.Broadcast("COMBAT_CARD_SELECTED", this);
	}

	public void DoEffect(CombatEffect effect)
	{
		StartCoroutine(PlayEffect(effect));
	}

	/// <summary>
	/// The effect is the skill effect of that name, placed on the card; unless it loops forever it
	/// is removed after its Duration.
	/// </summary>
	private IEnumerator PlayEffect(CombatEffect effect)
	{
		Transform fx = Managers.Effects.GetInstance(TEffect.Skill, effect.EffectName);
		fx.parent = transform;
		fx.localPosition = Vector3.zero;

		if (effect.LoopForever)
		{
			yield break;
		}

		yield return new WaitForSeconds(effect.Duration);
		Destroy(fx.gameObject);
	}
}
