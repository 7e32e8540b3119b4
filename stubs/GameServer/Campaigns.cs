// Stand-in for the game server: timed campaigns (startCampaign, setCampaignDeck, fightCampaignBattle)
// and the players' current_campaigns. Not the real server; written from what the client sends and
// reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// A player's run of a campaign: the difficulty chosen (level, 1 to 3), the highest one
	/// completed, the battles won in this run (-1 before a run starts), the squad (commander and
	/// deck), the copies brought along (deck and reserves) and those lost in battle.
	/// </summary>
	public class CampaignRun
	{
		public int Level;
		public int LevelCompleted;
		public int Progress = -1;
		public int Commander;
		public Dictionary<int, int> Deck = new Dictionary<int, int>();
		public Dictionary<int, int> Brought = new Dictionary<int, int>();
		public Dictionary<int, int> Lost = new Dictionary<int, int>();
	}

	public partial class Player
	{
		/// <summary>
		/// Campaign id to the player's run of it.
		/// </summary>
		public Dictionary<int, CampaignRun> Campaigns = new Dictionary<int, CampaignRun>();
	}

	public partial class Server
	{
		/// <summary>
		/// The one campaign: three battles against the Warlord and two Scouts, at location 1; a week
		/// left. Each difficulty rewards one card.
		/// </summary>
		public const int CampaignId = 1;
		public const int CampaignEnergy = 2;
		public const int CampaignBattles = 3;
		static readonly int[] CampaignEnemyDeck = { 3, 3 };
		static readonly int[] CampaignRewardCards = { 3, 4, 6 };
		readonly long _campaignStart = Now - 3600;

		void RegisterCampaigns()
		{
			_messages["startCampaign"] = StartCampaign;
			_messages["setCampaignDeck"] = SetCampaignDeck;
			_messages["fightCampaignBattle"] = FightCampaignBattle;
		}

		static CampaignRun Run(Player player)
		{
			CampaignRun run;
			if (!player.Campaigns.TryGetValue(CampaignId, out run))
			{
				player.Campaigns[CampaignId] = run = new CampaignRun();
			}
			return run;
		}

		/// <summary>
		/// A deck as the client sends it: {"cardId":"copies",...}.
		/// </summary>
		static Dictionary<int, int> DeckCards(string text)
		{
			Dictionary<int, int> cards = new Dictionary<int, int>();
			foreach (KeyValuePair<string, JsonNode> card in JsonNode.Parse(text.Length > 0 ? text : "{}").AsObject())
			{
				cards[int.Parse(card.Key)] = int.Parse(card.Value.ToString());
			}
			return cards;
		}

		/// <summary>
		/// current_campaigns: the campaign as the player sees it, with the squad once a run started.
		/// </summary>
		public JsonArray CurrentCampaigns(Player player)
		{
			CampaignRun run = Run(player);
			JsonObject rewards = new JsonObject();
			for (int level = 1; level <= 3; level++)
			{
				rewards[level.ToString()] = new JsonObject
				{
					["card"] = new JsonObject { [CampaignRewardCards[level - 1].ToString()] = new JsonObject { ["amount"] = 1, ["collected"] = run.LevelCompleted >= level ? 1 : 0 } },
					["pack"] = new JsonObject(),
					["mini_pack"] = new JsonObject()
				};
			}
			JsonObject commanders = new JsonObject();
			for (int battle = 1; battle <= CampaignBattles; battle++)
			{
				commanders[battle.ToString()] = 1001;
			}
			JsonObject campaign = new JsonObject
			{
				["id"] = CampaignId, ["name"] = "Siege of the Outpost", ["desc"] = "Break the Warlord's hold on the outpost.",
				["level_desc"] = "Normal, Heroic and Mythic: each stronger, each richer.",
				["start_time"] = _campaignStart, ["end_time"] = _campaignStart + 7 * 24 * 3600,
				["energy"] = CampaignEnergy, ["location_id"] = 1, ["x"] = 200, ["y"] = 300,
				["level"] = run.Level, ["level_completed"] = run.LevelCompleted, ["progress"] = run.Progress,
				["max_progress"] = CampaignBattles, ["max_reserves"] = 3,
				["enemy"] = new JsonObject { ["card_id"] = 1001, ["desc"] = "The Warlord holds the outpost." },
				["progress_commanders"] = commanders, ["rewards"] = rewards
			};
			if (run.Progress >= 0)
			{
				JsonObject deck = new JsonObject();
				foreach (KeyValuePair<int, int> card in run.Deck.Where(c => c.Value > 0))
				{
					deck[card.Key.ToString()] = card.Value.ToString();
				}
				campaign["deck"] = new JsonObject { ["commander_id"] = run.Commander, ["dominion_id"] = 0, ["cards"] = deck };
				JsonObject cards = new JsonObject();
				foreach (KeyValuePair<int, int> card in run.Brought)
				{
					cards[card.Key.ToString()] = new JsonObject
					{
						["card_id"] = card.Key, ["number"] = card.Value, ["num_lost"] = run.Lost.TryGetValue(card.Key, out int lost) ? lost : 0
					};
				}
				campaign["cards"] = cards;
			}
			return new JsonArray(campaign);
		}

		/// <summary>
		/// startCampaign (campaign_id, difficulty, commander_id, cards, reserves): costs the
		/// campaign's energy and starts a run with that squad.
		/// </summary>
		JsonObject StartCampaign(Call call)
		{
			Player player = call.Player;
			if (call.IntArg("campaign_id") != CampaignId)
			{
				return Refused("No such campaign");
			}
			if (player.Energy < CampaignEnergy)
			{
				return Refused("Not enough energy");
			}
			player.Energy -= CampaignEnergy;
			CampaignRun run = Run(player);
			run.Level = call.IntArg("difficulty");
			run.Progress = 0;
			run.Commander = call.IntArg("commander_id");
			run.Deck = DeckCards(call.Arg("cards"));
			run.Brought = new Dictionary<int, int>(run.Deck);
			foreach (KeyValuePair<int, int> card in DeckCards(call.Arg("reserves")))
			{
				run.Brought[card.Key] = (run.Brought.TryGetValue(card.Key, out int copies) ? copies : 0) + card.Value;
			}
			run.Lost.Clear();
			return new JsonObject { ["current_campaigns"] = CurrentCampaigns(player) };
		}

		/// <summary>
		/// setCampaignDeck (campaign_id, cards): the running campaign's new deck.
		/// </summary>
		JsonObject SetCampaignDeck(Call call)
		{
			CampaignRun run = Run(call.Player);
			if (call.IntArg("campaign_id") != CampaignId || run.Progress < 0)
			{
				return Refused("The campaign has not started");
			}
			run.Deck = DeckCards(call.Arg("cards"));
			return new JsonObject { ["current_campaigns"] = CurrentCampaigns(call.Player) };
		}

		/// <summary>
		/// fightCampaignBattle (campaign_id): the run's next battle, fought whole, the squad playing
		/// its first card each turn. A deck card that dies is lost to the run. A win moves the run on;
		/// the last one completes the difficulty, gives its reward card and ends the run.
		/// </summary>
		JsonObject FightCampaignBattle(Call call)
		{
			Player player = call.Player;
			CampaignRun run = Run(player);
			if (call.IntArg("campaign_id") != CampaignId || run.Progress < 0)
			{
				return Refused("The campaign has not started");
			}
			Battle battle = NewBattle(call, run.Commander, Copies(run.Deck), 1001, CampaignEnemyDeck);
			List<Fighter> fighters = battle.Player.Hand.Concat(battle.Player.Deck).ToList();
			FightWhole(battle);
			foreach (Fighter dead in fighters.Where(f => f.Health <= 0))
			{
				run.Deck[dead.CardId]--;
				run.Lost[dead.CardId] = (run.Lost.TryGetValue(dead.CardId, out int lost) ? lost : 0) + 1;
			}
			if (battle.Winner == true && ++run.Progress == CampaignBattles)
			{
				run.LevelCompleted = Math.Max(run.LevelCompleted, run.Level);
				int reward = CampaignRewardCards[run.Level - 1];
				player.AddCard(reward);
				battle.RewardCards.Add(reward);
				run.Progress = -1;
			}
			JsonObject data = BattleData(call, battle);
			data["rewards"] = new JsonArray();
			return new JsonObject
			{
				["battle_data"] = data, ["current_campaigns"] = CurrentCampaigns(player), ["user_cards"] = player.UserCards(),
				["new_cards"] = new JsonArray(battle.RewardCards.Select(c => (JsonNode)c).ToArray())
			};
		}
	}
}
