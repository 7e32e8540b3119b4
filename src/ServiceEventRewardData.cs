/*
 * Fills reward and fortress-slot records from several JSON shapes. ServiceEventRewardData has no
 * Map override of its own, so callers pick one Map method per reward kind. Each method maps its
 * shape's keys onto the same shared fields, so points and level hold damage and level for raids,
 * minimum points and rank for conquest, and conquest points and minimum rank for zones.
 * ServiceFortressSlotData reads one guild slot with its card and health.
 */
using System;
using DorvaDex.Data;

public class ServiceEventRewardData : ServiceData {
	public ServiceEventRewardData () {
	}

	public string ID {get; private set;}
	public int points {get; private set;}
	public int level {get; private set;}
	public int card {get; private set;}
	public int cardQuantity {get; private set;}
	public int pack {get; private set;}
	//campaign
	public int amount{get;private set;}
	public int used{get;private set;}
	public int prevLevel{get;set;}
	public int influence{get;private set;}
	public int miniPackID{get;private set;}
	public string miniPackImage{get;private set;}
	public string miniPackName{get;private set;}
	public string miniPackDesc{get;private set;}
	
	public void MapRaidReward(JSONObject json) {
		base.Map(json);
		JSONObject data = json;

		ID = JSONUtils.ToJSONString (data, "id", string.Empty);
		points = JSONUtils.ToJSONInt(data,"damage",0);
		level = JSONUtils.ToJSONInt(data,"level",0);
		// Card, pack and mini-pack fields are set only when their sub-object exists; otherwise
		// they keep whatever an earlier Map call or the default left there. A card with no amount
		// key gets 1 as the fallback quantity.
		if(data.HasField("card")){
			card = JSONUtils.ToJSONInt(data.GetField("card"),"id",0);
			cardQuantity = JSONUtils.ToJSONInt(data.GetField("card"),"amount",1);
		}
		if(data.HasField("pack")){
			pack = JSONUtils.ToJSONInt(data.GetField("pack"),"id",0);
		}
		if(data.HasField("mini_pack")){
			miniPackID = JSONUtils.ToJSONInt(data.GetField("mini_pack"),"id",0);
			miniPackName = JSONUtils.ToJSONString(data.GetField("mini_pack"), "name", string.Empty);
			miniPackDesc = JSONUtils.ToJSONString(data.GetField("mini_pack"), "desc", string.Empty);
			miniPackImage = JSONUtils.ToJSONString(data.GetField("mini_pack"), "web_picture", string.Empty);
		}
	}
	
	public void MapConquestReward(JSONObject json){
		base.Map(json);
		JSONObject data = json;
		
		ID = JSONUtils.ToJSONString (data, "id", string.Empty);
		points = JSONUtils.ToJSONInt(data,"min_points",0);
		level = JSONUtils.ToJSONInt(data,"rank",0);
		if(data.HasField("card")){
			card = JSONUtils.ToJSONInt(data.GetField("card"),"id",0);
			cardQuantity = JSONUtils.ToJSONInt(data.GetField("card"),"amount",1);
		}
		if(data.HasField("pack")){
			pack = JSONUtils.ToJSONInt(data.GetField("pack"),"id",0);
		}
		if(data.HasField("mini_pack")){
			miniPackID = JSONUtils.ToJSONInt(data.GetField("mini_pack"),"id",0);
			miniPackName = JSONUtils.ToJSONString(data.GetField("mini_pack"), "name", string.Empty);
			miniPackDesc = JSONUtils.ToJSONString(data.GetField("mini_pack"), "desc", string.Empty);
			miniPackImage = JSONUtils.ToJSONString(data.GetField("mini_pack"), "web_picture", string.Empty);
		}
	}
	
	public void MapConquestZoneReward(int zone_id, JSONObject json){
		base.Map(json);
		// The zone id passed in, not a JSON key, becomes the ID, so zone 7 gives "7".
		ID = zone_id.ToString();
		JSONObject data = json;
		level = JSONUtils.ToJSONInt(data,"min_rank",0);
		influence = JSONUtils.ToJSONInt (data,"min_influence",0);
		points = JSONUtils.ToJSONInt (data,"conquest_points",0);
		card = JSONUtils.ToJSONInt (data,"fortress_card",0);
	}
	public void MapCampaignReward(JSONObject json,int level, int type){
		base.Map(json);
		this.level = level;
		JSONObject data = json;
		// The type code decides which id field receives the object's own Key parsed as an integer:
		// 1 for card, 2 for pack, 3 for mini-pack, and any other code sets none of them. A Key of
		// "42" with type 2 sets pack to 42, while a non-numeric Key makes Convert.ToInt32 throw a
		// FormatException.
		switch(type){
			case 1:
				card = Convert.ToInt32(data.Key);
				break;
			case 2:
				pack = Convert.ToInt32(data.Key);
				break;
			case 3:
				miniPackID = Convert.ToInt32(data.Key);
				break;
		}
		amount = JSONUtils.ToJSONInt(data,"amount",0);
		used = JSONUtils.ToJSONInt(data,"collected",0);
		// Name, description and picture are read for every type, not only for mini-packs.
		miniPackName = JSONUtils.ToJSONString(data, "name", string.Empty);
		miniPackDesc = JSONUtils.ToJSONString(data, "desc", string.Empty);
		miniPackImage = JSONUtils.ToJSONString(data, "web_picture", string.Empty);
	}
}

public class ServiceFortressSlotData : ServiceData {
	public ServiceFortressSlotData () {
	}

	public string guildID{get;private set;}
	public int slotID{get;private set;}
	public int cardID{get;private set;}
	public int health{get;private set;}
	
	public override void Map(JSONObject json){
		base.Map(json);
		JSONObject data = json;
		guildID = JSONUtils.ToJSONString(data, "faction_id", string.Empty);
		slotID = JSONUtils.ToJSONInt(data,"slot_id",0);
		cardID = JSONUtils.ToJSONInt(data,"card_id",0);
		// Health is given 100 as its fallback, unlike the 0 passed for the other numbers.
		health = JSONUtils.ToJSONInt(data,"health",100);
	}
}
