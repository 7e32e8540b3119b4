/*
 * Drives the deck manager against a Loopback server with canned init and setDeckCards replies. The
 * init reply grants three of card 1, one of card 2 and one commander card 1000, with deck 1
 * holding two of card 1, so one card 1 is left over. Editing the deck to one each of cards 1 and 2
 * frees a second card 1 and uses up card 2 locally, before the server's reply arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Decks and the cards left for them, from the init reply and from deck edits sent to the server.
/// </summary>
public class DeckTests
{
	/// <summary>
	/// Shared by both replies, so the owned counts stay the same across the edit.
	/// </summary>
	const string Owned = "\"user_cards\":{\"1\":{\"num_owned\":3},\"2\":{\"num_owned\":1},\"1000\":{\"num_owned\":1}},";

	[Fact]
	public void EditedDeckIsSentAndTheCardsLeftFollowIt()
	{
		using (Loopback server = new Loopback())
		{
			server.Replies["init"] = Loopback.Reply("init", "\"arena_battle_info\":{},\"client_version\":1," + Owned +
				"\"user_decks\":[{\"deck_id\":1,\"name\":\"Deck\",\"commander_id\":1000,\"dominion_id\":0,\"cards\":{\"1\":\"2\"}}]");
			server.Replies["setDeckCards"] = Loopback.Reply("setDeckCards", Owned +
				"\"user_decks\":[{\"deck_id\":1,\"name\":\"Deck\",\"commander_id\":1000,\"dominion_id\":0,\"cards\":{\"1\":\"1\",\"2\":\"1\"}}]");
			// Stopping the scene's coroutines holds back the automatic start, so initialization
			// runs only when it is started here.
			GameBoot.Boot(server.Url).StopAllCoroutines();
			Managers.Initialization.Startup();
			Assert.True(Engine.RunUntil(() => Managers.Initialization.Status == TManagerStatus.Started, 10f));
			Managers.Deck.Startup();

			Assert.Equal(1, Managers.Deck.CurrentDeckID);
			Assert.Equal(1, Managers.Deck.GetNumInInventory(1));
			// The only copy of card 1000 is the deck's commander, so none is left.
			Assert.Equal(0, Managers.Deck.GetInventoryForCard(1, 1000).Quantity);

			List<ServiceCardData> cards = new List<ServiceCardData> {
				new ServiceCardData { CardID = 1, Quantity = 1 },
				new ServiceCardData { CardID = 2, Quantity = 1 } };
			Managers.Deck.SetDeckCards(1, 1000, 0, cards, true);
			Assert.Equal(2, Managers.Deck.GetNumInInventory(1));
			Assert.Equal(0, Managers.Deck.GetNumInInventory(2));
			Assert.True(Engine.RunUntil(() => server.Received("setDeckCards"), 10f));
			Assert.Equal(2, Managers.Deck.GetDeckByID(1).Cards.Count);
		}
	}
}
