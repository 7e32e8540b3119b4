// Stand-in for the game server: the achievements (init's and getBattleReports' user_achievements,
// completeAchievement). Not the real server; written from what the client sends and reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// An achievement won by winning missions (type 4): Goal wins, and its reward.
	/// </summary>
	public class Achievement
	{
		public int Id;
		public string Name;
		public string Description;
		public string Icon;
		public int Goal;
		public int Gold;
		public int WarBonds;
	}

	public partial class Player
	{
		/// <summary>
		/// The ids of the achievements whose reward was claimed.
		/// </summary>
		public HashSet<int> ClaimedAchievements = new HashSet<int>();

		/// <summary>
		/// Every mission battle won.
		/// </summary>
		public int MissionWins()
		{
			return Completions.Values.Sum(c => c["number"].GetValue<int>());
		}
	}

	public partial class Server
	{
		public const int MissionType = 4;

		public static readonly Achievement[] AllAchievements =
		{
			new Achievement { Id = 1, Name = "First Victory", Description = "Win a mission.", Icon = "icon_victory.png", Goal = 1, Gold = 100 },
			new Achievement { Id = 2, Name = "Veteran", Description = "Win ten missions.", Icon = "icon_veteran.png", Goal = 10, WarBonds = 10 }
		};

		void RegisterAchievements()
		{
			_messages["completeAchievement"] = CompleteAchievement;
		}

		/// <summary>
		/// Each achievement with the player's progress; status 0 under way, 1 reached and not yet
		/// claimed, 2 claimed.
		/// </summary>
		static JsonArray UserAchievements(Player player)
		{
			int wins = player.MissionWins();
			JsonArray achievements = new JsonArray();
			foreach (Achievement a in AllAchievements)
			{
				achievements.Add(new JsonObject
				{
					["achievement_id"] = a.Id, ["name"] = a.Name, ["description"] = a.Description, ["icon"] = a.Icon,
					["type"] = MissionType, ["progress"] = Math.Min(wins, a.Goal), ["max_progress"] = a.Goal,
					["status"] = player.ClaimedAchievements.Contains(a.Id) ? 2 : wins >= a.Goal ? 1 : 0,
					["reward"] = new JsonObject { ["gold"] = a.Gold, ["wb"] = a.WarBonds }
				});
			}
			return achievements;
		}

		/// <summary>
		/// completeAchievement (achievement_id): a reached achievement gives its reward once.
		/// </summary>
		JsonObject CompleteAchievement(Call call)
		{
			Player player = call.Player;
			Achievement achievement = AllAchievements.FirstOrDefault(a => a.Id == call.IntArg("achievement_id"));
			if (achievement == null || player.ClaimedAchievements.Contains(achievement.Id) || player.MissionWins() < achievement.Goal)
			{
				return Refused("Not completed yet");
			}
			player.ClaimedAchievements.Add(achievement.Id);
			player.Give(achievement.Gold, achievement.WarBonds, 0, 0);
			return new JsonObject { ["user_achievements"] = UserAchievements(player) };
		}
	}
}
