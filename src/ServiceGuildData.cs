/*
 * Maps guild, guild quest and guild war JSON into read-only model objects. ServiceGuildData reads
 * a guild with its members, battlegrounds, active effect and faction inventories. The war classes
 * read one war with both sides' members and fortress slots, a ranking row, and the season-wide war
 * event with its reward tiers and the user's own standing. Each Map calls base.Map before reading
 * its own keys, and nested lists are built either through ToJSONList or by constructing and
 * mapping each entry by hand. Member and reward lists are sorted right after mapping.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class ServiceGuildData : ServiceData{
	public ServiceGuildData(){}
	
	public string guild_id{get; private set;}
	public string name{get; private set;}
	public string leader_id{get; private set;}
	public string leaderName {get;private set;}
	public int numMembers{get; private set;}
	public int maxMembers{get;private set;}
	public int rank{get;private set;}
	public int totalRating{get;private set;}
	public int guildPoints{get;private set;}
	public int GPcost {get;private set;}
	public int fortressSlotHealth {get; private set;}
	public int recruitmentStatus{get;set;}
	public int minLevel {get;set;}
	public int maxLevel {get;private set;}
	public string message{get;private set;}
	public List<ServiceGuildMemberData> members {get;private set;}
	public List<ServiceGuildBattlegroundData> battlegrounds {get;private set;}
	public int activeBGE {get;private set;}
	public long activeBGEend {get;private set;}
	public int supplyItem {get; private set;}
	public int rankType {get;private set;}
	/// <summary>
	/// Maps card id to number owned, and factionItems below maps item id to quantity; both are
	/// rebuilt on each Map from the faction_cards and faction_items objects.
	/// </summary>
	public Dictionary<int, int> factionCards {get;set;}
	public Dictionary<int, int> factionItems {get;set;}

	
	public override void Map(JSONObject json){
		base.Map(json);    
		JSONObject data = json;
		////save it out
		guild_id = JSONUtils.ToJSONString(data,"faction_id",string.Empty);
		name = JSONUtils.ToJSONString(data,"name",string.Empty);
		leader_id = JSONUtils.ToJSONString(data,"leader_id",string.Empty);
		leaderName = JSONUtils.ToJSONString(data,"leader_name",string.Empty);
		numMembers = JSONUtils.ToJSONInt(data,"num_members",0);
		// maxMembers is given 50 as its fallback, maxLevel 30, and GPcost and fortressSlotHealth
		// 100; the other fields fall back to 0 or an empty string.
		maxMembers = JSONUtils.ToJSONInt(data,"max_members",50);
		recruitmentStatus = JSONUtils.ToJSONInt(data,"recruitment_status",0);
		minLevel = JSONUtils.ToJSONInt(data,"min_level",0);
		maxLevel = JSONUtils.ToJSONInt(data,"max_level",30);
		rank = JSONUtils.ToJSONInt(data,"rank",0);
		totalRating = JSONUtils.ToJSONInt(data,"total_rating",0);
		guildPoints = JSONUtils.ToJSONInt(data,"guild_points",0);
		GPcost = JSONUtils.ToJSONInt(data,"gp_cost",100);
		fortressSlotHealth = JSONUtils.ToJSONInt(data,"max_slot_health",100);
		supplyItem = JSONUtils.ToJSONInt(data,"guild_supplies_item",0);
		//guildwar keys are defined here
		if(data.HasField("faction_war_points")){
			// The first key present, in the order faction_war_points, raid_level, conquest_points,
			// sets rankType to 1, 2 or 3 and overwrites totalRating. For example, JSON with both
			// raid_level 4 and conquest_points 900 gives rankType 2 and totalRating 4. With none
			// of these keys, totalRating keeps the total_rating value and rankType keeps its
			// earlier value.
			rankType = 1;
			totalRating = JSONUtils.ToJSONInt(data,"faction_war_points",0);
		}else
		if(data.HasField("raid_level")){
			rankType = 2;
			totalRating = JSONUtils.ToJSONInt(data,"raid_level",0);
		}else
		if(data.HasField("conquest_points")){
			rankType = 3;
			totalRating = JSONUtils.ToJSONInt(data,"conquest_points",0);
		}
		// battlegrounds, the active effect, members and message are assigned only when their key
		// exists, so a Map without them leaves earlier values, or null, in place.
		if(data.HasField("battleground_data")){
			battlegrounds = data.ToJSONList<ServiceGuildBattlegroundData>("battleground_data");
		}
		
		if(data.HasField("active_battleground_effect")){
			JSONObject active = data.GetField("active_battleground_effect");
			
			activeBGE = JSONUtils.ToJSONInt(active,"id",0);
			activeBGEend = JSONUtils.ToJSONLong(active,"end_time",0);
		}
		if(data.HasField("members")){
			members = data.ToJSONList<ServiceGuildMemberData>("members");
		}
		if(data.HasField("message")){
			message = JSONUtils.ToJSONString(data,"message",string.Empty);
			// Undoes escaped slashes and the backslash-escaped apostrophe sequence, so "a\/b"
			// becomes "a/b".
			message = message.Replace("\\/","/");
			message = message.Replace("\\\\'","'");
		}
		
		
		factionCards = new Dictionary<int, int> ();
		JSONObject facCards = json.GetField ("faction_cards");
		if(facCards != null)
		{
			// Each entry's Key is the card id and must parse as an integer, or Int32.Parse throws;
			// a repeated id would make Dictionary.Add throw.
			foreach(JSONObject j in facCards.list) {
				int cardID = Int32.Parse (j.Key);
				int numCards = JSONUtils.ToJSONInt(j,"num_owned",0);
				factionCards.Add(cardID, numCards);
			}
		}
		factionItems = new Dictionary<int, int> ();
		JSONObject facItems = json.GetField ("faction_items");
		if(facItems != null)
		{
			foreach(JSONObject j in facItems.list) {
				int itemID = Int32.Parse (j.Key);
				int quantity = JSONUtils.ToJSONInt(j,"number",0);
				factionItems.Add(itemID, quantity);
			}
		}
	}
	
	//this is to reduce bloat and other servicecalls for the information.
	public void UpdateBGE(int id,long endtime)
	{
		// Only the active effect id and end time change; battlegrounds and every other field stay
		// as last mapped.
		activeBGE = id;
		activeBGEend = endtime;
	}
	public ServiceGuildMemberData getMemberData(string user_id) {
		// Does a linear search for an exact userID match and returns the first hit, or null when
		// no member has that id.
		foreach(ServiceGuildMemberData m in members) {
			if(m.userID == user_id) {
				return m;
			}
		}
		return null;
	}
}
/// <summary>
/// One guild quest: its mission, commander, energy cost and rewards, a time window, and progress
/// toward a completion count.
/// </summary>
public class ServiceGuildQuestData : ServiceData
{
	public int questID { get; private set; }
	public int missionID { get; private set; }
	public int commanderID { get; private set; }
	public string name { get; private set; }
	public string desc { get; private set; }
	public int energyCost { get; private set; }
	public int goldReward { get; private set; }
	public int gpReward { get; private set; }
	public int rewardItem { get; private set; }
	public int rewardItemAmount { get; private set; }

	public long startTime { get; private set; }
	public long endTime { get; private set; }
	public int toComplete { get; private set; }
	public int progress { get; private set; }
	public bool isComplete { get; private set; }

	public ServiceGuildQuestData()
	{
	}

	public ServiceGuildQuestData(JSONObject json) {
		Map(json);
	}

	public override void Map (JSONObject json)
	{
		base.Map (json);

		JSONObject o = json;

		// These calls use the extension-style ToJSONInt and ToJSONString without an explicit
		// fallback, unlike the JSONUtils calls elsewhere.
		questID			= o.ToJSONInt("id");
		missionID		= o.ToJSONInt("mission");
		commanderID		= o.ToJSONInt("commander_id");
		name			= o.ToJSONString("name");
		desc			= o.ToJSONString("desc");
		energyCost		= o.ToJSONInt("energy");
		goldReward		= o.ToJSONInt("gold_per_win");

		// guild_item sits inside guild_reward, so gpReward and the reward item come from two
		// levels of nesting.
		JSONObject reward	= o.GetField("guild_reward");

		gpReward		= reward.ToJSONInt("guild_points");

		JSONObject guildItem = reward.GetField("guild_item");

		rewardItem	= guildItem.ToJSONInt("id");
		rewardItemAmount	= guildItem.ToJSONInt("number");

		startTime	= o.ToJSONLong("start_time");
		long duration = o.ToJSONLong("duration");
		// endTime is derived, not read: a start_time of 1000 with a duration of 3600 gives 4600.
		endTime		= startTime + duration;

		JSONObject req = o.GetField("req");

		// The target count comes from the nested req object, while progress and completed are
		// top-level keys.
		toComplete	= req.ToJSONInt("num_to_complete");
		progress	= o.ToJSONInt("progress");
		isComplete	= o.ToJSONBool("completed");
	}
}

/// <summary>
/// Per-member quest tallies, where y_wins and y_battles fill lastWins and lastBattles.
/// </summary>
public class ServiceGuildQuestMemberData : ServiceData
{
	public string name { get; private set; }
	public int wins { get; private set; }
	public int battles { get; private set; }
	public int lastWins { get; private set; }
	public int lastBattles { get; private set; }

	public ServiceGuildQuestMemberData()
	{
	}

	public override void Map (JSONObject json)
	{
		base.Map (json);

		JSONObject o = json;

		name		= o.ToJSONString("name");
		wins		= o.ToJSONInt("wins");
		battles		= o.ToJSONInt("battles");
		lastWins	= o.ToJSONInt("y_wins");
		lastBattles	= o.ToJSONInt("y_battles");
	}
}

/// <summary>
/// One guild war between an attacker guild and a defender guild, with points, times, battle energy,
/// each side's active battleground effect, fortress slots and member standings.
/// </summary>
public class ServiceGuildWarData : ServiceData
{
	public string warID { get; private set; }
	public string message { get; private set; }
	public string attackerID { get; private set; }
	public string defenderID { get; private set; }
	public string attackerName { get; private set; }
	public string defenderName { get; private set; }
	public int attackerPoints { get; private set; }
	public int defenderPoints { get; private set; }
	public long warEndTime { get; private set; }
	public long warStartTime { get; private set; }
	public List<ServiceGuildWarMemberData> attackers { get; private set; }
	public List<ServiceGuildWarMemberData> defenders { get; private set; }
	public List<ServiceFortressSlotData> attackerFortressSlots { get; private set; }
	public List<ServiceFortressSlotData> defenderFortressSlots { get; private set; }

	public int attackerBGE { get; private set; }

	public long attackerBGEend { get; private set; }

	public int defenderBGE { get; private set; }

	public long defenderBGEend { get; private set; }

	public string queueMessage { get; private set; }

	public int battleEnergy { get; private set; }
	public int maxBattleEnergy { get; private set; }
	public int energyUpdateTime { get; private set; }
	public int energyRechargeTime { get; private set; }

	public ServiceGuildWarData()
	{
	}

	public override void Map (JSONObject json)
	{
		base.Map (json);

		JSONObject o = json;

		warID				= o.ToJSONString("faction_war_id");
		message				= o.ToJSONString("message");
		attackerID			= o.ToJSONString("attacker_faction_id");
		defenderID			= o.ToJSONString("defender_faction_id");
		attackerName		= o.ToJSONString("attacker_faction_name");
		defenderName		= o.ToJSONString("defender_faction_name");
		attackerPoints		= o.ToJSONInt("attacker_faction_points");
		defenderPoints		= o.ToJSONInt("defender_faction_points");
		warEndTime			= o.ToJSONLong("end_time");
		warStartTime		= o.ToJSONLong("start_time");

		attackerFortressSlots	= o.ToJSONList<ServiceFortressSlotData>("attacker_faction_fortress_slots");
		defenderFortressSlots	= o.ToJSONList<ServiceFortressSlotData>("defender_faction_fortress_slots");

		// A missing queue_message falls back to this fixed waiting text.
		queueMessage		= o.ToJSONString("queue_message", "Waiting for a match...");

		battleEnergy		= o.ToJSONInt("battle_energy");
		maxBattleEnergy		= o.ToJSONInt("max_battle_energy");
		energyUpdateTime	= o.ToJSONInt("battle_energy_update_time");
		energyRechargeTime	= o.ToJSONInt("battle_energy_recharge_time");

		// Each side's battleground object supplies that side's effect id and end time.
		JSONObject bg1 = o.GetField("attacker_faction_battleground");
		attackerBGE		= bg1.ToJSONInt("id");
		attackerBGEend	= bg1.ToJSONLong("end_time");

		JSONObject bg2 = o.GetField("defender_faction_battleground");
		defenderBGE		= bg2.ToJSONInt("id");
		defenderBGEend	= bg2.ToJSONLong("end_time");

		// Members are mapped one by one into fresh lists on each Map and then sorted by
		// ComparePoints.
		attackers	= new List<ServiceGuildWarMemberData>();
		JSONObject jattackers = o.GetField("attacker_faction_members");
		foreach (JSONObject ja in jattackers.list) {
			ServiceGuildWarMemberData newData = new ServiceGuildWarMemberData();
			newData.Map(ja);

			attackers.Add(newData);
		}
		// sort by points
		attackers.Sort(ComparePoints);
		
		defenders	= new List<ServiceGuildWarMemberData>();
		JSONObject jdefenders	= o.GetField("defender_faction_members");
		foreach (JSONObject jd in jdefenders.list) {
			ServiceGuildWarMemberData newData = new ServiceGuildWarMemberData();
			newData.Map(jd);

			defenders.Add(newData);
		}
		// sort by points
		defenders.Sort(ComparePoints);
	}

	private static int ComparePoints(ServiceGuildWarMemberData a, ServiceGuildWarMemberData b)
	{
		// The arguments are swapped to give descending order, so points 5, 12 and 8 sort to 12, 8,
		// 5. List.Sort is unstable, so ties may come out in any order.
		return b.points.CompareTo(a.points);
	}
}

/// <summary>
/// One side's member in a war, with current war points (the sort key in ServiceGuildWarData) and
/// attack and defence win and loss counts.
/// </summary>
public class ServiceGuildWarMemberData : ServiceData
{
	public string name { get; private set; }

	public int points { get; private set; }

	public int wins { get; private set; }

	public int losses { get; private set; }

	public int defenseWins { get; private set; }
	public int defenseLosses { get; private set; }

	public ServiceGuildWarMemberData()
	{
	}

	public override void Map (JSONObject json)
	{
		base.Map (json);

		JSONObject o = json;

		name			= o.ToJSONString("member_name");
		points			= o.ToJSONInt("current_war_points");
		wins			= o.ToJSONInt("wins");
		losses			= o.ToJSONInt("losses");
		defenseWins		= o.ToJSONInt("defend_wins");
		defenseLosses	= o.ToJSONInt("defend_losses");
	}
}

/// <summary>
/// A single guild's row in the war rankings: its id, name, war points and the rank value supplied
/// in the JSON.
/// </summary>
public class ServiceGuildWarRankData : ServiceData
{
	public string guild_id { get; private set; }

	public string name { get; private set; }

	public int points { get; private set; }

	public int rank { get; private set; }

	public ServiceGuildWarRankData()
	{
	}

	public override void Map (JSONObject json)
	{
		base.Map (json);

		JSONObject o = json;

		guild_id = o.ToJSONString("faction_id");
		name = o.ToJSONString("faction_name");
		points = o.ToJSONInt("faction_war_points");
		rank = o.ToJSONInt("rank");
	}
}

/// <summary>
/// The season-wide guild war event: its schedule, costs, repair and refill items, reward tiers and,
/// when present, the standing of the current user's guild.
/// </summary>
public class ServiceGuildWarsEventData : ServiceData
{
	public string eventID { get; private set; }
	
	public string eventName { get; private set; }
	
	public string webPicture { get; private set; }
	
	public string webLink { get; private set; }

	public string waitMessage { get; private set; }

	public int refillItem { get; private set; }

	public int repairItem { get; private set; }

	public int repairItemHP { get; private set; }

	public long eventEndTime { get; private set; }
	
	public long eventStartTime { get; private set; }
	
	public long eventDecayTime { get; private set; }

	public long claimPreventTime { get; private set;}

	public long noNewWarTime { get; private set; }

	public long startWarPreventedTime { get; private set; }

	public int warLength { get; private set; }

	public int warBattlePrepTime { get; private set; }

	public int battleCost { get; private set; }

	public int eventPoints { get; private set; }

	// this shouldn't really be here
	public int myPoints { get; private set; }

	// this shouldn't really be here
	public int ourRank { get; private set; }

	// this shouldn't really be here
	public bool claimedReward { get; private set; }

	/// <summary>
	/// Maps member name to war points, sorted highest first by CompareValue.
	/// </summary>
	public List<KeyValuePair<string, int>> members { get; private set; }
	
	public List<ServiceWarRewardData> rewards { get; private set; }

	public override void Map(JSONObject json)
    {
        base.Map(json);

        // Every event field comes from the active_war_event sub-object, not from the top level.
        JSONObject a = json.GetField("active_war_event");

		eventID			= a.ToJSONString("id");
		eventName		= a.ToJSONString("name");
		webPicture		= a.ToJSONString("web_picture");
		webLink			= a.ToJSONString("web_link");

		waitMessage		= a.ToJSONString("wait_message", "Next Guild War Coming Soon!");

		eventEndTime	= a.ToJSONLong("end_time");
		eventStartTime	= a.ToJSONLong("start_time");
		eventDecayTime	= a.ToJSONLong("decay_time");

		claimPreventTime	= a.ToJSONLong("claim_reward_prevention", 10 * 60); //a little extra wait time by default, 10m
		noNewWarTime		= a.ToJSONLong("no_new_war_time");

		warLength		= a.ToJSONInt("war_length");

		warBattlePrepTime	= a.ToJSONInt("war_battle_prep_time");

		battleCost		= a.ToJSONInt("battle_energy_cost");

		refillItem		= a.ToJSONInt("refill_item");

		repairItem		= a.ToJSONInt("repair_item");
		// repairItemHP falls back to 10 when repair_item_health is missing.
		repairItemHP	= a.ToJSONInt("repair_item_health", 10);

		// Turns escaped slashes in the link into plain ones, so "a\/b" becomes "a/b".
		webLink			= webLink.Replace ("\\/", "/");
		// Without rewards, Map stops here: rewards stays null and none of the user fields below
		// are read.
		if (!a.HasField ("rewards"))
			return;

		rewards = new List<ServiceWarRewardData> ();
		JSONObject jRewardTier = a.GetField("rewards").GetField("tier");
		foreach (JSONObject jReward in jRewardTier.list)
		{
			ServiceWarRewardData newData = new ServiceWarRewardData();
			newData.Map(jReward);
			rewards.Add(newData);
		}
		// Tiers are sorted by rank ascending, so rank 1 comes first.
		rewards.Sort(CompareRank);

		// Prepare for user-only data now
		if (json.HasField ("faction_war_event_info"))
			a = json.GetField ("faction_war_event_info");
		else
			return;
		
		// From here a points to the user's guild info object instead of the event object. Missing
		// info or members also ends Map early, leaving eventPoints, myPoints, ourRank,
		// claimedReward, startWarPreventedTime and members unchanged.
		if (!a.HasField ("members"))
			return;

		eventPoints		= a.ToJSONInt("faction_war_points");

		// got to read these from inside user_info
		myPoints		= a.GetField("user_info").ToJSONInt("faction_war_points");
		// Any nonzero claimed_rewards value counts as claimed.
		claimedReward	= a.GetField ("user_info").ToJSONInt ("claimed_rewards") != 0;

		// another server-computed stat rather than deal with clumsy reverse sorting lookup;
		ourRank			= a.ToJSONInt("our_rank", 1);
		// long.MinValue is the fallback when the key is missing, so any real timestamp compares
		// later than it.
		startWarPreventedTime = a.ToJSONLong ("start_war_prevented_time", long.MinValue);

		members = new List<KeyValuePair<string, int>> ();
		JSONObject jMembers = a.GetField("members");
		foreach (JSONObject jMember in jMembers.list)
		{
			members.Add (new KeyValuePair<string, int>(jMember.ToJSONString("member_name"), jMember.ToJSONInt("faction_war_points")));
		}
		members.Sort(CompareValue);
    }

	private static int CompareValue(KeyValuePair<string, int> a, KeyValuePair<string, int> b)
	{
		// The swapped arguments give descending points, so 30, 50, 40 becomes 50, 40, 30.
		return b.Value.CompareTo(a.Value);
	}

	private static int CompareRank(ServiceWarRewardData a, ServiceWarRewardData b)
	{
		return a.rank.CompareTo(b.rank);
	}
}
