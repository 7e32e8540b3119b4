// Stand-in for the game server: the answers to the api.php messages. Not the real server; written
// from what the client sends and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
	public partial class Server
	{
		int _nextUserId = 1001;
		readonly Random _random = new Random();
		readonly Dictionary<string, XmlDocument> _data = new Dictionary<string, XmlDocument>();

		/// <summary>
		/// Message name to handler. A handler returns the reply's own fields; Api adds the common
		/// part. A message not listed (recordEvent, setDeviceToken...) gets the common part alone;
		/// every request is kept in Events.
		/// </summary>
		void RegisterMessages()
		{
			_messages["getUserAccount"] = GetUserAccount;
			_messages["init"] = Init;
			_messages["update"] = Init;
			_messages["getCardData"] = GetCardData;
			_messages["setUserFlag"] = SetUserFlag;
			_messages["verifyPurchase"] = VerifyPurchase;
			RegisterArena();
			RegisterBattles();
			RegisterCampaigns();
			RegisterHome();
			RegisterAnnouncements();
			RegisterAchievements();
			RegisterStore();
			RegisterUpgrades();
			RegisterGuilds();
			RegisterGuildEvents();
		}

		/// <summary>
		/// A real-money receipt is refused unless it carries the signature of the Google billing stand-in,
		/// which gives it only when a test set it to pay; a paid one gives its product (Store.cs).
		/// </summary>
		JsonObject VerifyPurchase(Call call)
		{
			if (call.Arg("signature") == "billing-stand-in")
			{
				return CreditPurchase(call);
			}
			return Refused("Receipt refused");
		}

		/// <summary>
		/// The stored account when user_id and password match one, otherwise a new account whose
		/// credentials go back as new_user/new_password.
		/// </summary>
		JsonObject GetUserAccount(Call call)
		{
			// new_syncode and platform_link are left out, as are new_user/new_password for a known
			// account: the client reads an empty string field as "0" (JSONUtils.ToJSONString), and a
			// non-empty platform_link opens the "use existing profile?" popup.
			JsonObject reply = new JsonObject();
			Player player;
			if (!(call.UserId.Length > 0 && _players.TryGetValue(call.UserId, out player) && player.Password == call.Arg("password")))
			{
				player = NewPlayer();
				reply["new_user"] = player.UserId;
				reply["new_password"] = player.Password;
			}
			call.Player = player;
			reply["tutorial_file"] = TutorialFile(player);
			reply["mission_file"] = "missions.xml";
			reply["cards_file"] = "cards.xml";
			reply["user_cards"] = player.UserCards();
			reply["user_decks"] = player.UserDecks();
			return reply;
		}

		Player NewPlayer()
		{
			string userId;
			do
			{
				userId = (_nextUserId++).ToString();
			}
			while (_players.ContainsKey(userId));
			Player player = new Player(userId, Guid.NewGuid().ToString("N").Substring(0, 16));
			_players[userId] = player;
			return player;
		}

		/// <summary>
		/// init (and update): the player's cards, decks, items and limits.
		/// </summary>
		JsonObject Init(Call call)
		{
			Player player = call.Player ?? (call.Player = NewPlayer());
			return EventFields(call, Announce(player, GuildFields(player, new JsonObject
			{
				["is_banned"] = false,
				["client_version"] = ClientVersion,
				["user_cards"] = player.UserCards(),
				["user_decks"] = player.UserDecks(),
				["user_items"] = player.UserItems(),
				["buyback_data"] = player.BuybackData(),
				["dominion_level_data"] = DominionLevelData(),
				["user_achievements"] = UserAchievements(player),
				["news"] = NewsJson(),
				["arena_battle_info"] = player.ArenaBattleInfo(),
				["latest_reports"] = player.LatestReports(),
				["max_energy"] = player.MaxEnergy,
				["max_stamina"] = player.MaxStamina,
				["max_battle_energy"] = player.MaxBattleEnergy,
				["max_decks_available"] = 3,
				["wb_energy_cost"] = EnergyRefillCost,
				["wb_stamina_cost"] = 10,
				["wb_battle_energy_cost"] = 10,
				["wb_shield_cost"] = 20,
				["wb_fortress_repair_cost"] = FortressRepairCost,
				["store_packs"] = StorePacks(),
				["store_promos"] = StorePromos(player),
				["tutorial_file"] = TutorialFile(player),
				["mission_file"] = "missions.xml",
				["asset_bundles"] = AssetBundles(),
				["bundle_index"] = BundleIndex(),
				["mission_completions"] = player.MissionCompletions(),
				["current_campaigns"] = CurrentCampaigns(player),
				["abilities"] = Abilities()
			})), true);
		}

		/// <summary>
		/// The tutorial file for the player's progress: tutorial1.xml until the player finished its
		/// tutorial (the client sets the flag tutorial_home), then tutorial2.xml, without tutorials.
		/// </summary>
		static string TutorialFile(Player player)
		{
			return player.Flags.ContainsKey("tutorial_home") ? "tutorial2.xml" : "tutorial1.xml";
		}

		/// <summary>
		/// card_data: each card of cards.xml keyed by id, its child elements as fields (integers as
		/// numbers) and its skill elements as "skill":[{attributes}]. Empty values are left out: the
		/// client would read "" as "0".
		/// </summary>
		JsonObject GetCardData(Call call)
		{
			XmlDocument doc = LoadData("cards.xml");
			JsonObject cards = new JsonObject();
			foreach (XmlElement card in doc.DocumentElement.SelectNodes("card"))
			{
				JsonObject fields = new JsonObject();
				JsonArray skills = new JsonArray();
				foreach (XmlNode child in card.ChildNodes)
				{
					XmlElement element = child as XmlElement;
					if (element == null) continue;
					if (element.Name == "skill")
					{
						JsonObject skill = new JsonObject();
						foreach (XmlAttribute attribute in element.Attributes)
						{
							if (attribute.Value.Length > 0) skill[attribute.Name] = Value(attribute.Value);
						}
						skills.Add(skill);
					}
					else if (element.InnerText.Length > 0)
					{
						fields[element.Name] = Value(element.InnerText);
					}
				}
				fields["skill"] = skills;
				cards[card.SelectSingleNode("id").InnerText] = fields;
			}
			return new JsonObject { ["card_data"] = cards };
		}

		static JsonNode Value(string text)
		{
			int number;
			return int.TryParse(text, out number) ? JsonValue.Create(number) : JsonValue.Create(text);
		}

		/// <summary>
		/// setUserFlag (flag, value): kept in the player's Flags.
		/// </summary>
		JsonObject SetUserFlag(Call call)
		{
			if (call.Player != null)
			{
				call.Player.Flags[call.Arg("flag")] = call.Arg("value");
			}
			return new JsonObject();
		}

		/// <summary>
		/// A refusal: result false with the message the client shows.
		/// </summary>
		static JsonObject Refused(string message)
		{
			return new JsonObject { ["result"] = false, ["result_message"] = new JsonArray(message) };
		}

		/// <summary>
		/// The data file, read once: nothing changes the files or the documents.
		/// </summary>
		XmlDocument LoadData(string file)
		{
			string path = Path.Combine(DataRoot, file);
			XmlDocument doc;
			if (!_data.TryGetValue(path, out doc))
			{
				doc = new XmlDocument();
				doc.Load(path);
				_data[path] = doc;
			}
			return doc;
		}

		/// <summary>
		/// The element of a data file whose id is the given one, or null.
		/// </summary>
		XmlElement Element(string file, string tag, int id)
		{
			return LoadData(file).DocumentElement.SelectNodes(tag).Cast<XmlElement>().FirstOrDefault(e => e.SelectSingleNode("id").InnerText == id.ToString());
		}

		/// <summary>
		/// The whole number at the path under node; 0 when absent.
		/// </summary>
		static int Int(XmlNode node, string path)
		{
			XmlNode child = node.SelectSingleNode(path);
			int value;
			return child != null && int.TryParse(child.InnerText, out value) ? value : 0;
		}
	}
}
