using UnityEngine;
using System.Collections.Generic;

using DorvaDex.Data;
using Tyrant.Data;

/// <summary>
/// Keeps the player's owned cards and decks as the server last sent them. The inventory counts every
/// owned copy; a deck uses some of those copies, so the inventory "for a deck" is what is left once
/// that deck's cards, commander and dominion are taken out.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Deck Manager")]
public class DeckManager : GameManager
{
	private List<ServiceCardData> _inventory;
	private List<ServiceDeckData> _decks = new List<ServiceDeckData>();

	public int MaxDecks { get; set; }

	/// <summary>
	/// The attack deck; it comes with user_data ("active_deck") and changes when a deck is made
	/// active.
	/// </summary>
	public int CurrentDeckID { get; private set; }

	public List<ServiceCardData> Inventory
	{
		get { return _inventory ?? new List<ServiceCardData>(); }
	}

	public Card CurrentDeckCommander
	{
		get { return Managers.Card.GetCardByID(GetDeckByID(CurrentDeckID).CommanderID); }
	}

	/// <summary>
	/// The inventory arrives with the replies themselves (APIResponse hands user_cards over as it
	/// parses), but decks only reach a started manager, so the decks of the init reply are taken
	/// here.
	/// </summary>
	public override void Startup()
	{
		UpdateDecks(Managers.Initialization.LastResponse.Decks);

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public override void OnAPIResponse(JSONObject json)
	{
		// A reply without user_data or active_deck keeps the current deck.
		CurrentDeckID = json.GetField("user_data").ToJSONInt("active_deck", CurrentDeckID);
	}

	#region Inventory

	public void UpdateInventory(List<ServiceCardData> cards)
	{
		// Each reply carries the whole collection, so it replaces the old one.
		_inventory = cards;

		Messenger.Broadcast("CARD_INVENTORY_UPDATED");
	}

	/// <summary>
	/// Never null: a card that is not owned gives an entry with quantity 0.
	/// </summary>
	public ServiceCardData GetInventoryForCard(int cardID)
	{
		ServiceCardData owned = Inventory.Find(c => c.CardID == cardID);
		return owned ?? new ServiceCardData { CardID = cardID, Quantity = 0 };
	}

	/// <summary>
	/// The copies left for the deck: owned minus those the deck already uses.
	/// </summary>
	public ServiceCardData GetInventoryForCard(int deckID, int cardID)
	{
		return LeftForDeck(GetInventoryForCard(cardID), GetDeckByID(deckID));
	}

	public List<ServiceCardData> GetInventoryForDeck(int deckID)
	{
		ServiceDeckData deck = GetDeckByID(deckID);
		return Inventory.ConvertAll(c => LeftForDeck(c, deck));
	}

	/// <summary>
	/// Copies not in the current deck, i.e. usable without taking them out of it.
	/// </summary>
	public int GetNumInInventory(int cardID)
	{
		return GetInventoryForCard(CurrentDeckID, cardID).Quantity;
	}

	/// <summary>
	/// Cards marked cap_exclude do not count against the card limit and are left out unless asked
	/// for.
	/// </summary>
	public int GetTotalCardsOwned(bool includeCapExcluded = false)
	{
		int total = 0;
		foreach (ServiceCardData data in Inventory)
		{
			Card card = Managers.Card.GetCardByID(data.CardID);
			if (!includeCapExcluded && card != null && card.CapExclude)
				continue;
			total += data.Quantity;
		}
		return total;
	}

	/// <summary>
	/// Copies that salvageL1CommonCards takes: unfused level 1 commons that are neither locked nor
	/// marked no_salvage.
	/// </summary>
	public int GetSalvageCommonsCount()
	{
		int count = 0;
		foreach (ServiceCardData data in Inventory)
		{
			Card card = Managers.Card.GetCardByID(data.CardID);
			if (card != null && card.Rarity == 1 && card.Level == 1 && card.FusionLevel == 0 && !card.NoSalvage && !data.isLocked)
			{
				count += data.Quantity;
			}
		}
		return count;
	}

	public int GetNumDominionCards()
	{
		return Inventory.FindAll(c => c.Quantity > 0 && c.IsDominion).Count;
	}

	/// <summary>
	/// The owned dominion card after cardID in inventory order, wrapping to the first; an unknown
	/// id gives the first one, and with none owned cardID comes back.
	/// </summary>
	public int GetNextDominionCard(int cardID)
	{
		List<ServiceCardData> dominions = Inventory.FindAll(c => c.Quantity > 0 && c.IsDominion);
		if (dominions.Count == 0)
			return cardID;

		int index = dominions.FindIndex(c => c.CardID == cardID);
		return dominions[(index + 1) % dominions.Count].CardID;
	}

	private ServiceCardData LeftForDeck(ServiceCardData owned, ServiceDeckData deck)
	{
		int used = 0;
		if (deck != null)
		{
			foreach (ServiceCardData card in deck.Cards)
			{
				if (card.CardID == owned.CardID) used += card.Quantity;
			}
			if (deck.CommanderID == owned.CardID) used++;
			if (deck.DominionID == owned.CardID) used++;
		}
		return new ServiceCardData { CardID = owned.CardID, Quantity = owned.Quantity - used, isLocked = owned.isLocked };
	}

	#endregion

	#region Decks

	/// <summary>
	/// Decks in the list replace the ones with the same id and new ids are added; decks not in the
	/// list stay, since most replies carry no decks at all (an empty list).
	/// </summary>
	public void UpdateDecks(List<ServiceDeckData> decks)
	{
		foreach (ServiceDeckData deck in decks)
		{
			int index = _decks.FindIndex(d => d.DeckID == deck.DeckID);
			if (index >= 0)
				_decks[index] = deck;
			else
				_decks.Add(deck);
		}
	}

	public ServiceDeckData GetDeckByID(int deckID)
	{
		return _decks.Find(d => d.DeckID == deckID);
	}

	/// <summary>
	/// Local only, while the deck is edited; SetDeckCards saves the deck.
	/// </summary>
	public void AddCardToDeck(int deckID, int cardID)
	{
		AddCard(GetDeckByID(deckID), cardID);
	}

	/// <summary>
	/// Puts the card in the deck: as its commander, as its dominion, or as one more copy.
	/// </summary>
	public static void AddCard(ServiceDeckData deck, int cardID)
	{
		ServiceCardData card = new ServiceCardData { CardID = cardID };

		if (card.IsCommander)
		{
			deck.CommanderID = cardID;
		}
		else if (card.IsDominion)
		{
			deck.DominionID = cardID;
		}
		else
		{
			ServiceCardData inDeck = deck.Cards.Find(c => c.CardID == cardID);
			if (inDeck == null)
				deck.Cards.Add(new ServiceCardData { CardID = cardID, Quantity = 1 });
			else
				inDeck.Quantity++;
		}
	}

	/// <summary>
	/// The deck is changed here at once and then sent; the reply's cards and decks replace the
	/// local ones. With makeActive the deck also becomes the current deck.
	/// </summary>
	public void SetDeckCards(int deckID, int commanderID, int dominionID, List<ServiceCardData> cards, bool makeActive)
	{
		ServiceDeckData deck = GetDeckByID(deckID);
		if (deck == null)
		{
			deck = new ServiceDeckData { DeckID = deckID };
			_decks.Add(deck);
		}
		deck.CommanderID = commanderID;
		deck.DominionID = dominionID;
		deck.Cards = CopyCards(cards);

		// The service takes one id per copy.
		List<int> cardIDs = new List<int>();
		foreach (ServiceCardData card in cards)
		{
			for (int i = 0; i < card.Quantity; i++)
				cardIDs.Add(card.CardID);
		}

		StartCoroutine(Service.SetDeckCards(deckID, commanderID, dominionID, cardIDs, makeActive,
			delegate(SetDeckResponse response) { OnSetDeckCards(response, deckID, makeActive); }));
	}

	public static List<ServiceCardData> CopyCards(List<ServiceCardData> cards)
	{
		return cards.ConvertAll(c => new ServiceCardData { CardID = c.CardID, Quantity = c.Quantity });
	}

	private void OnSetDeckCards(SetDeckResponse response, int deckID, bool makeActive)
	{
		if (response.Response.Result)
		{
			UpdateInventory(response.Cards);
			UpdateDecks(response.Decks);
			if (makeActive)
				CurrentDeckID = deckID;
		}
		else
		{
			Managers.ScreenMgr.Say("Edit Deck", response.Response.ResultMessage);
		}
	}

	public void SetActiveDeck(int deckID)
	{
		StartCoroutine(Service.SetActiveDeck(deckID,
			delegate(SetActiveDeckResponse response) { OnSetActiveDeck(response, deckID); }));
	}

	private void OnSetActiveDeck(SetActiveDeckResponse response, int deckID)
	{
		if (response.Response.Result)
		{
			CurrentDeckID = deckID;
			UpdateDecks(response.Decks);
		}
		else
		{
			Managers.ScreenMgr.Say("Swap Deck", response.Response.ResultMessage);
		}
	}

	#endregion
}
