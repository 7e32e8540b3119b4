/*
 * Maps one guild battleground entry in three levels. Its id, name, description and picture come
 * from the top level. Availability, duration, cooldown and start time come from the nested
 * war_event_config object, and the cost item and amount come from item_cost inside that config.
 * ServiceGuildData builds a list of these through ToJSONList from its battleground_data field.
 */
using DorvaDex.Data;

public class ServiceGuildBattlegroundData : ServiceData{
	public ServiceGuildBattlegroundData():base(){}
	public ServiceGuildBattlegroundData(JSONObject json):base(){Map(json);}
	
	public int id{get; private set;}
	public string name{get; private set;}
	public string desc{get; private set;}
	public string webPicture{get; private set;}
	
	public int costItem{get; private set;}
	public int costAmount{get; private set;}
	
	public int numAvailable{get; private set;}
	public int numUsed{get; private set;}
	public int duration{get; private set;}
	public int cooldown{get; private set;}
	
	public long starttime{get; private set;}
	
	public override void Map(JSONObject json){
		base.Map(json);
		
		JSONObject data = json;
		////save it out
		id = JSONUtils.ToJSONInt(data,"id",0);
		name = JSONUtils.ToJSONString(data,"name",string.Empty);
		desc = JSONUtils.ToJSONString(data,"desc",string.Empty);
		webPicture = JSONUtils.ToJSONString(data,"web_picture",string.Empty);
		
		//guild BGE
		JSONObject war_event_config = data.GetField("war_event_config");
		numAvailable = JSONUtils.ToJSONInt(war_event_config, "num_available", 0);
		numUsed = JSONUtils.ToJSONInt(war_event_config, "num_used", 0);
		duration = JSONUtils.ToJSONInt(war_event_config, "duration", 0);
		cooldown = JSONUtils.ToJSONInt(war_event_config, "cooldown", 0);
		starttime = JSONUtils.ToJSONLong(war_event_config,"start_time",0);
		// item_cost is looked up on war_event_config, not on the top-level object, and its number
		// key becomes costAmount.
		JSONObject item_data = war_event_config.GetField("item_cost");
		costItem = JSONUtils.ToJSONInt(item_data, "id", 0);
		costAmount = JSONUtils.ToJSONInt(item_data, "number", 0);
			
	}
}
