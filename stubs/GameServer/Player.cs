// Stand-in for the game server: a player's state, kept in memory, and its JSON for the replies.
// Not the real server; written from what the client sends and reads.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Deck
	{
		public int DeckId;
		public string Name;
		public int CommanderId;
		public int DominionId;
		/// <summary>
		/// Card id to number of copies (commander and dominion not included).
		/// </summary>
		public Dictionary<int, int> Cards = new Dictionary<int, int>();
	}

	public partial class Player
	{
		/// <summary>
		/// What a new player owns (ids of data/cards.xml): the commander 1000, the dominion 50001
		/// and some ordinary cards.
		/// </summary>
		public static readonly Dictionary<int, int> StarterCards = new Dictionary<int, int>
		{
			{ 1000, 1 }, { 50001, 1 }, { 1, 3 }, { 3, 2 }, { 4, 1 }, { 5, 1 }
		};

		public string UserId;
		public string Password;
		public string Name;
		public int Rating;
		public int Stars;
		public int Gold = 1000;
		public int WarBonds = 50;
		public int SalvagePoints;
		public int MaxSalvage = 500;
		public int MaxCards = 100;
		public int Energy = 10;
		public int MaxEnergy = 10;
		public long EnergyUpdateTime;
		public int Stamina = 10;
		public int MaxStamina = 10;
		public long StaminaUpdateTime;
		public int MaxBattleEnergy = 5;
		public int NameChanges;
		public int ArenaBattles;
		public int BattlesFought;
		public int BattlesRewarded;
		public int ActiveDeck = 1;
		/// <summary>
		/// Card id to number owned.
		/// </summary>
		public Dictionary<int, int> Cards = new Dictionary<int, int>(StarterCards);
		public HashSet<int> LockedCards = new HashSet<int>();
		public List<Deck> Decks = new List<Deck>
		{
			new Deck
			{
				DeckId = 1, Name = "Deck 1", CommanderId = 1000, DominionId = 50001,
				Cards = new Dictionary<int, int> { { 1, 2 }, { 3, 1 }, { 4, 1 }, { 5, 1 } }
			},
			new Deck { DeckId = 2, Name = "Deck 2" },
			new Deck { DeckId = 3, Name = "Deck 3" }
		};
		/// <summary>
		/// Item id to number owned.
		/// </summary>
		public Dictionary<int, int> Items = new Dictionary<int, int>();
		/// <summary>
		/// The values of setUserFlag (e.g. a finished tutorial's name).
		/// </summary>
		public Dictionary<string, string> Flags = new Dictionary<string, string>();

		public Player(string userId, string password)
		{
			UserId = userId;
			Password = password;
			Name = "Player " + userId;
			EnergyUpdateTime = StaminaUpdateTime = Server.Now;
		}

		/// <summary>
		/// The active deck.
		/// </summary>
		public Deck CurrentDeck
		{
			get { return Decks.First(d => d.DeckId == ActiveDeck); }
		}

		/// <summary>
		/// One more copy of the card.
		/// </summary>
		public void AddCard(int cardId)
		{
			Cards[cardId] = Cards.TryGetValue(cardId, out int owned) ? owned + 1 : 1;
		}

		public void AddCards(IEnumerable<int> cards)
		{
			foreach (int card in cards)
			{
				AddCard(card);
			}
		}

		public JsonObject UserData()
		{
			return new JsonObject
			{
				["name"] = Name,
				["rating"] = Rating,
				["stars_earned"] = Stars,
				["gold"] = Gold,
				["war_bonds"] = WarBonds,
				["salvage_points"] = SalvagePoints,
				["max_salvage"] = MaxSalvage,
				["max_cards"] = MaxCards,
				["energy"] = Energy,
				["energy_update_time"] = EnergyUpdateTime,
				["stamina"] = Stamina,
				["stamina_update_time"] = StaminaUpdateTime,
				["name_changes"] = NameChanges,
				["arena_battles"] = ArenaBattles,
				["active_deck"] = ActiveDeck
			};
		}

		/// <summary>
		/// {"&lt;cardId&gt;":{"num_owned":n,"is_locked":0}} for each card owned.
		/// </summary>
		public JsonObject UserCards()
		{
			JsonObject cards = new JsonObject();
			foreach (KeyValuePair<int, int> card in Cards.Where(c => c.Value > 0).OrderBy(c => c.Key))
			{
				cards[card.Key.ToString()] = new JsonObject
				{
					["num_owned"] = card.Value,
					["is_locked"] = LockedCards.Contains(card.Key) ? 1 : 0
				};
			}
			return cards;
		}

		/// <summary>
		/// The decks, each card's number of copies as a string (the client reads it so).
		/// </summary>
		public JsonArray UserDecks()
		{
			JsonArray decks = new JsonArray();
			foreach (Deck deck in Decks.OrderBy(d => d.DeckId))
			{
				JsonObject cards = new JsonObject();
				foreach (KeyValuePair<int, int> card in deck.Cards.OrderBy(c => c.Key))
				{
					cards[card.Key.ToString()] = card.Value.ToString();
				}
				decks.Add(new JsonObject
				{
					["deck_id"] = deck.DeckId,
					["name"] = deck.Name,
					["commander_id"] = deck.CommanderId,
					["dominion_id"] = deck.DominionId,
					["cards"] = cards
				});
			}
			return decks;
		}

		/// <summary>
		/// {"&lt;itemId&gt;":{"amount":n}} for each item owned.
		/// </summary>
		public JsonObject UserItems()
		{
			JsonObject items = new JsonObject();
			foreach (KeyValuePair<int, int> item in Items.Where(i => i.Value > 0).OrderBy(i => i.Key))
			{
				items[item.Key.ToString()] = new JsonObject { ["amount"] = item.Value };
			}
			return items;
		}
	}
}
