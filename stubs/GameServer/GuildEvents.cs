// Stand-in for the game server: the guilds' events. The fortress (its slots, the guild's fortress
// cards, repairs), battleground effects, the guild war event and its wars, guild quests, and the raid
// and conquest events that init announces. Not the real server; written from what the client sends
// and reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
	/// <summary>
	/// A slot of a guild's fortress: its id (1 the core; those above 20 take the second type of
	/// fortress card), the guild card placed in it (0 none) and its health.
	/// </summary>
	public class FortressSlot
	{
		public int SlotId;
		public int CardId;
		public int Health = Guild.SlotHealth;

		public JsonObject Json(Guild guild)
		{
			return new JsonObject { ["faction_id"] = guild.Id, ["slot_id"] = SlotId, ["card_id"] = CardId, ["health"] = Health };
		}
	}

	/// <summary>
	/// A battleground effect that a guild at war buys with its supplies: it lasts Duration seconds,
	/// can be bought again Cooldown seconds after that, and Available times in all.
	/// </summary>
	public class BattlegroundEffect
	{
		public int Id;
		public string Name;
		public string Desc;
		public int Duration = 3600;
		public int Cooldown = 7200;
		public int Cost;
		public int Available = 3;
	}

	/// <summary>
	/// An event of the guilds (a raid, a conquest, the war event): it runs from Start to End, and its
	/// results stay until Decay. At first it began an hour ago and runs six more days.
	/// </summary>
	public class GuildEvent
	{
		public int Id = 1;
		public string Name;
		public long Start = Server.Now - 3600;
		public long End = Server.Now + 6 * 24 * 3600;
		public long Decay = Server.Now + 7 * 24 * 3600;
	}

	/// <summary>
	/// The guild war event: no new war starts in its last WarLength seconds, which a war lasts.
	/// </summary>
	public class WarEvent : GuildEvent
	{
		public int WarLength = 6 * 3600;

		public long NoNewWar
		{
			get { return End - WarLength; }
		}
	}

	/// <summary>
	/// A member's part in a war: the war points won, battles won and lost attacking, and the
	/// defences of the member's guild won and lost while the member leads it.
	/// </summary>
	public class WarRecord
	{
		public int Points;
		public int Wins;
		public int Losses;
		public int DefendWins;
		public int DefendLosses;
	}

	/// <summary>
	/// A war of the event, started by the attacking guild; its defender is null until it is matched,
	/// then the war lasts the event's WarLength.
	/// </summary>
	public class GuildWar
	{
		public long Id;
		public Guild Attacker;
		public Guild Defender;
		public int Polls;
		public long Start;
		public long End;
		public int AttackerPoints;
		public int DefenderPoints;
		public Dictionary<Player, WarRecord> Records = new Dictionary<Player, WarRecord>();

		public WarRecord Record(Player player)
		{
			WarRecord record;
			if (!Records.TryGetValue(player, out record))
			{
				Records[player] = record = new WarRecord();
			}
			return record;
		}
	}

	/// <summary>
	/// A guild quest: the guild wins it by winning ToComplete battles against a mission's commander
	/// and deck; each battle costs Energy, each win gives Gold to the player, and the quest completed
	/// gives the guild GuildPoints and ItemNumber of its supplies.
	/// </summary>
	public class GuildQuest
	{
		public int Id;
		public string Name;
		public string Desc;
		public int MissionId = 1;
		public int Energy = 1;
		public int Gold = 30;
		public int GuildPoints = 25;
		public int ItemNumber = 5;
		public int ToComplete = 3;
		public long Start = Server.Now - 3600;
		public int Duration = 3 * 24 * 3600;
	}

	/// <summary>
	/// One battle of a quest: who fought it, on which UTC day, and whether it was won.
	/// </summary>
	public class QuestFight
	{
		public Player Player;
		public int QuestId;
		public long Day;
		public bool Won;
	}

	public partial class Guild
	{
		public const int SlotHealth = 100;

		/// <summary>
		/// The fortress: the core, a slot of each type of fortress card.
		/// </summary>
		public List<FortressSlot> Slots = new List<FortressSlot> { new FortressSlot { SlotId = 1 }, new FortressSlot { SlotId = 2 }, new FortressSlot { SlotId = 21 } };
		/// <summary>
		/// The fortress cards the guild owns, placed or not, by card id.
		/// </summary>
		public Dictionary<int, int> FortressCards = new Dictionary<int, int>();
		public int ActiveEffect;
		public long ActiveEffectEnd;
		/// <summary>
		/// By effect id: when it was last bought, and how many times.
		/// </summary>
		public Dictionary<int, long> EffectStarts = new Dictionary<int, long>();
		public Dictionary<int, int> EffectsUsed = new Dictionary<int, int>();
		/// <summary>
		/// The guild's war points in the war event, and its war (the last one, over or not).
		/// </summary>
		public int WarPoints;
		public GuildWar War;
		public List<QuestFight> QuestFights = new List<QuestFight>();

		public bool AtWar
		{
			get { return War != null && War.Defender != null && War.End > Server.Now; }
		}

		public bool EffectActive(int effect)
		{
			return ActiveEffect == effect && ActiveEffectEnd > Server.Now;
		}

		/// <summary>
		/// The quest's battles won by the guild's members.
		/// </summary>
		public int QuestProgress(int quest)
		{
			return QuestFights.Count(f => f.QuestId == quest && f.Won);
		}

		/// <summary>
		/// What the guild's members see of its fortress cards and battleground effects.
		/// </summary>
		void AddEventFields(JsonObject guild)
		{
			JsonObject cards = new JsonObject();
			foreach (KeyValuePair<int, int> card in FortressCards)
			{
				cards[card.Key.ToString()] = new JsonObject { ["num_owned"] = card.Value };
			}
			guild["faction_cards"] = cards;
			guild["max_slot_health"] = SlotHealth;
			guild["battleground_data"] = new JsonArray(Server.Effects.Select(e => (JsonNode)new JsonObject
			{
				["id"] = e.Id, ["name"] = e.Name, ["desc"] = e.Desc, ["web_picture"] = "bge" + e.Id + ".png",
				["war_event_config"] = new JsonObject
				{
					["num_available"] = e.Available, ["num_used"] = EffectsUsed.TryGetValue(e.Id, out int used) ? used : 0,
					["duration"] = e.Duration, ["cooldown"] = e.Cooldown, ["start_time"] = EffectStarts.TryGetValue(e.Id, out long start) ? start : 0,
					["item_cost"] = new JsonObject { ["id"] = SupplyItem, ["number"] = e.Cost }
				}
			}).ToArray());
			guild["active_battleground_effect"] = new JsonObject { ["id"] = ActiveEffect, ["end_time"] = ActiveEffectEnd };
		}
	}

	public partial class Player
	{
		/// <summary>
		/// The player's war points in the war event, and whether its reward was claimed.
		/// </summary>
		public int WarPoints;
		public bool WarRewardClaimed;
	}

	public partial class Server
	{
		/// <summary>
		/// The War Bonds that each 10 health of a fortress repair costs.
		/// </summary>
		public const int FortressRepairCost = 5;
		/// <summary>
		/// The item a player repairs a fortress slot with (the Repair Kit), and the health each
		/// gives.
		/// </summary>
		public const int RepairItem = 1;
		public const int RepairItemHealth = 25;
		/// <summary>
		/// A war battle won takes this health from the slot attacked (half under Fortify) and gives
		/// these war points (twice under Onslaught).
		/// </summary>
		public const int WarSlotDamage = 40;
		public const int WarPointsPerWin = 10;

		public static readonly List<BattlegroundEffect> Effects = new List<BattlegroundEffect>
		{
			new BattlegroundEffect { Id = 1, Name = "Fortify", Desc = "Enemy attacks deal half damage to your fortress.", Cost = 10 },
			new BattlegroundEffect { Id = 2, Name = "Onslaught", Desc = "Your victories give double war points.", Cost = 20, Available = 2 }
		};

		/// <summary>
		/// The war reward tiers: a guild ranked r gets the card of the first tier of rank r or below.
		/// </summary>
		static readonly int[][] WarRewards = { new[] { 1, 6 }, new[] { 3, 4 }, new[] { 10, 3 } };

		/// <summary>
		/// The events running; none at first but the quest.
		/// </summary>
		public WarEvent WarEvent { get; set; }
		public GuildEvent Raid { get; set; }
		public GuildEvent Conquest { get; set; }
		public List<GuildQuest> Quests { get; } = new List<GuildQuest>
		{
			new GuildQuest { Id = 1, Name = "Clear the Outpost", Desc = "Win three battles at the outpost." }
		};

		/// <summary>
		/// The updateFactionWar polls a war waits for its opponent; at 0 it is matched at once.
		/// </summary>
		public int WarPollsToMatch { get; set; }

		long _nextWarId = 1;

		void RegisterGuildEvents()
		{
			_messages["updateFactionWar"] = UpdateFactionWar;
			_messages["fightFactionWar"] = FightFactionWar;
			_messages["startFactionWarBattle"] = StartFactionWarBattle;
			_messages["getFactionWarLeaderboard"] = call => WarLeaderboard(Guilds);
			_messages["getFactionWarMatchLeaderboard"] = GetFactionWarMatchLeaderboard;
			_messages["claimFactionWarRewards"] = ClaimFactionWarRewards;
			_messages["buyFactionCard"] = BuyFactionCard;
			_messages["removeFactionCard"] = RemoveFactionCard;
			_messages["buyFortressSlotRepairTokens"] = BuyFortressSlotRepairTokens;
			_messages["buyFactionBattlegroundEffect"] = BuyFactionBattlegroundEffect;
			_messages["fightFactionQuest"] = FightFactionQuest;
			_messages["getFactionQuestContributions"] = GetFactionQuestContributions;
			_messages["getRaidInfo"] = GetRaidInfo;
		}

		/// <summary>
		/// A guild member's fortress and quests; with all (init), also the events running and the
		/// guild's war.
		/// </summary>
		JsonObject EventFields(Call call, JsonObject reply, bool all)
		{
			Guild guild = GuildOf(call.Player);
			if (guild != null)
			{
				reply["fortress_slots"] = new JsonArray(guild.Slots.Select(s => (JsonNode)s.Json(guild)).ToArray());
				reply["faction_quests"] = new JsonArray(Quests.Select(q => (JsonNode)QuestJson(guild, q)).ToArray());
			}
			if (all)
			{
				WarFields(call, reply);
				if (Raid != null)
				{
					reply["current_raids"] = new JsonArray(new JsonObject { ["id"] = Raid.Id, ["name"] = Raid.Name, ["start_time"] = Raid.Start, ["end_time"] = Raid.End });
				}
				if (Conquest != null)
				{
					reply["conquest_data"] = ConquestJson(call.Player);
				}
			}
			return reply;
		}

		/// <summary>
		/// The war event with the guild's standing in it, and the guild's war.
		/// </summary>
		void WarFields(Call call, JsonObject reply)
		{
			Guild guild = GuildOf(call.Player);
			if (WarEvent == null)
			{
				return;
			}
			reply["active_war_event"] = new JsonObject
			{
				["id"] = WarEvent.Id, ["name"] = WarEvent.Name, ["web_picture"] = "war_event.png", ["web_link"] = string.Empty,
				["start_time"] = WarEvent.Start, ["end_time"] = WarEvent.End, ["decay_time"] = WarEvent.Decay,
				["no_new_war_time"] = WarEvent.NoNewWar, ["war_length"] = WarEvent.WarLength, ["battle_energy_cost"] = 0,
				["repair_item"] = RepairItem, ["repair_item_health"] = RepairItemHealth,
				["rewards"] = new JsonObject { ["tier"] = new JsonArray(WarRewards.Select(t => (JsonNode)new JsonObject { ["rank"] = t[0], ["card"] = new JsonObject { ["id"] = t[1], ["amount"] = 1 } }).ToArray()) }
			};
			if (guild == null)
			{
				return;
			}
			reply["faction_war_event_info"] = new JsonObject
			{
				["faction_war_points"] = guild.WarPoints,
				["our_rank"] = WarRank(guild),
				["user_info"] = new JsonObject { ["faction_war_points"] = call.Player.WarPoints, ["claimed_rewards"] = call.Player.WarRewardClaimed ? 1 : 0 },
				["members"] = new JsonArray(guild.Members.Select(m => (JsonNode)new JsonObject { ["member_name"] = m.Player.Name, ["faction_war_points"] = m.Player.WarPoints }).ToArray())
			};
			if (guild.War != null)
			{
				reply["faction_war"] = WarJson(guild.War);
			}
		}

		/// <summary>
		/// The guild's place among the guilds by war points in the event, ties in the order of the
		/// guilds.
		/// </summary>
		int WarRank(Guild guild)
		{
			return Guilds.OrderByDescending(g => g.WarPoints).ToList().IndexOf(guild) + 1;
		}

		static JsonObject WarJson(GuildWar war)
		{
			Guild defender = war.Defender;
			Func<Guild, JsonArray> members = guild => new JsonArray(guild == null ? new JsonNode[0] : guild.Members.Select(m =>
			{
				WarRecord record = war.Record(m.Player);
				return (JsonNode)new JsonObject
				{
					["member_name"] = m.Player.Name, ["current_war_points"] = record.Points, ["wins"] = record.Wins, ["losses"] = record.Losses,
					["defend_wins"] = record.DefendWins, ["defend_losses"] = record.DefendLosses
				};
			}).ToArray());
			Func<Guild, JsonObject> effect = guild => guild != null && guild.ActiveEffectEnd > Now
				? new JsonObject { ["id"] = guild.ActiveEffect, ["end_time"] = guild.ActiveEffectEnd }
				: new JsonObject { ["id"] = 0, ["end_time"] = 0 };
			return new JsonObject
			{
				["faction_war_id"] = war.Id.ToString(),
				["message"] = defender == null ? "Waiting for an opponent" : war.Attacker.Name + " attacks " + defender.Name,
				["attacker_faction_id"] = war.Attacker.Id, ["defender_faction_id"] = defender == null ? "0" : defender.Id,
				["attacker_faction_name"] = war.Attacker.Name, ["defender_faction_name"] = defender == null ? string.Empty : defender.Name,
				["attacker_faction_points"] = war.AttackerPoints, ["defender_faction_points"] = war.DefenderPoints,
				["start_time"] = war.Start, ["end_time"] = war.End,
				["attacker_faction_fortress_slots"] = new JsonArray(war.Attacker.Slots.Select(s => (JsonNode)s.Json(war.Attacker)).ToArray()),
				["defender_faction_fortress_slots"] = new JsonArray(defender == null ? new JsonNode[0] : defender.Slots.Select(s => (JsonNode)s.Json(defender)).ToArray()),
				["attacker_faction_battleground"] = effect(war.Attacker), ["defender_faction_battleground"] = effect(defender),
				["attacker_faction_members"] = members(war.Attacker), ["defender_faction_members"] = members(defender)
			};
		}

		/// <summary>
		/// A waiting war meets the first other guild not at war once it has waited WarPollsToMatch
		/// polls; it stays waiting while there is none.
		/// </summary>
		void Match(GuildWar war)
		{
			if (war.Defender != null || war.Polls < WarPollsToMatch)
			{
				return;
			}
			Guild opponent = Guilds.FirstOrDefault(g => g != war.Attacker && !g.AtWar && (g.War == null || g.War.Defender != null));
			if (opponent != null)
			{
				war.Defender = opponent;
				opponent.War = war;
				war.Start = Now;
				war.End = Now + WarEvent.WarLength;
			}
		}

		/// <summary>
		/// updateFactionWar: the event, the guild's war (a waiting one counts this poll) and its
		/// fortress.
		/// </summary>
		JsonObject UpdateFactionWar(Call call)
		{
			Guild guild = GuildOf(call.Player);
			if (guild != null && guild.War != null && guild.War.Defender == null)
			{
				guild.War.Polls++;
				Match(guild.War);
			}
			return WarReply(call);
		}

		JsonObject WarReply(Call call)
		{
			JsonObject reply = EventFields(call, new JsonObject(), false);
			WarFields(call, reply);
			return reply;
		}

		/// <summary>
		/// fightFactionWar: the guild starts a war of the event, before its last war's length.
		/// </summary>
		JsonObject FightFactionWar(Call call)
		{
			Guild guild = GuildOf(call.Player);
			if (guild == null || WarEvent == null || Now >= WarEvent.NoNewWar || Now < WarEvent.Start)
			{
				return Refused("No war can be started now");
			}
			if (guild.AtWar || guild.War != null && guild.War.Defender == null)
			{
				return Refused("Your guild is already at war");
			}
			guild.War = new GuildWar { Id = _nextWarId++, Attacker = guild };
			Match(guild.War);
			return WarReply(call);
		}

		/// <summary>
		/// startFactionWarBattle (slot_id): a battle of the player's active deck against a standing
		/// slot of the enemy's fortress, held by the enemy leader's commander and the slot's card,
		/// fought whole. A win damages the slot and gives war points to the player and the guild.
		/// </summary>
		JsonObject StartFactionWarBattle(Call call)
		{
			Player player = call.Player;
			Guild guild = GuildOf(player);
			if (guild == null || !guild.AtWar)
			{
				return Refused("Your guild is not at war");
			}
			GuildWar war = guild.War;
			Guild enemy = war.Attacker == guild ? war.Defender : war.Attacker;
			FortressSlot slot = enemy.Slots.FirstOrDefault(s => s.SlotId == call.IntArg("slot_id"));
			if (slot == null || slot.Health <= 0)
			{
				return Refused("Choose a standing slot of the enemy fortress");
			}
			Player leader = enemy.LeaderPlayer;
			Battle battle = NewBattle(call, leader.CurrentDeck.CommanderId, slot.CardId > 0 ? new[] { slot.CardId } : new int[0]);
			FightWhole(battle);
			WarRecord record = war.Record(player);
			if (battle.Winner == true)
			{
				int points = guild.EffectActive(2) ? 2 * WarPointsPerWin : WarPointsPerWin;
				slot.Health = Math.Max(0, slot.Health - (enemy.EffectActive(1) ? WarSlotDamage / 2 : WarSlotDamage));
				record.Wins++;
				record.Points += points;
				player.WarPoints += points;
				guild.WarPoints += points;
				if (war.Attacker == guild) war.AttackerPoints += points; else war.DefenderPoints += points;
				war.Record(leader).DefendLosses++;
			}
			else
			{
				record.Losses++;
				war.Record(leader).DefendWins++;
			}
			JsonObject data = BattleData(call, battle);
			data["rewards"] = new JsonArray();
			return new JsonObject { ["battle_data"] = data };
		}

		/// <summary>
		/// The guilds ranked by war points, highest first.
		/// </summary>
		static JsonObject WarLeaderboard(IEnumerable<Guild> guilds)
		{
			return new JsonObject
			{
				["faction_war_leaderboard"] = new JsonArray(guilds.OrderByDescending(g => g.WarPoints).Select((g, i) => (JsonNode)new JsonObject
				{
					["faction_id"] = g.Id, ["faction_name"] = g.Name, ["faction_war_points"] = g.WarPoints, ["rank"] = i + 1
				}).ToArray())
			};
		}

		/// <summary>
		/// getFactionWarMatchLeaderboard: the two guilds of the player's war.
		/// </summary>
		JsonObject GetFactionWarMatchLeaderboard(Call call)
		{
			Guild guild = GuildOf(call.Player);
			if (guild == null || guild.War == null || guild.War.Defender == null)
			{
				return Refused("Your guild is not at war");
			}
			return WarLeaderboard(new[] { guild.War.Attacker, guild.War.Defender });
		}

		/// <summary>
		/// claimFactionWarRewards: once the event has ended, the card of the guild's reward tier, once
		/// for each member.
		/// </summary>
		JsonObject ClaimFactionWarRewards(Call call)
		{
			Player player = call.Player;
			Guild guild = GuildOf(player);
			if (guild == null || WarEvent == null || Now < WarEvent.End)
			{
				return Refused("The war is not over yet");
			}
			if (player.WarRewardClaimed)
			{
				return Refused("You already claimed your reward");
			}
			player.WarRewardClaimed = true;
			int[] tier = WarRewards.FirstOrDefault(t => WarRank(guild) <= t[0]);
			JsonArray cards = new JsonArray();
			if (tier != null)
			{
				player.AddCard(tier[1]);
				cards.Add(tier[1]);
			}
			return new JsonObject { ["new_cards"] = cards, ["user_cards"] = player.UserCards() };
		}

		/// <summary>
		/// The player's guild and its fortress after a change to it.
		/// </summary>
		JsonObject FortressReply(Call call)
		{
			return EventFields(call, GuildReply(call), false);
		}

		/// <summary>
		/// A slot of the player's guild other than the core, or null.
		/// </summary>
		FortressSlot Slot(Call call)
		{
			Guild guild = GuildOf(call.Player);
			return guild == null ? null : guild.Slots.FirstOrDefault(s => s.SlotId == call.IntArg("slot_id") && s.SlotId != 1);
		}

		/// <summary>
		/// buyFactionCard (slot_id, card_id): a fortress card of the slot's type goes in the slot; a
		/// copy of it that the guild owns and has not placed costs nothing, another its guild points.
		/// </summary>
		JsonObject BuyFactionCard(Call call)
		{
			Guild guild = GuildOf(call.Player);
			FortressSlot slot = Slot(call);
			int cardId = call.IntArg("card_id");
			XmlElement card = Element("cards.xml", "card", cardId);
			if (slot == null || card == null || Int(card, "fortress_type") != (slot.SlotId > 20 ? 2 : 1))
			{
				return Refused("That card can not go in this slot");
			}
			int owned = guild.FortressCards.TryGetValue(cardId, out int number) ? number : 0;
			if (owned <= guild.Slots.Count(s => s.CardId == cardId))
			{
				int cost = Int(card, "gp_cost");
				if (guild.Points < cost)
				{
					return Refused("Your guild needs more Guild Points");
				}
				guild.Points -= cost;
				guild.FortressCards[cardId] = owned + 1;
			}
			slot.CardId = cardId;
			return FortressReply(call);
		}

		/// <summary>
		/// removeFactionCard (slot_id): the slot is emptied; the guild keeps the card.
		/// </summary>
		JsonObject RemoveFactionCard(Call call)
		{
			FortressSlot slot = Slot(call);
			if (slot == null || slot.CardId == 0)
			{
				return Refused("There is no card to remove");
			}
			slot.CardId = 0;
			return FortressReply(call);
		}

		/// <summary>
		/// buyFortressSlotRepairTokens (slot_id, percent, number): a slot of the guild's fortress is
		/// repaired with the player's Repair Kits (number of them), or else by percent of its health
		/// for War Bonds, FortressRepairCost for each 10 health begun.
		/// </summary>
		JsonObject BuyFortressSlotRepairTokens(Call call)
		{
			Player player = call.Player;
			Guild guild = GuildOf(player);
			FortressSlot slot = guild == null ? null : guild.Slots.FirstOrDefault(s => s.SlotId == call.IntArg("slot_id"));
			int number = call.IntArg("number");
			if (slot == null)
			{
				return Refused("No such fortress slot");
			}
			int health;
			if (number > 0)
			{
				if ((player.Items.TryGetValue(RepairItem, out int kits) ? kits : 0) < number)
				{
					return Refused("You do not have enough Repair Kits");
				}
				player.Items[RepairItem] = kits - number;
				health = number * RepairItemHealth;
			}
			else
			{
				health = (int)Math.Ceiling(Guild.SlotHealth * call.IntArg("percent") / 100.0);
				int cost = (health + 9) / 10 * FortressRepairCost;
				if (health <= 0 || player.WarBonds < cost)
				{
					return Refused("You do not have enough war bonds to buy this repair.");
				}
				player.WarBonds -= cost;
			}
			slot.Health = Math.Min(Guild.SlotHealth, slot.Health + health);
			JsonObject reply = FortressReply(call);
			reply["user_items"] = player.UserItems();
			return reply;
		}

		/// <summary>
		/// buyFactionBattlegroundEffect (effect_id, previous_effect_id): in a war, the effect takes the
		/// guild's supplies and replaces the active one, if it is neither used up nor cooling down.
		/// </summary>
		JsonObject BuyFactionBattlegroundEffect(Call call)
		{
			Guild guild = GuildOf(call.Player);
			BattlegroundEffect effect = Effects.FirstOrDefault(e => e.Id == call.IntArg("effect_id"));
			if (guild == null || !guild.AtWar || effect == null)
			{
				return Refused("Battleground effects can only be bought during a war");
			}
			long start = guild.EffectStarts.TryGetValue(effect.Id, out long started) ? started : 0;
			int used = guild.EffectsUsed.TryGetValue(effect.Id, out int times) ? times : 0;
			if (used >= effect.Available || start + effect.Duration + effect.Cooldown > Now)
			{
				return Refused("That effect is not available");
			}
			int supplies = guild.Items.TryGetValue(guild.SupplyItem, out int number) ? number : 0;
			if (supplies < effect.Cost)
			{
				return Refused("Your guild needs more Guild Supplies");
			}
			guild.Items[guild.SupplyItem] = supplies - effect.Cost;
			guild.EffectStarts[effect.Id] = Now;
			guild.EffectsUsed[effect.Id] = used + 1;
			guild.ActiveEffect = effect.Id;
			guild.ActiveEffectEnd = Now + effect.Duration;
			return GuildReply(call);
		}

		JsonObject QuestJson(Guild guild, GuildQuest quest)
		{
			XmlElement mission = Element("missions.xml", "mission", quest.MissionId);
			int progress = guild.QuestProgress(quest.Id);
			return new JsonObject
			{
				["id"] = quest.Id, ["mission"] = quest.MissionId, ["commander_id"] = Int(mission, "commander"),
				["name"] = quest.Name, ["desc"] = quest.Desc, ["energy"] = quest.Energy, ["gold_per_win"] = quest.Gold,
				["guild_reward"] = new JsonObject { ["guild_points"] = quest.GuildPoints, ["guild_item"] = new JsonObject { ["id"] = guild.SupplyItem, ["number"] = quest.ItemNumber } },
				["start_time"] = quest.Start, ["duration"] = quest.Duration, ["req"] = new JsonObject { ["num_to_complete"] = quest.ToComplete },
				["progress"] = Math.Min(progress, quest.ToComplete), ["completed"] = progress >= quest.ToComplete
			};
		}

		/// <summary>
		/// fightFactionQuest (quest_id): for the quest's energy, a battle of the player's active deck
		/// against the quest's mission, fought whole. A win gives the quest's gold, and the win that
		/// completes it the guild's reward.
		/// </summary>
		JsonObject FightFactionQuest(Call call)
		{
			Player player = call.Player;
			Guild guild = GuildOf(player);
			GuildQuest quest = Quests.FirstOrDefault(q => q.Id == call.IntArg("quest_id"));
			if (guild == null || quest == null || quest.Start + quest.Duration <= Now || guild.QuestProgress(quest.Id) >= quest.ToComplete)
			{
				return Refused("This quest can not be fought");
			}
			if (player.Energy < quest.Energy)
			{
				return Refused("Not enough energy");
			}
			player.Energy -= quest.Energy;
			Battle battle = MissionBattle(call, Element("missions.xml", "mission", quest.MissionId));
			FightWhole(battle);
			bool won = battle.Winner == true;
			guild.QuestFights.Add(new QuestFight { Player = player, QuestId = quest.Id, Day = Now / 86400, Won = won });
			if (won)
			{
				battle.RewardGold = quest.Gold;
				player.Gold += quest.Gold;
				if (guild.QuestProgress(quest.Id) == quest.ToComplete)
				{
					guild.Points += quest.GuildPoints;
					guild.Items[guild.SupplyItem] = (guild.Items.TryGetValue(guild.SupplyItem, out int supplies) ? supplies : 0) + quest.ItemNumber;
				}
			}
			JsonObject data = BattleData(call, battle);
			data["rewards"] = new JsonArray(new JsonObject { ["gold"] = battle.RewardGold });
			return new JsonObject { ["battle_data"] = data, ["faction_quests"] = new JsonArray(Quests.Select(q => (JsonNode)QuestJson(guild, q)).ToArray()) };
		}

		/// <summary>
		/// getFactionQuestContributions: each member's quest battles and wins of today and of
		/// yesterday (UTC).
		/// </summary>
		JsonObject GetFactionQuestContributions(Call call)
		{
			Guild guild = GuildOf(call.Player);
			if (guild == null)
			{
				return Refused("You are not in a guild");
			}
			long today = Now / 86400;
			Func<GuildMember, long, IEnumerable<QuestFight>> fights = (m, day) => guild.QuestFights.Where(f => f.Player == m.Player && f.Day == day);
			return new JsonObject
			{
				["faction_quest_contributions"] = new JsonArray(guild.Members.Select(m => (JsonNode)new JsonObject
				{
					["name"] = m.Player.Name, ["wins"] = fights(m, today).Count(f => f.Won), ["battles"] = fights(m, today).Count(),
					["y_wins"] = fights(m, today - 1).Count(f => f.Won), ["y_battles"] = fights(m, today - 1).Count()
				}).ToArray())
			};
		}

		/// <summary>
		/// getRaidInfo: the raid running and the level the player's guild reached in it.
		/// </summary>
		JsonObject GetRaidInfo(Call call)
		{
			Guild guild = GuildOf(call.Player);
			if (Raid == null || guild == null)
			{
				return Refused("No raid is running");
			}
			return new JsonObject { ["raid_info"] = new JsonArray(new JsonObject { ["raid_id"] = Raid.Id, ["name"] = Raid.Name, ["raid_level"] = guild.LastRaidLevel }) };
		}

		/// <summary>
		/// conquest_data: the conquest event as the player sees it, with no zone taken yet.
		/// </summary>
		JsonObject ConquestJson(Player player)
		{
			return new JsonObject
			{
				["id"] = Conquest.Id, ["name"] = Conquest.Name, ["start_time"] = Conquest.Start, ["end_time"] = Conquest.End, ["decay_time"] = Conquest.Decay,
				["user_conquest_data"] = new JsonObject
				{
					["claimed_reward"] = 0, ["influence"] = 0,
					["energy"] = new JsonObject { ["battle_energy"] = player.MaxBattleEnergy, ["max_battle_energy"] = player.MaxBattleEnergy }
				},
				["zone_data"] = new JsonArray()
			};
		}
	}
}
