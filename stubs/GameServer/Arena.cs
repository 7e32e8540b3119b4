// Stand-in for the game server: the arena (getArenaData, startArena, updateArena, cancelArena), the
// player's name (setUserName) and battle reports (getBattleReports, init's latest_reports). Not the
// real server; written from what the client sends and reads.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		/// <summary>
		/// The updateArena polls that the player's search for a match has had; -1 when not searching.
		/// </summary>
		public int ArenaPolls = -1;

		/// <summary>
		/// The player's battle reports, oldest first, each {"data":{"enemy_name":..., "winner":0|1}}.
		/// </summary>
		public List<JsonObject> Reports = new List<JsonObject>();

		/// <summary>
		/// How many of Reports the player has fetched; the others go in init's latest_reports.
		/// </summary>
		public int ReportsRead;

		public JsonObject ArenaBattleInfo()
		{
			return new JsonObject { ["battles_fought"] = BattlesFought, ["battles_rewarded"] = BattlesRewarded };
		}

		public JsonArray LatestReports()
		{
			return new JsonArray(Reports.Skip(ReportsRead).Select(r => (JsonNode)r.DeepClone()).ToArray());
		}
	}

	public partial class Server
	{
		/// <summary>
		/// The cards of the arena's rival, who leads the commander 1001.
		/// </summary>
		static readonly int[] ArenaRivalDeck = { 3, 4, 3 };

		/// <summary>
		/// The updateArena polls a search waits for its match; at 0 startArena finds it at once.
		/// </summary>
		public int ArenaPollsToMatch { get; set; }

		void RegisterArena()
		{
			_messages["getArenaData"] = GetArenaData;
			_messages["startArena"] = StartArena;
			_messages["updateArena"] = UpdateArena;
			_messages["cancelArena"] = CancelArena;
			_messages["setUserName"] = SetUserName;
			_messages["getBattleReports"] = GetBattleReports;
		}

		JsonObject GetArenaData(Call call)
		{
			return new JsonObject { ["arena_battle_info"] = call.Player.ArenaBattleInfo() };
		}

		JsonObject StartArena(Call call)
		{
			call.Player.ArenaPolls = 0;
			return Matchmaking(call);
		}

		JsonObject UpdateArena(Call call)
		{
			if (call.Player.ArenaPolls >= 0)
			{
				call.Player.ArenaPolls++;
			}
			return Matchmaking(call);
		}

		/// <summary>
		/// cancelArena: the search is dropped.
		/// </summary>
		JsonObject CancelArena(Call call)
		{
			call.Player.ArenaPolls = -1;
			return new JsonObject();
		}

		/// <summary>
		/// The search's matchmaking_info; once it has waited its polls, the match: a battle of the
		/// player's active deck against the rival, named by host_id and battle_id, whose
		/// battle_data goes with it.
		/// </summary>
		JsonObject Matchmaking(Call call)
		{
			Player player = call.Player;
			JsonObject info = new JsonObject { ["user_id"] = player.UserId, ["user_rating"] = player.Rating, ["time"] = Now };
			JsonObject reply = new JsonObject { ["matchmaking_info"] = info };
			if (player.ArenaPolls < 0 || player.ArenaPolls < ArenaPollsToMatch)
			{
				return reply;
			}
			player.ArenaPolls = -1;
			NewBattle(call, 1001, ArenaRivalDeck);
			info["host_id"] = player.UserId;
			info["battle_id"] = player.Battle.Id;
			reply["battle_data"] = BattleData(call, player.Battle);
			return reply;
		}

		/// <summary>
		/// setUserName (name): the player takes the name, and uses up a name change.
		/// </summary>
		JsonObject SetUserName(Call call)
		{
			string name = call.Arg("name").Trim();
			if (name.Length == 0)
			{
				return Refused("Please enter a name");
			}
			call.Player.Name = name;
			call.Player.NameChanges = System.Math.Max(0, call.Player.NameChanges - 1);
			return new JsonObject();
		}

		/// <summary>
		/// getBattleReports: all the player's reports, which are then no longer latest, and the
		/// player's achievements.
		/// </summary>
		JsonObject GetBattleReports(Call call)
		{
			Player player = call.Player;
			player.ReportsRead = player.Reports.Count;
			return new JsonObject
			{
				["battle_reports"] = new JsonArray(player.Reports.Select(r => (JsonNode)r.DeepClone()).ToArray()),
				["user_achievements"] = UserAchievements(player)
			};
		}
	}
}
