// Stand-in for the game server: the home screen's messages (decks, items) and the news that init
// sends. Not the real server; written from what the client sends and reads.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>
		/// The titles of the news items that init sends, with ids 1, 2, ... in this order.
		/// </summary>
		public List<string> News { get; } = new List<string> { "Welcome, Commander" };

		void RegisterHome()
		{
			_messages["setDeckCards"] = SetDeckCards;
			_messages["setActiveDeck"] = SetActiveDeck;
			_messages["consumeItem"] = ConsumeItem;
			_messages["getUserItems"] = GetUserItems;
		}

		JsonArray NewsJson()
		{
			JsonArray news = new JsonArray();
			for (int i = 0; i < News.Count; i++)
			{
				news.Add(new JsonObject { ["id"] = i + 1, ["date"] = "2026-01-01", ["title"] = News[i], ["text"] = News[i] });
			}
			return news;
		}

		/// <summary>
		/// setDeckCards (deck_id, commander_id, dominion_id, cards as {"id":"copies"}, activeYN):
		/// the deck takes them; with activeYN 1 it becomes the active deck.
		/// </summary>
		JsonObject SetDeckCards(Call call)
		{
			Player player = call.Player;
			Deck deck = player.Decks.FirstOrDefault(d => d.DeckId == call.IntArg("deck_id"));
			if (deck == null)
			{
				deck = new Deck { DeckId = call.IntArg("deck_id"), Name = "Deck " + call.IntArg("deck_id") };
				player.Decks.Add(deck);
			}
			deck.CommanderId = call.IntArg("commander_id");
			deck.DominionId = call.IntArg("dominion_id");
			deck.Cards = DeckCards(call.Arg("cards"));
			if (call.IntArg("activeYN") == 1)
			{
				player.ActiveDeck = deck.DeckId;
			}
			return new JsonObject { ["user_cards"] = player.UserCards(), ["user_decks"] = player.UserDecks() };
		}

		/// <summary>
		/// setActiveDeck (deck_id): refused for a deck without a commander.
		/// </summary>
		JsonObject SetActiveDeck(Call call)
		{
			Deck deck = call.Player.Decks.FirstOrDefault(d => d.DeckId == call.IntArg("deck_id"));
			if (deck == null || deck.CommanderId == 0)
			{
				return Refused("This deck has no commander");
			}
			call.Player.ActiveDeck = deck.DeckId;
			return new JsonObject { ["user_decks"] = call.Player.UserDecks() };
		}

		/// <summary>
		/// consumeItem (item_id): a usable item the player owns is used up (consume_amount of
		/// data/items.xml, at least one) and gives its give_card.
		/// </summary>
		JsonObject ConsumeItem(Call call)
		{
			Player player = call.Player;
			int itemId = call.IntArg("item_id");
			XmlElement item = Element("items.xml", "item", itemId);
			int owned;
			player.Items.TryGetValue(itemId, out owned);
			int amount = item == null ? 1 : System.Math.Max(1, Int(item, "consume_amount"));
			if (item == null || Int(item, "usable") != 1 || owned < amount)
			{
				return Refused("This item cannot be opened");
			}
			player.Items[itemId] = owned - amount;
			JsonArray newCards = new JsonArray();
			int card = Int(item, "give_card");
			if (card > 0)
			{
				player.AddCard(card);
				newCards.Add(card);
			}
			return new JsonObject
			{
				["user_cards"] = player.UserCards(),
				["user_items"] = player.UserItems(),
				["new_cards"] = newCards
			};
		}

		JsonObject GetUserItems(Call call)
		{
			return new JsonObject { ["user_items"] = call.Player.UserItems() };
		}
	}
}
