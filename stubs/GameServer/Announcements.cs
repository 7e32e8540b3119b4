// Stand-in for the game server: the daily bonus (useDailyBonus) and what init announces beside it
// (the bonus day, a gift package, the special events). Not the real server; written from what the
// client sends and reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// What a gift package gives: gold, war bonds, salvage points and a card (0 for none).
	/// </summary>
	public class Gift
	{
		public int Gold;
		public int WarBonds;
		public int SalvagePoints;
		public int CardId;
	}

	public partial class Player
	{
		/// <summary>
		/// The day (days since 1970, UTC) of the last daily bonus claimed, the number of days in a
		/// row claimed up to it, and the time of that claim.
		/// </summary>
		public long BonusDay;
		public int BonusStreak;
		public long BonusTime;

		/// <summary>
		/// Gift packages not yet sent; the next init sends and gives the first.
		/// </summary>
		public List<Gift> Gifts = new List<Gift>();

		/// <summary>
		/// The day of the streak whose bonus is offered (from 1, at most MaxBonusDays): the next
		/// one after a claim yesterday, today's after a claim today, otherwise the first.
		/// </summary>
		public int BonusDayOffered()
		{
			long today = Server.Now / 86400;
			if (BonusDay == today)
			{
				return BonusStreak;
			}
			return BonusDay == today - 1 ? Math.Min(BonusStreak + 1, Server.MaxBonusDays) : 1;
		}

		public void Give(int gold, int warBonds, int salvagePoints, int cardId)
		{
			Gold += gold;
			WarBonds += warBonds;
			SalvagePoints += salvagePoints;
			if (cardId > 0)
			{
				AddCard(cardId);
			}
		}
	}

	public partial class Server
	{
		public const int MaxBonusDays = 5;
		/// <summary>
		/// The card among a daily bonus's rewards.
		/// </summary>
		public const int BonusCard = 3;


		/// <summary>
		/// The pictures of the special events running now, sent as init's event_popups.
		/// </summary>
		public List<string> SpecialEvents { get; } = new List<string>();

		void RegisterAnnouncements()
		{
			_messages["useDailyBonus"] = UseDailyBonus;
		}

		/// <summary>
		/// Adds to init's reply the bonus day and time, the special events, and the player's next
		/// gift package, which is given now.
		/// </summary>
		JsonObject Announce(Player player, JsonObject reply)
		{
			reply["daily_bonus"] = player.BonusDayOffered();
			reply["daily_bonus_time"] = player.BonusTime;
			reply["event_popups"] = new JsonArray(SpecialEvents.Select(p => (JsonNode)new JsonObject { ["picture"] = p }).ToArray());
			if (player.Gifts.Count > 0)
			{
				Gift gift = player.Gifts[0];
				player.Gifts.RemoveAt(0);
				player.Give(gift.Gold, gift.WarBonds, gift.SalvagePoints, gift.CardId);
				reply["gift_package"] = new JsonObject { ["gold"] = gift.Gold, ["wb"] = gift.WarBonds, ["sp"] = gift.SalvagePoints, ["card"] = gift.CardId };
			}
			return reply;
		}

		/// <summary>
		/// useDailyBonus: once a day. The rewards of the day offered grow with it (gold, war bonds,
		/// salvage points, a card); one of them, at random, is given as the bonus.
		/// </summary>
		JsonObject UseDailyBonus(Call call)
		{
			Player player = call.Player;
			long today = Now / 86400;
			if (player.BonusDay == today)
			{
				return Refused("Already claimed today");
			}
			int day = player.BonusDayOffered();
			JsonObject[] rewards =
			{
				new JsonObject { ["money"] = 100 * day },
				new JsonObject { ["tokens"] = 2 * day },
				new JsonObject { ["salvage"] = 25 * day },
				new JsonObject { ["card"] = BonusCard }
			};
			JsonObject bonus = rewards[_random.Next(rewards.Length)];
			player.Give(Value(bonus, "money"), Value(bonus, "tokens"), Value(bonus, "salvage"), Value(bonus, "card"));
			player.BonusDay = today;
			player.BonusStreak = day;
			player.BonusTime = Now;
			return new JsonObject
			{
				["bonus_result"] = new JsonObject { ["bonus"] = bonus.DeepClone(), ["rewards"] = new JsonArray(rewards) },
				["daily_bonus"] = day,
				["daily_bonus_time"] = player.BonusTime,
				["user_cards"] = player.UserCards()
			};
		}

		static int Value(JsonObject reward, string field)
		{
			return reward.ContainsKey(field) ? reward[field].GetValue<int>() : 0;
		}
	}
}
