/*
 * Turns one JSON reply from the game service into typed fields and, while parsing, pushes most of
 * them straight into the global Managers: player, deck, item, mission, guild, stats, card, raid
 * and conquest. Every section is optional. A missing key usually leaves its property null, while
 * Decks, Campaigns and newCards always become lists. The constructor runs the base parse first,
 * then fills fields and feeds managers in a fixed order. Only at the end does it hand this whole
 * object to the raid and conquest managers and the raw JSON to DispatchAPIResponse, so those see
 * every field already set. The parameterless constructor parses nothing.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;

public class APIResponse : GameServiceResponse
{
	public APIResponse()
	{
	}
	
	public APIResponse(JSONObject json) : base(json)
	{
		// Shared index into the keys array of whichever keyed JSON object is being walked; it is
		// reset before each such loop.
		int num = 0;

		// serverTime stays 0 when the reply has no time field.
		if (json.HasField("time"))
		{
			this.serverTime = json.ToJSONLong("time", 0L);
		}

		this.Banned = json.ToJSONBool("is_banned", false);
		// An absent toggle defaults to 1, so showCombatK is true unless the server sends some
		// other value.
		this.showCombatK = json.ToJSONInt("combat_k_toggle", 1) == 1;
		// Null when user_data is absent, in which case the player manager is not updated.
		this.userData = this.mapField<ServiceUserData>(json, "user_data");
		if (this.userData != null)
		{
			Managers.Player.UpdateUserData(this.userData);
		}
		if (json.HasField("user_cards"))
		{
			// user_cards is an object keyed by card ID, and its list and keys run in parallel, so
			// num must advance for every entry, skipped or not, to keep them aligned. Example:
			// keys ["12","40"] with the first value falsy adds one card, with ID 40. A non-numeric
			// key makes Convert.ToInt32 throw and ends the whole parse.
			this.cards = new List<ServiceCardData>();
			num = 0;
			JSONObject jSONObject = json.GetField("user_cards");
			foreach (JSONObject current in jSONObject.list)
			{
				if (current)
				{
					this.cards.Add(new ServiceCardData(Convert.ToInt32(jSONObject.keys[num]), current));
				}
				num++;
			}
		}
		// cards stays null when user_cards is absent. So the deck manager's inventory is only fed
		// when the reply carried cards, the server mode is initialized and ignoreUserCards is off.
		if (this.cards != null && ServerStatus.staticMode != ServerMode.UNINITIALIZED && ServerStatus.ignoreUserCards == false)
		{
			Managers.Deck.UpdateInventory(this.cards);
		}
		if (json.HasField("card_data"))
		{
			this.loadExtraCardData(json.GetField("card_data"));
		}
		// Always a list, even when user_decks is absent. If the deck manager is started, this
		// possibly empty list is still passed to UpdateDecks near the end.
		this.Decks = new List<ServiceDeckData>();
		if (json.HasField("user_decks"))
		{
			foreach (JSONObject current2 in json.GetField("user_decks").list)
			{
				if (current2)
				{
					this.Decks.Add(new ServiceDeckData(current2));
				}
			}
		}
		if (json.HasField("user_items"))
		{
			this.items = new List<ServiceItemData>();
			num = 0;
			JSONObject jSONObject2 = json.GetField("user_items");
			foreach (JSONObject current3 in jSONObject2.list)
			{
				// Items are kept when their Key is non-null, a different test from the truthiness
				// check used for cards; num still advances for each entry.
				if (current3.Key != null)
				{
					this.items.Add(new ServiceItemData(Convert.ToInt32(jSONObject2.keys[num]), current3));
				}
				num++;
			}
		}
		// Same gate as for cards, including ignoreUserCards, but feeding the item manager.
		if (this.items != null && ServerStatus.staticMode != ServerMode.UNINITIALIZED && ServerStatus.ignoreUserCards == false)
		{
			Managers.Item.UpdateInventory(this.items);
		}
		this.Campaigns = new List<ServiceCampaignData>();
		if (json.HasField("current_campaigns"))
		{
			JSONObject jSONObject3 = json.GetField("current_campaigns");
			foreach (JSONObject current4 in jSONObject3.list)
			{
				if (current4)
				{
					this.Campaigns.Add(new ServiceCampaignData(current4));
				}
			}
			// Campaigns reach the mission manager only when the field exists; otherwise it keeps
			// what it had.
			Managers.Mission.UpdateCampaigns(this.Campaigns);
		}
		this.newCards = new List<ServiceCardData>();
		// new_cards is a flat list of card IDs. Each ID becomes a single-quantity entry flagged
		// new, so an ID listed twice yields two entries. The mission manager's list is replaced
		// only when this parses to a non-null list.
		List<int> list = json.ToJSONIntList("new_cards");
		if (list != null)
		{
			foreach (int current5 in list)
			{
				ServiceCardData serviceCardData = new ServiceCardData();
				serviceCardData.CardID = current5;
				serviceCardData.Quantity = 1;
				serviceCardData.IsNew = true;
				this.newCards.Add(serviceCardData);
			}
			Managers.Mission.newCards = this.newCards;
		}
		this.allAbilities = json.ToJSONList<ServiceAbilityData>("abilities");
		this.myGuildData = this.mapField<ServiceGuildData>(json, "faction");
		this.profileData = this.mapField<ServiceProfileData>(json, "player_info");
		if (json.HasField("user_lfg"))
		{
			this.recruitsList = json.ToJSONList<ServiceGuildMemberData>("user_lfg");
		}
		// Only the first of these four keys found is used, checked in this order; any later ones
		// in the same reply are ignored.
		if (json.HasField("factions"))
		{
			this.guildList = json.ToJSONList<ServiceGuildData>("factions");
		}
		else if (json.HasField("previous_war_top_leaderboard"))
		{
			this.guildList = json.ToJSONList<ServiceGuildData>("previous_war_top_leaderboard");
		}
		else if (json.HasField("previous_raid_top_leaderboard"))
		{
			this.guildList = json.ToJSONList<ServiceGuildData>("previous_raid_top_leaderboard");
		}
		else if (json.HasField("previous_conquest_top_leaderboard"))
		{
			this.guildList = json.ToJSONList<ServiceGuildData>("previous_conquest_top_leaderboard");
		}
		if (json.HasField("faction_invites"))
		{
			this.guildInvites = json.ToJSONList<ServiceGuildData>("faction_invites");
		}

		if (json.HasField("faction_news"))
		{
			this.guildMessages = json.ToJSONList<ServiceGuildMessageData>("faction_news");
		}
		if (json.HasField("fortress_slots"))
		{
			this.fortressSlots = json.ToJSONList<ServiceFortressSlotData>("fortress_slots");
		}

		// new wars system
		if (json.HasField("active_war_event"))
		{
			// Map receives the whole reply rather than a sub-object, unlike faction_war just
			// below.
			this.warsEventData = new ServiceGuildWarsEventData();
			this.warsEventData.Map(json);
		}

		if (json.HasField("faction_war"))
		{
			this.guildWarData = new ServiceGuildWarData();
			this.guildWarData.Map(json.GetField("faction_war"));
		}
		
		if (json.HasField("faction_war_leaderboard"))
		{
			this.warLeaderboard = json.ToJSONList<ServiceGuildWarRankData>("faction_war_leaderboard");
		}
		if (json.HasField("faction_quests"))
		{
			this.guildQuestData = json.ToJSONList<ServiceGuildQuestData>("faction_quests");
			// The guild manager is given this same list instance, not a copy.
			Managers.Guild.guildQuestData = this.guildQuestData;
		}

		if( json.HasField( "raid_info" ) )
		{
			this.currentRaidStatus = json.ToJSONList<ServiceRaidStatusData>( "raid_info" );
		}
		if (json.HasField("current_raids"))
		{
			this.currentRaids = json.ToJSONList<ServiceRaidEventData>("current_raids");
		}

		
		if (json.HasField("raid_leaderboard"))
		{
			this.raidLeaderboard = new List<ServiceRaidRankInfo>();
			JSONObject leaders = json.GetField("raid_leaderboard");
			foreach (JSONObject leader in leaders.list)
			{
				// Each entry is mapped and then has isGuild forced to true, whatever Map set.
				ServiceRaidRankInfo rankInfo = new ServiceRaidRankInfo();
				rankInfo.Map(leader);
				rankInfo.isGuild = true;
				raidLeaderboard.Add(rankInfo);
			}
			
		}

		// conquest stuff
		if (json.HasField("conquest_data"))
		{
			this.conquestEvent = new ServiceConquestEventData(json.GetField("conquest_data"));
		}

		if (json.HasField("conquest_zone_data"))
		{
			this.conquestZoneData = new ServiceConquestZoneData(json.GetField("conquest_zone_data"));
		}

		// All five leaderboard keys write conquestRanks, so when several are present the last one
		// checked wins. The order of precedence is zone influence, then zone top, then influence,
		// then top, then the plain leaderboard.
		if (json.HasField("conquest_leaderboard"))
		{
			this.conquestRanks = new ServiceRankingBoardData(json.GetField("conquest_leaderboard"));
		}

		if (json.HasField("conquest_top_leaderboard"))
		{
			this.conquestRanks = new ServiceRankingBoardData(json.GetField("conquest_top_leaderboard"));
		}

		if (json.HasField("conquest_influence_leaderboard"))
		{
			this.conquestRanks = new ServiceRankingBoardData(json.GetField("conquest_influence_leaderboard"));
		}

		if (json.HasField("conquest_zone_top_leaderboard"))
		{
			this.conquestRanks = new ServiceRankingBoardData(json.GetField("conquest_zone_top_leaderboard"));
		}

		if (json.HasField("conquest_zone_influence_leaderboard"))
		{
			this.conquestRanks = new ServiceRankingBoardData(json.GetField("conquest_zone_influence_leaderboard"));
		}

		if (json.HasField("hunting_targets"))
		{
			// Rivals are collected as the DataObject base type before they go to the stats
			// manager.
			List<DataObject> targets = new List<DataObject>();
			foreach (JSONObject t in json.GetField("hunting_targets").list)
			{
				targets.Add(new ServiceRivalData(t));
			}
			Managers.Stats.UpdateRivals(targets);
		}
		// MaxDecks and MaxEnergy stay 0, and their managers are untouched, when these fields are
		// absent.
		if (json.HasField("max_decks_available"))
		{
			this.MaxDecks = json.ToJSONInt("max_decks_available", 6);
			Managers.Deck.MaxDecks = this.MaxDecks;
		}
		if (json.HasField("max_energy"))
		{
			this.MaxEnergy = json.ToJSONInt("max_energy", 0);
			Managers.Player.UpdateMaxEnergy(this.MaxEnergy);
		}
		// These updates wait until every field is parsed, and each runs only if its manager has
		// started. The raid and conquest managers get this whole response, so they can read any
		// section.
		if (Managers.Deck.Status == TManagerStatus.Started)
		{
			Managers.Deck.UpdateDecks(this.Decks);
		}
		if (Managers.Raid.Status == TManagerStatus.Started)
		{
			Managers.Raid.updateData(this);
		}
		if (Managers.Conquest.Status == TManagerStatus.Started)
		{
			Managers.Conquest.updateData(this);
		}
		// The raw JSON goes to the generic dispatcher last, after all typed updates.
		DorvaDex.AbstractManagers.DispatchAPIResponse(json);
	}

	
	public long serverTime { get; set; }
	
	public ServiceUserData userData { get; set; }
	
	/// <summary>
	/// Null when user_cards was absent, unlike Decks, which is always a list.
	/// </summary>
	public List<ServiceCardData> cards { get; set; }
	
	public List<ServiceDeckData> Decks { get; set; }
	
	public List<ServiceItemData> items { get; set; }

	public ServiceProfileData profileData { get; set; }
	
	/// <summary>
	/// Filled only by loadExtraCardData; null when card_data was absent.
	/// </summary>
	public List<Tyrant.Data.Card> extraCards { get; set; }
	
	public List<ServiceCampaignData> Campaigns { get; private set; }
	
	public List<ServiceCardData> newCards { get; private set; }
	
	public List<ServiceAbilityData> allAbilities { get; private set; }
	
	public ServiceGuildData myGuildData { get; set; }
	
	public ServiceGuildWarData guildWarData { get; set; }
	
	public ServiceGuildWarsEventData warsEventData { get; set; }

	public List<ServiceGuildData> guildList { get; set; }

	public List<ServiceGuildData> guildInvites { get; set; }
	
	public List<ServiceFortressSlotData> fortressSlots { get; set; }
	
	public List<ServiceGuildMemberData> recruitsList { get; set; }
	
	public List<ServiceGuildMessageData> guildMessages { get; set; }
	
	public List<ServiceGuildWarRankData> warLeaderboard { get; set; }
	
	public List<ServiceGuildQuestData> guildQuestData { get; set; }
	
	public List<ServiceRaidEventData> currentRaids { get; private set; }
	
	public List<ServiceRaidStatusData> currentRaidStatus { get; private set; }
	
	public List<ServiceRaidRankInfo> raidLeaderboard { get; private set; }

	public ServiceConquestEventData conquestEvent { get; private set; }

	public ServiceConquestZoneData conquestZoneData { get; private set; }

	/// <summary>
	/// Holds whichever conquest leaderboard was parsed last.
	/// </summary>
	public ServiceRankingBoardData conquestRanks { get; private set; }

	public bool showCombatK { get; set; }
	
	public bool Banned { get; set; }
	
	public int MaxEnergy { get; set; }
	
	public int MaxDecks { get; set; }
	
	/// <summary>
	/// Builds Card objects from each truthy entry of card_data, with missing numbers reading as 0
	/// and names and pictures as empty strings. The list is stored on this response even when the
	/// card manager is missing or not started, but it is registered with that manager only when it
	/// has started.
	/// </summary>
	private void loadExtraCardData(JSONObject cardData)
	{
		this.extraCards = new List<Tyrant.Data.Card>();
		foreach (JSONObject current in cardData.list)
		{
			if (current)
			{
				Tyrant.Data.Card card = new Tyrant.Data.Card();
				card.Attack = current.ToJSONInt("attack", 0);
				card.CardSet = current.ToJSONInt("set", 0);
				card.Cost = current.ToJSONInt("cost", 0);
				card.FortressType = current.ToJSONInt("fortress_type", 0);
				card.FusionLevel = current.ToJSONInt("fusion_level", 0);
				card.GoldCost = current.ToJSONInt("gold_sell_value", 0);
				card.GuildPointCost = current.ToJSONInt("gp_cost", 0);
				card.Health = current.ToJSONInt("health", 0);
				card.ID = current.ToJSONInt("id", 0);
				card.Level = current.ToJSONInt("level", 0);
				card.Name = current.ToJSONString("name", string.Empty);
				// Falls back to the ID read above, so ID must be set before this line. Example: an
				// entry with id 500 and no base_card gets ParentID 500.
				card.ParentID = current.ToJSONInt("base_card", card.ID);
				card.UpgradeParentID = current.ToJSONInt("prev_card", 0);
				card.Picture = current.ToJSONString("picture", string.Empty);
				// An absent rarity reads as 1 rather than 0.
				card.Rarity = current.ToJSONInt("rarity", 1);
				card.Skills = this.GetSkills(current.GetField("skill"));
				card.TotalUpgrades = current.ToJSONInt("num_upgrades", 0);
				card.Type = current.ToJSONInt("type", 0);
				this.extraCards.Add(card);
			}
		}
		if (Managers.Card != null && Managers.Card.Status == TManagerStatus.Started)
		{
			Managers.Card.addCardData(this.extraCards);
		}
	}
	
	/// <summary>
	/// Returns an empty list rather than null when jSkills is falsy, so every card gets a non-null
	/// Skills list. Falsy entries inside are skipped.
	/// </summary>
	private List<Tyrant.Data.CardSkill> GetSkills(JSONObject jSkills)
	{
		if (!jSkills)
		{
			return new List<Tyrant.Data.CardSkill>();
		}
		int num = 0;
		// Capacity is the raw entry count, which can exceed the final size when entries are
		// skipped.
		List<Tyrant.Data.CardSkill> list = new List<Tyrant.Data.CardSkill>(jSkills.list.Count);
		foreach (JSONObject current in jSkills.list)
		{
			if (current)
			{
				Tyrant.Data.CardSkill cardSkill = new Tyrant.Data.CardSkill();
				cardSkill.SkillID = current.ToJSONString("id", string.Empty);
				cardSkill.S = current.ToJSONString("s", string.Empty);
				cardSkill.All = current.ToJSONInt("all", 0);
				cardSkill.X = current.ToJSONInt("x", 0);
				cardSkill.Y = current.ToJSONInt("y", 0);
				cardSkill.C = current.ToJSONInt("c", 0);
				list.Add(cardSkill);
			}
			num++;
		}
		return list;
	}
	
	/// <summary>
	/// Returns null when the field is absent; otherwise it creates a T and lets its Map fill it
	/// from that sub-object.
	/// </summary>
	private T mapField<T>(JSONObject json, string field) where T : ServiceData, new()
	{
		if (json.HasField(field))
		{
			T result = Activator.CreateInstance<T>();
			result.Map(json.GetField(field));
			return result;
		}
		return (T)((object)null);
	}
}
