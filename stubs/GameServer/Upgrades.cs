// Stand-in for the game server: the dominion card's upgrade and reset (upgradeDominionCard,
// respecDominionCard) with the dominion levels (dominion_level_data), and the buyback of salvaged
// cards (buybackCard, buyback_data). Not the real server; written from what the client sends and
// reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
	/// <summary>
	/// Copies of a salvaged card that the player may buy back; while the discount runs (until
	/// DiscountEndTime, server seconds) they cost what their salvage gave.
	/// </summary>
	public class Buyback
	{
		public int CardId;
		public int Number;
		public long DiscountEndTime;
	}

	public partial class Player
	{
		/// <summary>
		/// What a salvage left to buy back, one entry a card.
		/// </summary>
		public List<Buyback> Buybacks = new List<Buyback>();

		public JsonArray BuybackData()
		{
			return new JsonArray(Buybacks.Select(b => (JsonNode)new JsonObject
			{
				["card_id"] = b.CardId,
				["number"] = b.Number,
				["discount_endtime"] = b.DiscountEndTime
			}).ToArray());
		}

		/// <summary>
		/// One copy of the card becomes the other one, in the decks too.
		/// </summary>
		public void Replace(int cardId, int newCardId)
		{
			Cards[cardId]--;
			AddCard(newCardId);
			Decks.Where(d => d.DominionId == cardId).ToList().ForEach(d => d.DominionId = newCardId);
		}
	}

	public partial class Server
	{
		public const int DominionShard = 60001;

		/// <summary>
		/// The dominion levels ("fusion level.level"): the Dominion Shards that an upgrade from the
		/// level costs, and those that a reset from it gives back.
		/// </summary>
		public static readonly Dictionary<string, int[]> DominionLevels = new Dictionary<string, int[]>
		{
			{ "0.1", new[] { 3, 0 } },
			{ "0.2", new[] { 0, 3 } }
		};

		void RegisterUpgrades()
		{
			_messages["upgradeDominionCard"] = UpgradeDominionCard;
			_messages["respecDominionCard"] = RespecDominionCard;
			_messages["buybackCard"] = BuybackCard;
		}

		static JsonObject DominionLevelData()
		{
			JsonObject levels = new JsonObject();
			foreach (KeyValuePair<string, int[]> level in DominionLevels)
			{
				levels[level.Key] = new JsonObject { ["card_cost"] = Shards(level.Value[0]), ["card_refund"] = Shards(level.Value[1]) };
			}
			return levels;
		}

		static JsonArray Shards(int number)
		{
			return number > 0 ? new JsonArray(new JsonObject { ["card_id"] = DominionShard, ["number"] = number }) : new JsonArray();
		}

		/// <summary>
		/// A dominion card the player owns, with its level's shards (upgrade cost, reset refund);
		/// null when it is none.
		/// </summary>
		XmlElement OwnedDominion(Call call, out int[] shards)
		{
			XmlElement card = Element("cards.xml", "card", call.IntArg("card_id"));
			shards = null;
			if (card == null || Int(card, "card_type") != 2 || !call.Player.Cards.TryGetValue(Int(card, "id"), out int owned) || owned <= 0)
			{
				return null;
			}
			DominionLevels.TryGetValue(Int(card, "fusion_level") + "." + Int(card, "level"), out shards);
			return shards == null ? null : card;
		}

		/// <summary>
		/// The reply of a dominion card's upgrade or reset: the card it became, the cards (the
		/// client reads user_cards even from a refusal), the decks and the levels.
		/// </summary>
		static JsonObject DominionReply(JsonObject reply, Player player, int newCardId)
		{
			reply["new_card_id"] = newCardId;
			reply["user_cards"] = player.UserCards();
			reply["user_decks"] = player.UserDecks();
			reply["dominion_level_data"] = DominionLevelData();
			return reply;
		}

		/// <summary>
		/// upgradeDominionCard (card_id): the level's shards are taken and the card becomes its next
		/// level (next_card).
		/// </summary>
		JsonObject UpgradeDominionCard(Call call)
		{
			Player player = call.Player;
			XmlElement card = OwnedDominion(call, out int[] shards);
			int next = card == null ? 0 : Int(card, "next_card");
			if (next == 0 || shards[0] == 0)
			{
				return DominionReply(Refused("This Dominion card cannot be upgraded"), player, 0);
			}
			if (!player.Cards.TryGetValue(DominionShard, out int owned) || owned < shards[0])
			{
				return DominionReply(Refused("Not enough Dominion Shards"), player, 0);
			}
			player.Cards[DominionShard] -= shards[0];
			player.Replace(Int(card, "id"), next);
			return DominionReply(new JsonObject(), player, next);
		}

		/// <summary>
		/// respecDominionCard (card_id): the card becomes its first level (base_card) and the level's
		/// shards are given back; a no_salvage card, or a level that gives nothing back, is refused.
		/// </summary>
		JsonObject RespecDominionCard(Call call)
		{
			Player player = call.Player;
			XmlElement card = OwnedDominion(call, out int[] shards);
			if (card == null || Int(card, "no_salvage") == 1 || shards[1] == 0)
			{
				return DominionReply(Refused("This Dominion card cannot be reset"), player, 0);
			}
			int baseCard = Int(card, "base_card");
			player.AddCards(Enumerable.Repeat(DominionShard, shards[1]));
			player.Replace(Int(card, "id"), baseCard);
			return DominionReply(new JsonObject(), player, baseCard);
		}

		/// <summary>
		/// buybackCard (card_id, number): copies left by a salvage come back for salvage points, the
		/// buyback_cost of the card's level (data/levels.xml) for its fusion level, or while the
		/// discount runs what the salvage gave (salvage, or fusion_salvage for a fused card).
		/// </summary>
		JsonObject BuybackCard(Call call)
		{
			Player player = call.Player;
			int number = call.IntArg("number");
			Buyback buyback = player.Buybacks.FirstOrDefault(b => b.CardId == call.IntArg("card_id"));
			if (buyback == null || number <= 0 || buyback.Number < number)
			{
				return Refused("This card cannot be bought back");
			}
			XmlElement card = Element("cards.xml", "card", buyback.CardId);
			int fusion = Int(card, "fusion_level");
			XmlNode level = LoadData("levels.xml").DocumentElement.SelectSingleNode(
				"card_level[level=" + Int(card, "level") + " and rarity=" + Int(card, "rarity") + "]");
			string price = buyback.DiscountEndTime > Now
				? (fusion == 0 ? "salvage" : "fusion_salvage[@fusion_level=" + fusion + "]")
				: "buyback_cost[@fusion_level=" + fusion + "]";
			int cost = (level == null ? 0 : Int(level, price)) * number;
			if (player.SalvagePoints < cost)
			{
				return Refused("Not enough salvage points");
			}
			player.SalvagePoints -= cost;
			player.AddCards(Enumerable.Repeat(buyback.CardId, number));
			buyback.Number -= number;
			player.Buybacks.RemoveAll(b => b.Number == 0);
			return new JsonObject { ["user_cards"] = player.UserCards(), ["buyback_data"] = player.BuybackData() };
		}
	}
}
