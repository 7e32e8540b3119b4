using System;
using System.Collections.Generic;
using DorvaDex.Data;

/// <summary>
/// Guild summary. Lists such as members and battlegrounds are only replaced when their key is
/// present, so otherwise they keep their previous value or stay null.
/// </summary>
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
		// A missing value falls back to 50 members and a level cap of 30.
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
			// Undoes escaped slashes and quotes in the stored message.
			message = message.Replace("\\/","/");
			message = message.Replace("\\\\'","'");
		}
		
		
		// Both dictionaries are rebuilt on each Map. A non-numeric key makes Int32.Parse throw,
		// and a repeated key makes Add throw.
		factionCards = new Dictionary<int, int> ();
		JSONObject facCards = json.GetField ("faction_cards");
		if(facCards != null)
		{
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
		activeBGE = id;
		activeBGEend = endtime;
	}
	/// <summary>
	/// Returns the first member with a matching user id, or null if there is none. Throws if
	/// members was never set.
	/// </summary>
	public ServiceGuildMemberData getMemberData(string user_id) {
		foreach(ServiceGuildMemberData m in members) {
			if(m.userID == user_id) {
				return m;
			}
		}
		return null;
	}
}
