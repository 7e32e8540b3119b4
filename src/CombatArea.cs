using UnityEngine;

/// <summary>
/// One side of a battle: its name, its commander card, the cards it has played in a row on the
/// field, its hand, the count of cards left in its deck and its health, which is the health of all
/// its cards together.
/// </summary>
[AddComponentMenu("Tyrant/Combat/Combat Area")]
public class CombatArea : MonoBehaviour
{
	public CombatHandPopup HandPopup;
	public tk2dTextMesh PlayerNameLabel;
	public CombatCard Commander;
	public CombatCard CardTemplate;
	public Transform Field;
	public float CardSpacing = 100f;
	public CombatDeckPanel DeckPanel;
	public CombatHealthBar HealthBar;
	public CombatFloatText FloatTextTemplate;

	public bool IsArena
	{
		get { return Managers.Combat.CombatType == TCombatType.Arena; }
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// Shows the side as a battle begins: full health and a full deck.
	/// </summary>
	public void Setup(string playerName, int commanderUID, int commanderID, int deckCount, int health)
	{
		PlayerNameLabel.text = playerName;
		Commander.LoadCard(commanderID);
		Commander.UniqueID = commanderUID;
		Commander.Show();
		DeckPanel.DeckCount = deckCount;
		HealthBar.Capacity = health;
		HealthBar.SetHealth(health);
	}

	public virtual void DrawCard(int cardUID, int cardID)
	{
		DeckPanel.RemoveCard();
	}

	/// <summary>
	/// The played card takes the end of the row.
	/// </summary>
	public virtual void PlayCard(int cardUID, int cardID)
	{
		CombatCard.Spawn(CardTemplate, Field, cardUID, cardID);
		Arrange();
	}

	public virtual void DisplayHand()
	{
		HandPopup.ShowHand();
	}

	public virtual void HideHand()
	{
		HandPopup.HideHand();
	}

	/// <summary>
	/// Shows the change over the health bar as floating text, e.g. "-3".
	/// </summary>
	public void AdjustHealth(int delta)
	{
		HealthBar.AdjustHealth(delta);
		CombatFloatText text = Instantiate(FloatTextTemplate) as CombatFloatText;
		text.transform.parent = HealthBar.transform;
		text.transform.localPosition = Vector3.zero;
		text.gameObject.SetActive(true);
		text.DoFloat(delta.ToString(), delta < 0 ? Color.red : Color.green, Color.black);
	}

	/// <summary>
	/// The killed card leaves the field, and the cards after it close up the row.
	/// </summary>
	public void KillCard(int uniqueID)
	{
		CombatCard card = GetCard(uniqueID);
		if (card != null)
		{
			card.Hide();
			Arrange();
		}
	}

	/// <summary>
	/// The commander or a card on the field, killed ones included; null for any other id.
	/// </summary>
	public CombatCard GetCard(int uniqueID)
	{
		if (Commander.UniqueID == uniqueID)
		{
			return Commander;
		}
		foreach (CombatCard card in Field.GetComponentsInChildren<CombatCard>(true))
		{
			if (card.UniqueID == uniqueID)
			{
				return card;
			}
		}
		return null;
	}

	private void Arrange()
	{
		int slot = 0;
		foreach (CombatCard card in Field.GetComponentsInChildren<CombatCard>())
		{
			card.transform.localPosition = new Vector3(slot++ * CardSpacing, 0f, 0f);
		}
	}
}
