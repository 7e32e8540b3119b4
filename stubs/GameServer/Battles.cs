// Stand-in for the game server: mission battles, fought card by card (startMission, playCard,
// playAbility, getBattleResults, forfeitBattle), and the players' mission completions. Not the real
// server; written from what the client sends and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
	/// <summary>
	/// A card in a battle: its unique id (the player's side positive, the opponent's negative), its
	/// card, attack, health left, the attack its avenge skill adds when an ally dies, and the attack
	/// added so far.
	/// </summary>
	public class Fighter
	{
		public int Uid;
		public int CardId;
		public int Attack;
		public int Health;
		public int Avenge;
		public int Buff;
	}

	/// <summary>
	/// One side of a battle: its commander, the cards still to draw (in order), in hand, and on the
	/// field (the living ones, in the order played).
	/// </summary>
	public class BattleSide
	{
		public Fighter Commander;
		public List<Fighter> Deck = new List<Fighter>();
		public List<Fighter> Hand = new List<Fighter>();
		public List<Fighter> Field = new List<Fighter>();
	}

	/// <summary>
	/// A battle and every turn of it so far. Each turn of the player's plays a card of the hand (the
	/// first, when the server fights it whole); then the player's cards on the field attack, each the
	/// opposing card of the same place or, without one, the commander; then the opponent draws,
	/// plays its first card and attacks alike; then the player draws. A commander at 0 health loses;
	/// so does the player with no card left to fight.
	/// </summary>
	public class Battle
	{
		public long Id;
		public int MissionId;
		public string EnemyName;
		public BattleSide Player = new BattleSide();
		public BattleSide Enemy = new BattleSide();
		public JsonObject CardMap = new JsonObject();
		public JsonObject Turns = new JsonObject();
		public int PlayerTurns;
		public int Power;
		/// <summary>
		/// Null while the battle goes on.
		/// </summary>
		public bool? Winner;
		public int RewardGold;
		public List<int> RewardCards = new List<int>();
	}

	public partial class Player
	{
		/// <summary>
		/// The battle being fought, or the last one until its results are fetched.
		/// </summary>
		public Battle Battle;

		/// <summary>
		/// Mission id to {"number": wins, "complete": level, "star1".."star3": 0 or 1}.
		/// </summary>
		public Dictionary<int, JsonObject> Completions = new Dictionary<int, JsonObject>();

		public JsonObject MissionCompletions()
		{
			JsonObject completions = new JsonObject();
			foreach (KeyValuePair<int, JsonObject> completion in Completions.OrderBy(c => c.Key))
			{
				completions[completion.Key.ToString()] = completion.Value.DeepClone();
			}
			return completions;
		}
	}

	public partial class Server
	{
		public const int HandSize = 3;
		public const int PowerCap = 5;
		public const int PowerRate = 1;

		long _nextBattleId = 1;

		/// <summary>
		/// The abilities of init's "abilities"; a battle's player has them all.
		/// </summary>
		public static JsonArray Abilities()
		{
			return new JsonArray(new JsonObject
			{
				["id"] = 1, ["name"] = "Barrage", ["desc"] = "Deals 3 damage to the enemy commander.",
				["picture"] = "ability_barrage", ["asset_bundle"] = 0, ["cost"] = 2
			});
		}

		void RegisterBattles()
		{
			_messages["startMission"] = StartMission;
			_messages["playCard"] = PlayCard;
			_messages["playAbility"] = PlayAbility;
			_messages["getBattleResults"] = GetBattleResults;
			_messages["forfeitBattle"] = ForfeitBattle;
		}

		Fighter NewFighter(Battle battle, int uid, int cardId)
		{
			XmlElement card = Element("cards.xml", "card", cardId);
			XmlElement avenge = (XmlElement)card.SelectSingleNode("skill[@id='avenge']");
			battle.CardMap[uid.ToString()] = cardId;
			return new Fighter
			{
				Uid = uid, CardId = cardId, Attack = Int(card, "attack"), Health = Int(card, "health"),
				Avenge = avenge != null ? int.Parse(avenge.GetAttribute("x")) : 0
			};
		}

		/// <summary>
		/// The side's commander takes unique id 1 (-1 for the opponent), its cards the next ones.
		/// </summary>
		void SetSide(Battle battle, BattleSide side, int sign, int commanderId, IEnumerable<int> cards)
		{
			side.Commander = NewFighter(battle, sign, commanderId);
			int uid = 2;
			foreach (int card in cards)
			{
				side.Deck.Add(NewFighter(battle, sign * uid++, card));
			}
		}

		/// <summary>
		/// The player's battle of the commander and cards given against the enemy's; the first turn
		/// draws the player's hand.
		/// </summary>
		Battle NewBattle(Call call, int commanderId, IEnumerable<int> deck, int enemyCommander, IEnumerable<int> enemyDeck)
		{
			Battle battle = new Battle { Id = _nextBattleId++ };
			SetSide(battle, battle.Player, 1, commanderId, deck);
			SetSide(battle, battle.Enemy, -1, enemyCommander, enemyDeck);
			battle.EnemyName = Element("cards.xml", "card", enemyCommander).SelectSingleNode("name").InnerText;
			JsonObject turn = NewTurn(battle);
			for (int i = 0; i < HandSize; i++)
			{
				Draw(battle.Player, turn);
			}
			call.Player.Battle = battle;
			return battle;
		}

		/// <summary>
		/// A battle of the player's active deck against the commander and cards given.
		/// </summary>
		Battle NewBattle(Call call, int enemyCommander, IEnumerable<int> enemyDeck)
		{
			Deck deck = call.Player.CurrentDeck;
			return NewBattle(call, deck.CommanderId, Copies(deck.Cards), enemyCommander, enemyDeck);
		}

		/// <summary>
		/// A battle of the player's active deck against the mission's commander and deck (missions.xml).
		/// </summary>
		Battle MissionBattle(Call call, XmlElement mission)
		{
			return NewBattle(call, Int(mission, "commander"), mission.SelectNodes("deck/card").Cast<XmlNode>().Select(n => int.Parse(n.InnerText)));
		}

		/// <summary>
		/// Each card id as many times as its copies, in the order of the ids.
		/// </summary>
		static IEnumerable<int> Copies(Dictionary<int, int> cards)
		{
			return cards.OrderBy(c => c.Key).SelectMany(c => Enumerable.Repeat(c.Key, c.Value));
		}

		static JsonObject NewTurn(Battle battle)
		{
			JsonObject turn = new JsonObject();
			battle.Turns[(battle.Turns.Count + 1).ToString()] = turn;
			return turn;
		}

		static void Add(JsonObject turn, string list, JsonNode entry)
		{
			if (!turn.ContainsKey(list))
			{
				turn[list] = new JsonArray();
			}
			turn[list].AsArray().Add(entry);
		}

		static void Draw(BattleSide side, JsonObject turn)
		{
			if (side.Deck.Count > 0)
			{
				Fighter card = side.Deck[0];
				side.Deck.RemoveAt(0);
				side.Hand.Add(card);
				Add(turn, "draws", card.Uid);
			}
		}

		static void Play(BattleSide side, Fighter card, JsonObject turn)
		{
			side.Hand.Remove(card);
			side.Field.Add(card);
			Add(turn, "plays", new JsonObject { ["card_uid"] = card.Uid });
		}

		/// <summary>
		/// One blow: the target's side loses when its commander dies; a card that dies leaves the
		/// field, and each living ally with avenge gains attack ("avenge_attack" status, the attack
		/// added so far).
		/// </summary>
		static void Hit(Battle battle, Fighter actor, Fighter target, int damage, JsonObject turn, string list)
		{
			target.Health -= damage;
			JsonArray status = new JsonArray();
			BattleSide side = target.Uid < 0 ? battle.Enemy : battle.Player;
			if (target.Health <= 0 && target == side.Commander)
			{
				battle.Winner = side == battle.Enemy;
			}
			else if (target.Health <= 0)
			{
				side.Field.Remove(target);
				foreach (Fighter ally in side.Field.Where(f => f.Avenge > 0))
				{
					ally.Buff += ally.Avenge;
					status.Add(new JsonObject { ["card_uid"] = ally.Uid, ["status_flag"] = "avenge_attack", ["value"] = ally.Buff });
				}
			}
			Add(turn, list, new JsonObject
			{
				["card_uid"] = actor.Uid, ["skill_id"] = "attack", ["targets"] = new JsonArray(target.Uid),
				["value"] = damage, ["status"] = status
			});
		}

		static void Attack(Battle battle, BattleSide attackers, BattleSide defenders, JsonObject turn)
		{
			foreach (Fighter card in attackers.Field.ToList())
			{
				if (battle.Winner != null)
				{
					return;
				}
				int place = attackers.Field.IndexOf(card);
				Fighter target = place < defenders.Field.Count ? defenders.Field[place] : defenders.Commander;
				Hit(battle, card, target, card.Attack + card.Buff, turn, "actions");
			}
		}

		/// <summary>
		/// The player's turn with the card played (none when the hand is empty), the opponent's turn
		/// and the player's draw, as far as the battle lasts.
		/// </summary>
		static void Fight(Battle battle, Fighter card)
		{
			BattleSide player = battle.Player;
			if (card == null && player.Field.Count == 0 && player.Deck.Count == 0 || battle.Turns.Count > 300)
			{
				battle.Winner = false;
				return;
			}
			JsonObject turn = NewTurn(battle);
			if (card != null)
			{
				Play(player, card, turn);
			}
			battle.PlayerTurns++;
			Attack(battle, player, battle.Enemy, turn);
			if (battle.Winner != null)
			{
				return;
			}

			turn = NewTurn(battle);
			Draw(battle.Enemy, turn);
			if (battle.Enemy.Hand.Count > 0)
			{
				Play(battle.Enemy, battle.Enemy.Hand[0], turn);
			}
			Attack(battle, battle.Enemy, player, turn);
			if (battle.Winner == null && player.Deck.Count > 0)
			{
				Draw(player, NewTurn(battle));
			}
			battle.Power = Math.Min(PowerCap, battle.Power + PowerRate);
		}

		/// <summary>
		/// The battle fought to its end, the player playing the first card of the hand each turn.
		/// </summary>
		static void FightWhole(Battle battle)
		{
			while (battle.Winner == null)
			{
				Fight(battle, battle.Player.Hand.FirstOrDefault());
			}
		}

		/// <summary>
		/// The player's cards go on fighting while the hand is empty.
		/// </summary>
		static void FightOn(Battle battle)
		{
			while (battle.Winner == null && battle.Player.Hand.Count == 0)
			{
				Fight(battle, null);
			}
		}

		static JsonObject BattleData(Call call, Battle battle)
		{
			JsonObject data = new JsonObject
			{
				["battle_id"] = battle.Id, ["host_id"] = call.Player.UserId, ["host_is_attacker"] = 1,
				["attack_commander"] = battle.Player.Commander.CardId, ["defend_commander"] = battle.Enemy.Commander.CardId,
				["enemy_name"] = battle.EnemyName, ["enemy_id"] = "mission",
				["card_map"] = battle.CardMap.DeepClone(), ["turn"] = battle.Turns.DeepClone(),
				["attack_abilities"] = new JsonArray(Abilities().Select(a => (JsonNode)a["id"].GetValue<int>()).ToArray()),
				["defend_abilities"] = new JsonArray(), ["attack_power"] = battle.Power, ["defend_power"] = 0,
				["attack_power_config"] = new JsonObject { ["cap"] = PowerCap, ["rate"] = PowerRate },
				["defend_power_config"] = new JsonObject { ["cap"] = 0, ["rate"] = 0 }
			};
			if (battle.Winner != null)
			{
				data["winner"] = battle.Winner.Value ? 1 : 0;
			}
			return data;
		}

		/// <summary>
		/// startMission (mission_id): costs the mission's energy; a battle of the player's active
		/// deck against the mission's commander and deck (missions.xml).
		/// </summary>
		JsonObject StartMission(Call call)
		{
			Player player = call.Player;
			XmlElement mission = Element("missions.xml", "mission", call.IntArg("mission_id"));
			if (mission == null)
			{
				return Refused("No such mission");
			}
			int energy = Int(mission, "energy");
			if (player.Energy < energy)
			{
				return Refused("Not enough energy");
			}
			player.Energy -= energy;

			Battle battle = MissionBattle(call, mission);
			battle.MissionId = Int(mission, "id");
			return BattleReply(call, battle);
		}

		/// <summary>
		/// The player's battle of that id (host_id, battle_id), or null.
		/// </summary>
		static Battle FindBattle(Call call)
		{
			Battle battle = call.Player.Battle;
			return battle != null && battle.Id.ToString() == call.Arg("battle_id") && call.Arg("host_id") == call.Player.UserId ? battle : null;
		}

		/// <summary>
		/// playCard (host_id, battle_id, card_uid): the card must be in the player's hand.
		/// </summary>
		JsonObject PlayCard(Call call)
		{
			Battle battle = FindBattle(call);
			Fighter card = battle == null ? null : battle.Player.Hand.FirstOrDefault(f => f.Uid == call.IntArg("card_uid"));
			if (card == null || battle.Winner != null)
			{
				return Refused("That card cannot be played");
			}
			Fight(battle, card);
			FightOn(battle);
			return BattleReply(call, battle);
		}

		/// <summary>
		/// playAbility (host_id, battle_id, ability_id): costs the ability's power; Barrage strikes the
		/// enemy commander, from the player's commander. The player then still plays a card.
		/// </summary>
		JsonObject PlayAbility(Call call)
		{
			Battle battle = FindBattle(call);
			JsonNode ability = Abilities().FirstOrDefault(a => a["id"].GetValue<int>() == call.IntArg("ability_id"));
			if (battle == null || ability == null || battle.Winner != null || battle.Power < ability["cost"].GetValue<int>())
			{
				return Refused("That ability cannot be used");
			}
			battle.Power -= ability["cost"].GetValue<int>();
			JsonObject turn = NewTurn(battle);
			Add(turn, "abilities", new JsonObject { ["ability_id"] = ability["id"].GetValue<int>(), ["is_attacker"] = 1 });
			Hit(battle, battle.Player.Commander, battle.Enemy.Commander, 3, turn, "ability_actions");
			return BattleReply(call, battle);
		}

		/// <summary>
		/// Once a mission's battle has a winner, the mission's completion changes and a win's rewards are
		/// given: the mission's gold and cards, and one star for each goal met (star ids 1 to 3:
		/// a win, a win within the amount of turns, a win with the amount of cards on the field).
		/// </summary>
		JsonObject BattleReply(Call call, Battle battle)
		{
			Player player = call.Player;
			if (battle.Winner == true && battle.MissionId > 0)
			{
				XmlElement mission = Element("missions.xml", "mission", battle.MissionId);
				JsonObject completion;
				if (!player.Completions.TryGetValue(battle.MissionId, out completion))
				{
					player.Completions[battle.MissionId] = completion = new JsonObject { ["number"] = 0, ["complete"] = 0, ["star1"] = 0, ["star2"] = 0, ["star3"] = 0 };
				}
				completion["number"] = completion["number"].GetValue<int>() + 1;
				completion["complete"] = Math.Min(10, completion["complete"].GetValue<int>() + 1);
				foreach (XmlElement star in mission.SelectNodes("rewards/star"))
				{
					int amount = int.Parse(((XmlElement)star.SelectSingleNode("req")).GetAttribute("amount"));
					int id = Int(star, "id");
					bool met = id == 1 || id == 2 && battle.PlayerTurns <= amount || id == 3 && battle.Player.Field.Count >= amount;
					if (met)
					{
						completion["star" + id] = 1;
					}
				}
				battle.RewardGold = Int(mission, "rewards/gold");
				player.Gold += battle.RewardGold;
				foreach (XmlNode card in mission.SelectNodes("rewards/card"))
				{
					int id = int.Parse(card.InnerText);
					battle.RewardCards.Add(id);
					player.AddCard(id);
				}
			}
			return new JsonObject { ["battle_data"] = BattleData(call, battle), ["mission_completions"] = player.MissionCompletions() };
		}

		/// <summary>
		/// getBattleResults (host_id, battle_id): the outcome of a battle over, its gold and new
		/// cards, and the cards now owned.
		/// </summary>
		JsonObject GetBattleResults(Call call)
		{
			Battle battle = FindBattle(call);
			if (battle == null || battle.Winner == null)
			{
				return Refused("The battle is not over");
			}
			JsonObject data = BattleData(call, battle);
			data["rewards"] = new JsonArray(new JsonObject { ["gold"] = battle.RewardGold });
			return new JsonObject
			{
				["battle_data"] = data, ["user_cards"] = call.Player.UserCards(),
				["new_cards"] = new JsonArray(battle.RewardCards.Select(c => (JsonNode)c).ToArray())
			};
		}

		/// <summary>
		/// forfeitBattle (host_id, battle_id): the player loses the battle.
		/// </summary>
		JsonObject ForfeitBattle(Call call)
		{
			Battle battle = FindBattle(call);
			if (battle == null || battle.Winner != null)
			{
				return Refused("No battle to forfeit");
			}
			battle.Winner = false;
			return new JsonObject { ["battle_data"] = BattleData(call, battle) };
		}
	}
}
