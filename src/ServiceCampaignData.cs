/*
 * Builds a campaign view from one server JSON object: scalar settings and map position, progress
 * per commander, the enemy card and its combat background, the player's deck, and reward lists per
 * change level. Reserves and Killed come from comparing the top-level owned cards against the
 * deck, so Commander and Cards must be read first in the same deck block. Cards, Reserves and
 * Killed are created only when a deck key is present and stay null otherwise.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;


public class ServiceCampaignData : ServiceData {

	public ServiceCampaignData() 
	{}

	public int ID { get; private set; }
	public string Name { get; private set; }
	public string Desc { get; private set; }
	public string LevelDesc { get; private set; }
	public string WebBanner { get; private set; }
	public string webLink { get; private set; }
	public long EndTime { get; private set; }
	public long StartTime { get; private set; }
	public int Energy { get; private set; }
	public int Location { get; private set; }
	public int XPos { get; private set; }
	public int YPos { get; private set; }
	public int Level { get; private set; }
	public int LevelCompleted { get; private set; }
	public int Progress { get; private set; }
	public int MaxProgress { get; private set; }
	public int MaxReserves { get; private set; }
	public int EnemyCard { get; private set; }
	public string EnemyDesc { get; private set; }
	public string CombatBG { get; private set; }
	public int CombatBundle { get; private set; }
	public List<ServiceEventRewardData>[] Rewards { get; private set; }
	public Dictionary<int, int> ProgressCommanders { get; private set; }
	public int Commander {get; private set; }
	public int Dominion {get; private set; }
	public List<ServiceCardData> Cards { get; private set; }
	public List<ServiceCardData> Reserves { get; private set; }
	public List<ServiceCardData> Killed { get; private set; }
	/// <summary>
	/// Progress defaults to -1 when absent, so a campaign with no progress key reports not started,
	/// while a progress of 0 counts as started.
	/// </summary>
	public bool HasStarted { get { return Progress >= 0; } }

	public ServiceCampaignData(JSONObject json)
	{
		Map(json);
	}

	public override void Map (JSONObject json)
	{
		base.Map (json);
		ID = json.ToJSONInt ("id");
		Name = json.ToJSONString ("name");
		Desc = json.ToJSONString ("desc");
		LevelDesc = json.ToJSONString ("level_desc");
		WebBanner = json.ToJSONString ("web_banner");
		webLink = json.ToJSONString ("web_link");
		EndTime = json.ToJSONLong ("end_time");
		StartTime = json.ToJSONLong ("start_time");
		Energy = json.ToJSONInt ("energy");
		Location = json.ToJSONInt ("location_id");
		XPos = json.ToJSONInt ("x");
		YPos = json.ToJSONInt ("y");
		Level = json.ToJSONInt ("level");
		LevelCompleted = json.ToJSONInt ("level_completed");
		Progress = json.ToJSONInt ("progress", -1);
		MaxProgress = json.ToJSONInt ("max_progress");
		MaxReserves = json.ToJSONInt ("max_reserves");
		// Turns JSON-escaped backslash-slash pairs in the link into plain slashes.
		webLink = webLink.Replace("\\/", "/");

		ProgressCommanders = new Dictionary<int, int>();
		if(json.HasField("progress_commanders")) {
			var jsonPCS = json.GetField("progress_commanders");
			foreach(var jsonPC in jsonPCS.list) {
				// Each key is parsed as an int and maps to the node's own int value, so "42": 7
				// stores 42 -> 7; a non-numeric key throws from Convert.ToInt32.
				ProgressCommanders[Convert.ToInt32(jsonPC.Key)] = jsonPC.OwnToJSONInt();
			}
		}

		if (json.HasField ("enemy")) {
			var jsonEnemy = json.GetField("enemy");
			EnemyCard = jsonEnemy.ToJSONInt("card_id");
			EnemyDesc = jsonEnemy.ToJSONString("desc");
			if(jsonEnemy.HasField("combat_bg")) {
				var jsonCombatBG = jsonEnemy.GetField("combat_bg");
				CombatBG = jsonCombatBG.ToJSONString("name");
				CombatBundle = jsonCombatBG.ToJSONInt("asset_bundle");
			}
		}

		if (json.HasField("deck")) {
			var jsonDeck = json.GetField("deck");
			Commander = jsonDeck.ToJSONInt("commander_id");
			Dominion = jsonDeck.ToJSONInt("dominion_id");

			Cards = new List<ServiceCardData>();
			int idx = 0;
			var jsonCards = jsonDeck.GetField("cards");
			// The deck's cards object maps card ID keys to quantity strings, and idx walks the
			// keys alongside the list so each value pairs with its key: "1001": "2" adds card 1001
			// with quantity 2.
			if (jsonCards != null && jsonCards.keys.Count > 0) {
				foreach(var jsonCard in jsonCards.list) {
					ServiceCardData cardData = new ServiceCardData();
					cardData.CardID = Convert.ToInt32(jsonCards.keys[idx].ToString());
					cardData.Quantity = Convert.ToInt32(jsonCard.str);
					Cards.Add(cardData);
					idx++;
				}
			}

			Reserves = new List<ServiceCardData>();
			Killed = new List<ServiceCardData>();
			// Reserves and Killed come from the top-level cards list, not the deck, so jsonCards
			// is reused here for a different node.
			jsonCards = json.GetField("cards");
			if (jsonCards != null && jsonCards.keys.Count > 0) {
				foreach(var jsonCard in jsonCards.list) {
					int cardID = jsonCard.ToJSONInt("card_id");
					int numOwned = jsonCard.ToJSONInt("number");
					int numLost = jsonCard.ToJSONInt("num_lost");
					// The reserve count is owned minus lost minus deck copies: number 5, num_lost
					// 1 and 2 copies in the deck leave 2 reserves and 1 killed.
					numOwned = numOwned - numLost;
					
					// Zeroing here keeps the commander out of Reserves, but lost commander copies
					// still go to Killed because numLost is untouched.
					if (cardID == this.Commander) {
						numOwned = 0;
					}
					
					foreach(ServiceCardData cardData in Cards) {
						if (cardData.CardID == cardID) {
							numOwned = numOwned - cardData.Quantity;
						}
					}
					
					if (numOwned > 0) {
						ServiceCardData cardData = new ServiceCardData();
						cardData.CardID = cardID;
						cardData.Quantity = numOwned;
						Reserves.Add(cardData);
					}
					
					// Lost copies are listed separately and marked locked, whether or not any
					// reserves remain.
					if (numLost > 0) {
						ServiceCardData cardData = new ServiceCardData();
						cardData.CardID = cardID;
						cardData.Quantity = numLost;
						cardData.isLocked = true;
						Killed.Add(cardData);
					}
				}
			}
		}

		// Rewards has one slot for each change level. Keys must be 1 to 3, because key k fills
		// slot k-1. A missing rewards, card, pack or mini_pack field reads as an empty node.
		Rewards = new List<ServiceEventRewardData>[3];
		json.TryGetField("rewards", out JSONObject rwds);
		foreach(JSONObject jsonRewards in rwds.list) {
			var lst = new List<ServiceEventRewardData>();
			var changeLevel = Convert.ToInt32(jsonRewards.Key);
			Rewards[changeLevel-1] = lst;

			// Each change level's list holds cards first, then packs, then mini packs, each mapped
			// by MapCampaignReward with the change level and kind code 1, 2 or 3.
			jsonRewards.TryGetField("card", out JSONObject jsonCards);
			foreach(JSONObject jsonCard in jsonCards.list) {
				var reward = new ServiceEventRewardData();
				reward.MapCampaignReward(jsonCard, changeLevel, 1);
				lst.Add(reward);
			}
		
			jsonRewards.TryGetField("pack", out JSONObject jsonPacks);
			foreach(JSONObject jsonPack in jsonPacks.list) {
				var reward = new ServiceEventRewardData();
				reward.MapCampaignReward(jsonPack, changeLevel, 2);
				lst.Add(reward);
			}
			
			jsonRewards.TryGetField("mini_pack", out JSONObject jsonMiniPacks);
			foreach(JSONObject jsonMiniPack in jsonMiniPacks.list) {
				var reward = new ServiceEventRewardData();
				reward.MapCampaignReward(jsonMiniPack, changeLevel, 3);
				lst.Add(reward);
			}
		}
	}
}
