using System.Collections.Generic;
using UnityEngine;
using Tyrant.Data;

/// <summary>
/// The deck on the home screen: its commander and one slot per card copy. It starts on the
/// player's current deck and keeps its own copy of the deck while it is edited; cards come in
/// from the inventory panel, which asks WillAcceptCard, animates to GetDropTarget and then calls
/// AddCard. The deck is saved by whoever holds the panel (DeckManager.SetDeckCards).
/// </summary>
[AddComponentMenu("Tyrant/Deck Editor/Deck Panel")]
public class DeckPanel : CardPanel
{
	public UICard CommanderCard;

	private ServiceDeckData _deck = new ServiceDeckData();

	public TDeckMode Mode { get; private set; }

	public int DeckID
	{
		get { return _deck.DeckID; }
	}

	public int CommanderID
	{
		get { return _deck.CommanderID; }
	}

	public int DominionID
	{
		get { return _deck.DominionID; }
	}

	public List<ServiceCardData> Cards
	{
		get { return _deck.Cards; }
	}

	/// <summary>
	/// Copies of the cards, commander and dominion left out.
	/// </summary>
	public int CardCount
	{
		get
		{
			int count = 0;
			foreach (ServiceCardData card in _deck.Cards)
			{
				count += card.Quantity;
			}
			return count;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		SetDeck(Managers.Deck.CurrentDeckID);
	}

	/// <summary>
	/// Shows the deck as DeckManager holds it; a deck it does not hold shows empty.
	/// </summary>
	public void SetDeck(int deckID)
	{
		ServiceDeckData deck = Managers.Deck.GetDeckByID(deckID) ?? new ServiceDeckData { DeckID = deckID };
		_deck = new ServiceDeckData
		{
			DeckID = deck.DeckID,
			Name = deck.Name,
			CommanderID = deck.CommanderID,
			DominionID = deck.DominionID,
			Cards = DeckManager.CopyCards(deck.Cards)
		};
		Refresh();
	}

	public void SetMode(TDeckMode mode)
	{
		Mode = mode;
	}

	/// <summary>
	/// Only while editing: a commander or dominion replaces the deck's own, any other card needs a
	/// free slot (MaxCards).
	/// </summary>
	public bool WillAcceptCard(UICard card)
	{
		Card data = Managers.Card.GetCardByID(card.CardID);
		return Mode == TDeckMode.Edit && data != null && (data.IsCommander || data.IsDominion || CardCount < MaxCards);
	}

	public bool AddCard(UICard card)
	{
		if (!WillAcceptCard(card))
		{
			return false;
		}
		DeckManager.AddCard(_deck, card.CardID);
		Refresh();
		return true;
	}

	/// <summary>
	/// The commander's place for a commander, else the slot after the last card.
	/// </summary>
	public Vector3 GetDropTarget(UICard card)
	{
		Card data = Managers.Card.GetCardByID(card.CardID);
		if (data != null && data.IsCommander)
		{
			return CommanderCard.transform.position;
		}
		return _cardSlots[Mathf.Min(CardCount, _cardSlots.Length - 1)].position;
	}

	public override void Refresh()
	{
		LoadCards();
		RefreshCards();
		if (CommanderID > 0)
		{
			CommanderCard.LoadCard(CommanderID);
			CommanderCard.Show();
		}
		else
		{
			CommanderCard.Hide();
		}
	}

	protected override void LoadCards()
	{
		_cardData = Managers.Card.BuildFromCardData(_deck.Cards, false);
		ApplyFilters();
		SortCards();
	}

	// The deck takes no gestures of its own: cards come in by the inventory panel's drag.
	protected override void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
	}

	protected override void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
	}

	protected override void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
	}

	protected override void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
	{
	}
}
