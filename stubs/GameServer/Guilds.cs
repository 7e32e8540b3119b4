// Stand-in for the game server: guilds (factions), their members and ranks, invites, chat and news,
// the guild rankings, and the players of the server's own who lead and fill the guilds. Not the real
// server; written from what the client sends and reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class GuildMember
	{
		public Player Player;
		/// <summary>
		/// 1 member, 21 officer, 31 leader.
		/// </summary>
		public int Rank = 1;
		/// <summary>
		/// The guild points that the member's donations earned.
		/// </summary>
		public int PointsEarned;
	}

	/// <summary>
	/// A guild: its settings, its members in the order they joined, the players it invited and its
	/// news (chat and events), and its results in the last war, raid and conquest.
	/// </summary>
	public partial class Guild
	{
		public const int Member = 1;
		public const int Officer = 21;
		public const int Leader = 31;

		public string Id;
		public string Name;
		public string Message = string.Empty;
		/// <summary>
		/// 0 open, 1 invite-only, 2 closed.
		/// </summary>
		public int RecruitmentStatus;
		public int MinLevel;
		public int MaxMembers = 50;
		public int Points;
		/// <summary>
		/// The item that the guild's supplies are counted in, and the guild's items by id.
		/// </summary>
		public int SupplyItem = 1;
		public Dictionary<int, int> Items = new Dictionary<int, int>();
		public int LastWarPoints;
		public int LastRaidLevel;
		public int LastConquestPoints;
		public List<GuildMember> Members = new List<GuildMember>();
		public HashSet<string> Invites = new HashSet<string>();
		/// <summary>
		/// Each {"activity_id", "type", "time", "data"}, data being the event's fields as JSON text.
		/// </summary>
		public List<JsonObject> News = new List<JsonObject>();

		/// <summary>
		/// News ids count up across all guilds, as the client keeps the ids it has seen when it
		/// changes guilds.
		/// </summary>
		static long _lastActivityId;

		public GuildMember Find(Player player)
		{
			return Members.FirstOrDefault(m => m.Player == player);
		}

		public int Rating
		{
			get { return Members.Sum(m => m.Player.Rating); }
		}

		public Player LeaderPlayer
		{
			get { return Members.First(m => m.Rank == Leader).Player; }
		}

		/// <summary>
		/// News of a type (1 joined, 2 kicked, 3 left, 4 new leader, 5 chat, 41 gold donated).
		/// </summary>
		public void Tell(int type, JsonObject data)
		{
			News.Add(new JsonObject
			{
				["activity_id"] = ++_lastActivityId,
				["type"] = type,
				["time"] = Server.Now,
				["data"] = data.ToJsonString()
			});
		}

		public void Add(Player player, int rank)
		{
			Members.Add(new GuildMember { Player = player, Rank = rank });
			Tell(1, new JsonObject { ["name"] = player.Name });
		}

		/// <summary>
		/// What a list of guilds shows of it.
		/// </summary>
		public JsonObject Summary()
		{
			return new JsonObject
			{
				["faction_id"] = Id,
				["name"] = Name,
				["leader_id"] = LeaderPlayer.UserId,
				["leader_name"] = LeaderPlayer.Name,
				["num_members"] = Members.Count,
				["max_members"] = MaxMembers,
				["total_rating"] = Rating,
				["recruitment_status"] = RecruitmentStatus,
				["min_level"] = MinLevel
			};
		}

		/// <summary>
		/// What its members see: the summary, the message, points, supplies and the members.
		/// </summary>
		public JsonObject Json()
		{
			JsonObject guild = Summary();
			guild["message"] = Message;
			guild["guild_points"] = Points;
			guild["guild_supplies_item"] = SupplyItem;
			JsonObject items = new JsonObject();
			foreach (KeyValuePair<int, int> item in Items)
			{
				items[item.Key.ToString()] = new JsonObject { ["number"] = item.Value };
			}
			guild["faction_items"] = items;
			guild["members"] = new JsonArray(Members.Select(m => (JsonNode)m.Player.MemberJson(Id, m.Rank, m.PointsEarned)).ToArray());
			AddEventFields(guild);
			return guild;
		}
	}

	public partial class Player
	{
		public int Level = 1;
		/// <summary>
		/// The time of the player's last guild refresh (updateFaction).
		/// </summary>
		public long LastActive;

		public JsonObject MemberJson(string guildId, int rank, int pointsEarned)
		{
			return new JsonObject
			{
				["faction_id"] = guildId,
				["user_id"] = UserId,
				["name"] = Name,
				["level"] = Level,
				["rating"] = Rating,
				["commander_id"] = CurrentDeck.CommanderId,
				["gp_earned"] = pointsEarned,
				["member_role"] = rank,
				["last_update_time"] = LastActive
			};
		}
	}

	public partial class Server
	{
		/// <summary>
		/// The gold a guild point costs in a donation.
		/// </summary>
		public const int GoldPerGuildPoint = 10;

		/// <summary>
		/// Every guild; at first three led by players of the server's own (ids 901-905), and two
		/// more of them (906, 907) looking for a guild.
		/// </summary>
		public List<Guild> Guilds { get; } = new List<Guild>();

		int _nextGuildId = 1;

		void RegisterGuilds()
		{
			_messages["createFaction"] = CreateFaction;
			_messages["leaveFaction"] = LeaveFaction;
			_messages["setAllFactionSettings"] = SetAllFactionSettings;
			_messages["getTopFactions"] = call => Ranked("factions", null, g => g.Rating);
			_messages["getPreviousFactionWarTopLeaderboard"] = call => Ranked("previous_war_top_leaderboard", "faction_war_points", g => g.LastWarPoints);
			_messages["getPreviousRaidTopLeaderboard"] = call => Ranked("previous_raid_top_leaderboard", "raid_level", g => g.LastRaidLevel);
			_messages["getPreviousConquestTopLeaderboard"] = call => Ranked("previous_conquest_top_leaderboard", "conquest_points", g => g.LastConquestPoints);
			_messages["getRecruitingFactions"] = GetRecruitingFactions;
			_messages["getUsersLFG"] = GetUsersLFG;
			_messages["getProfileData"] = GetProfileData;
			_messages["sendFactionInvite"] = SendFactionInvite;
			_messages["kickFactionMember"] = KickFactionMember;
			_messages["setMemberRank"] = SetMemberRank;
			_messages["donateFactionGold"] = DonateFactionGold;
			_messages["updateFaction"] = call => { call.Player.LastActive = Now; return FortressReply(call); };
			_messages["sendFactionMessage"] = SendFactionMessage;
			_messages["joinFaction"] = JoinFaction;
			_messages["acceptFactionInvite"] = AcceptFactionInvite;

			Guild wolves = NewGuild("Iron Wolves", Bot("901", "Vex", 12, 1500));
			wolves.Add(Bot("902", "Mora", 9, 1300), Guild.Officer);
			wolves.Add(Bot("903", "Rook", 5, 900), Guild.Member);
			wolves.Points = 500;
			wolves.Items[wolves.SupplyItem] = 40;
			wolves.LastWarPoints = 120;
			wolves.LastRaidLevel = 3;
			wolves.LastConquestPoints = 40;
			Guild owls = NewGuild("Night Owls", Bot("904", "Kira", 20, 2500));
			owls.RecruitmentStatus = 1;
			owls.LastWarPoints = 300;
			owls.LastRaidLevel = 1;
			owls.LastConquestPoints = 90;
			NewGuild("Stone Guard", Bot("905", "Brann", 3, 800)).MinLevel = 10;
			Bot("906", "Tarn", 4, 700);
			Bot("907", "Tasha", 6, 950);
		}

		Player Bot(string userId, string name, int level, int rating)
		{
			Player bot = new Player(userId, Guid.NewGuid().ToString("N")) { Name = name, Level = level, Rating = rating };
			_players[userId] = bot;
			return bot;
		}

		Guild NewGuild(string name, Player leader)
		{
			Guild guild = new Guild { Id = (_nextGuildId++).ToString(), Name = name };
			guild.Add(leader, Guild.Leader);
			Guilds.Add(guild);
			return guild;
		}

		public Guild GuildOf(Player player)
		{
			return Guilds.FirstOrDefault(g => g.Find(player) != null);
		}

		/// <summary>
		/// init's guild fields: the player's guild, and donations and supplies switched on.
		/// </summary>
		JsonObject GuildFields(Player player, JsonObject reply)
		{
			Guild guild = GuildOf(player);
			if (guild != null)
			{
				reply["faction"] = guild.Json();
			}
			reply["guild_donations_enabled"] = 1;
			reply["guild_supplies_enabled"] = 1;
			return reply;
		}

		/// <summary>
		/// The player's guild with its news after last_activity_id; without a guild, the guilds
		/// that invited the player.
		/// </summary>
		JsonObject GuildReply(Call call)
		{
			Guild guild = GuildOf(call.Player);
			if (guild == null)
			{
				return new JsonObject { ["faction_invites"] = new JsonArray(Guilds.Where(g => g.Invites.Contains(call.Player.UserId)).Select(g => (JsonNode)g.Summary()).ToArray()) };
			}
			long last;
			long.TryParse(call.Arg("last_activity_id"), out last);
			return new JsonObject
			{
				["faction"] = guild.Json(),
				["faction_news"] = new JsonArray(guild.News.Where(n => (long)n["activity_id"] > last).Select(n => n.DeepClone()).ToArray())
			};
		}

		/// <summary>
		/// The guilds ranked by a value, highest first; for a past event (a field to send the value
		/// in), only those that took part, with a value above 0.
		/// </summary>
		JsonObject Ranked(string list, string field, Func<Guild, int> value)
		{
			JsonArray guilds = new JsonArray();
			foreach (Guild guild in Guilds.Where(g => field == null || value(g) > 0).OrderByDescending(value))
			{
				JsonObject entry = guild.Summary();
				entry["rank"] = guilds.Count + 1;
				if (field != null)
				{
					entry[field] = value(guild);
				}
				guilds.Add(entry);
			}
			return new JsonObject { [list] = guilds };
		}

		/// <summary>
		/// The open guilds that have room, highest rating first.
		/// </summary>
		JsonObject GetRecruitingFactions(Call call)
		{
			return new JsonObject { ["factions"] = new JsonArray(Guilds.Where(g => g.RecruitmentStatus == 0 && g.Members.Count < g.MaxMembers)
				.OrderByDescending(g => g.Rating).Select(g => (JsonNode)g.Summary()).ToArray()) };
		}

		/// <summary>
		/// createFaction (faction_name): a new guild that the player leads; refused for a player in a
		/// guild, an empty name or one taken.
		/// </summary>
		JsonObject CreateFaction(Call call)
		{
			string name = call.Arg("faction_name").Trim();
			if (GuildOf(call.Player) != null)
			{
				return Refused("You are already in a guild");
			}
			if (name.Length == 0)
			{
				return Refused("Please enter a guild name");
			}
			if (Guilds.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
			{
				return Refused("That guild name is taken");
			}
			NewGuild(name, call.Player);
			return GuildReply(call);
		}

		/// <summary>
		/// leaveFaction: a leader who leaves hands the guild on to the highest ranked member who
		/// joined first; the last one to leave ends it.
		/// </summary>
		JsonObject LeaveFaction(Call call)
		{
			Guild guild = GuildOf(call.Player);
			if (guild == null)
			{
				return Refused("You are not in a guild");
			}
			GuildMember leaving = guild.Find(call.Player);
			guild.Members.Remove(leaving);
			guild.Tell(3, new JsonObject { ["name"] = call.Player.Name });
			if (guild.Members.Count == 0)
			{
				Guilds.Remove(guild);
			}
			else if (leaving.Rank == Guild.Leader)
			{
				GuildMember next = guild.Members.OrderByDescending(m => m.Rank).First();
				next.Rank = Guild.Leader;
				guild.Tell(4, new JsonObject { ["name"] = next.Player.Name });
			}
			return GuildReply(call);
		}

		/// <summary>
		/// The caller's place in a guild, if of that rank at least; otherwise null.
		/// </summary>
		GuildMember Member(Call call, int rank)
		{
			Guild guild = GuildOf(call.Player);
			GuildMember member = guild == null ? null : guild.Find(call.Player);
			return member != null && member.Rank >= rank ? member : null;
		}

		/// <summary>
		/// setAllFactionSettings (text, recruitment_status, min_level): the leader's alone.
		/// </summary>
		JsonObject SetAllFactionSettings(Call call)
		{
			if (Member(call, Guild.Leader) == null)
			{
				return Refused("Only the Guild Leader can change the settings");
			}
			Guild guild = GuildOf(call.Player);
			guild.Message = call.Arg("text");
			guild.RecruitmentStatus = call.IntArg("recruitment_status");
			guild.MinLevel = call.IntArg("min_level");
			return GuildReply(call);
		}

		/// <summary>
		/// getUsersLFG (name, optional): the players in no guild, but the caller, whose name holds
		/// the text.
		/// </summary>
		JsonObject GetUsersLFG(Call call)
		{
			string name = call.Arg("name");
			IEnumerable<Player> players = _players.Values.Where(p => p != call.Player && GuildOf(p) == null
				&& p.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
			return new JsonObject { ["user_lfg"] = new JsonArray(players.OrderBy(p => p.Name).Select(p => (JsonNode)p.MemberJson("0", 0, 0)).ToArray()) };
		}

		/// <summary>
		/// getProfileData (target_user_id): the player's standing and active deck, which attacks and
		/// defends.
		/// </summary>
		JsonObject GetProfileData(Call call)
		{
			Player target;
			if (!_players.TryGetValue(call.Arg("target_user_id"), out target))
			{
				return Refused("No such player");
			}
			Deck deck = target.CurrentDeck;
			JsonObject deckJson = new JsonObject { ["commander_id"] = deck.CommanderId, ["cards"] = new JsonArray(Copies(deck.Cards).Select(c => (JsonNode)c).ToArray()) };
			return new JsonObject
			{
				["player_info"] = new JsonObject
				{
					["user_id"] = target.UserId,
					["name"] = target.Name,
					["stars_earned"] = target.Stars,
					["rating"] = target.Rating,
					["level"] = target.Level,
					["last_update_time"] = target.LastActive,
					["deck"] = deckJson,
					["defense_deck"] = deckJson.DeepClone()
				}
			};
		}

		/// <summary>
		/// sendFactionInvite (target_user_id): an officer or the leader invites a player in no guild.
		/// </summary>
		JsonObject SendFactionInvite(Call call)
		{
			if (Member(call, Guild.Officer) == null)
			{
				return Refused("You do not have Recruitment privileges.");
			}
			Player target = FindPlayer(call.Arg("target_user_id"));
			if (target == null || GuildOf(target) != null)
			{
				return Refused("That player can not be invited");
			}
			GuildOf(call.Player).Invites.Add(target.UserId);
			JsonObject reply = GuildReply(call);
			reply["result_message"] = new JsonArray("Invitation sent to " + target.Name);
			return reply;
		}

		/// <summary>
		/// kickFactionMember (target_user_id): an officer or the leader removes a member of a lower
		/// rank.
		/// </summary>
		JsonObject KickFactionMember(Call call)
		{
			GuildMember kicker = Member(call, Guild.Officer);
			Guild guild = GuildOf(call.Player);
			GuildMember target = kicker == null ? null : guild.Members.FirstOrDefault(m => m.Player.UserId == call.Arg("target_user_id"));
			if (target == null || target.Rank >= kicker.Rank)
			{
				return Refused("You can not kick this member");
			}
			guild.Members.Remove(target);
			guild.Tell(2, new JsonObject { ["kicker_name"] = call.Player.Name, ["name"] = target.Player.Name });
			return GuildReply(call);
		}

		/// <summary>
		/// setMemberRank (target_user_id, rank): the leader makes another member a member (1), an
		/// officer (21) or the leader (31), and is an officer then.
		/// </summary>
		JsonObject SetMemberRank(Call call)
		{
			GuildMember leader = Member(call, Guild.Leader);
			if (leader == null)
			{
				return Refused("Only the Guild Leader can change ranks");
			}
			Guild guild = GuildOf(call.Player);
			GuildMember target = guild.Members.FirstOrDefault(m => m.Player.UserId == call.Arg("target_user_id") && m != leader);
			int rank = call.IntArg("rank");
			if (target == null || !new[] { Guild.Member, Guild.Officer, Guild.Leader }.Contains(rank))
			{
				return Refused("You can not give this rank");
			}
			target.Rank = rank;
			if (rank == Guild.Leader)
			{
				leader.Rank = Guild.Officer;
				guild.Tell(4, new JsonObject { ["name"] = target.Player.Name });
			}
			return GuildReply(call);
		}

		/// <summary>
		/// donateFactionGold (amount): the gold goes to the guild as points, one for each
		/// GoldPerGuildPoint, which the donor is credited with.
		/// </summary>
		JsonObject DonateFactionGold(Call call)
		{
			GuildMember donor = Member(call, Guild.Member);
			int amount = call.IntArg("amount");
			if (donor == null || amount <= 0 || amount > call.Player.Gold)
			{
				return Refused("You can not donate that");
			}
			int points = amount / GoldPerGuildPoint;
			call.Player.Gold -= amount;
			donor.PointsEarned += points;
			Guild guild = GuildOf(call.Player);
			guild.Points += points;
			guild.Tell(41, new JsonObject { ["name"] = call.Player.Name, ["points"] = points });
			return GuildReply(call);
		}

		/// <summary>
		/// sendFactionMessage (chat, last_activity_id): the chat line goes to the guild's news.
		/// </summary>
		JsonObject SendFactionMessage(Call call)
		{
			if (Member(call, Guild.Member) == null)
			{
				return Refused("You are not in a guild");
			}
			GuildOf(call.Player).Tell(5, new JsonObject { ["name"] = call.Player.Name, ["message"] = call.Arg("chat") });
			return GuildReply(call);
		}

		/// <summary>
		/// joinFaction (faction_id): into an open guild with room, for a player of its minimum level
		/// who is in no guild.
		/// </summary>
		JsonObject JoinFaction(Call call)
		{
			Guild guild = Guilds.FirstOrDefault(g => g.Id == call.Arg("faction_id"));
			if (guild == null || guild.RecruitmentStatus != 0)
			{
				return Refused("This guild is not open to join");
			}
			if (call.Player.Level < guild.MinLevel)
			{
				return Refused("You need to be level " + guild.MinLevel + " to join");
			}
			return Enter(call, guild);
		}

		/// <summary>
		/// acceptFactionInvite (faction_id): into a guild that invited the player, open or not.
		/// </summary>
		JsonObject AcceptFactionInvite(Call call)
		{
			Guild guild = Guilds.FirstOrDefault(g => g.Id == call.Arg("faction_id") && g.Invites.Contains(call.Player.UserId));
			return guild == null ? Refused("This invitation is no longer valid") : Enter(call, guild);
		}

		/// <summary>
		/// The player joins as a member, unless in a guild already or the guild is full; any other
		/// invites lapse.
		/// </summary>
		JsonObject Enter(Call call, Guild guild)
		{
			if (GuildOf(call.Player) != null || guild.Members.Count >= guild.MaxMembers)
			{
				return Refused(GuildOf(call.Player) != null ? "You are already in a guild" : "This guild is full");
			}
			guild.Add(call.Player, Guild.Member);
			Guilds.ForEach(g => g.Invites.Remove(call.Player.UserId));
			return GuildReply(call);
		}
	}
}
