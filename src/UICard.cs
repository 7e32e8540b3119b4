using Tyrant.Data;
using UnityEngine;

/// <summary>
/// Card widget: shows a card's picture, name, attack, health and owned quantity, with a detail
/// view that opens over it.
/// </summary>
[AddComponentMenu("Tyrant/UI/Card")]
public class UICard : MonoBehaviour
{
	public tk2dSprite Picture;
	public tk2dTextMesh NameLabel;
	public tk2dTextMesh AttackLabel;
	public tk2dTextMesh HealthLabel;
	public tk2dTextMesh QuantityLabel;
	public GameObject Detail;

	protected Card _CardData;
	protected int _quantity;
	protected bool _isDetailOpen;

	public int CardID { get; set; }

	/// <summary>
	/// Set by the panel that holds the card, e.g. its slot index.
	/// </summary>
	public int UniqueID { get; set; }

	/// <summary>
	/// Shown by the next LoadCard or Refresh.
	/// </summary>
	public int Quantity
	{
		set { _quantity = value; }
	}

	public bool isDetailOpen
	{
		get { return _isDetailOpen; }
	}

	public void LoadCard(int cardID)
	{
		LoadCard(Managers.Card.GetCardByID(cardID));
	}

	public virtual void LoadCard(Card card)
	{
		_CardData = card;
		CardID = card.ID;
		Refresh(true);
	}

	/// <summary>
	/// Fills the slots in order and hides those left over; cards beyond the slots are not shown.
	/// </summary>
	public static void LoadSlots(UICard[] slots, System.Collections.Generic.List<Card> cards)
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].gameObject.SetActive(i < cards.Count);
			if (i < cards.Count)
			{
				slots[i].LoadCard(cards[i]);
			}
		}
	}

	/// <summary>
	/// Shows the loaded card's values; the picture is swapped only when reloadPicture is set.
	/// Action cards have no health, so their health label is hidden.
	/// </summary>
	public void Refresh(bool reloadPicture)
	{
		NameLabel.text = _CardData.Name;
		AttackLabel.text = _CardData.Attack.ToString();
		HealthLabel.text = _CardData.Health.ToString();
		HealthLabel.gameObject.SetActive(_CardData.UsesHealth);
		// A quantity of 0 means none is owned or the panel does not count copies.
		QuantityLabel.text = "x" + _quantity;
		QuantityLabel.gameObject.SetActive(_quantity > 0);

		if (reloadPicture)
		{
			Managers.Sprite.SwapSprite(Picture, TSprite.Card, _CardData.Picture, _CardData.BundleID);
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ToggleDetail()
	{
		_isDetailOpen = !_isDetailOpen;
		Detail.SetActive(_isDetailOpen);
	}

	public void CloseDetail()
	{
		_isDetailOpen = false;
		Detail.SetActive(false);
	}

	/// <summary>
	/// Sets the alpha of every sprite and label on the card, hidden ones included, e.g. 0.7 to show
	/// it faded.
	/// </summary>
	public void SetFade(float alpha)
	{
		foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>(true))
		{
			Color c = sprite.color;
			c.a = alpha;
			sprite.color = c;
		}

		foreach (tk2dTextMesh label in GetComponentsInChildren<tk2dTextMesh>(true))
		{
			Color c = label.color;
			c.a = alpha;
			label.color = c;
		}
	}

	/// <summary>
	/// Names the card for the tutorial, so a TUTORIAL_HIGHLIGHT_ELEMENT with that id points at it.
	/// </summary>
	public void SetTutorialElement(string id, TPromptOrientation orientation, tk2dBaseSprite.Anchor anchor)
	{
		TutorialElement element = GetComponent<TutorialElement>();
		if (element == null)
		{
			element = gameObject.AddComponent<TutorialElement>();
		}

		element.ElementID = id;
		element.Orientation = orientation;
		element.MessagePosition = anchor;
	}
}
