/*
 * Maps one guild member's ids, name, level, rating, commander, earned points, role and last update
 * time from JSON. ServiceGuildData fills its members list with these and searches them by userID.
 */
using DorvaDex.Data;

public class ServiceGuildMemberData : ServiceData{
	public ServiceGuildMemberData(){}
	public string guildID{get; private set;}
	public string userID{get; private set;}
	public string name{get; private set;}
	public int level{get; private set;}
	public int rating{get; private set;}
	public int commanderID{get; private set;}
	public string message{get; private set;}
	public int gpEarned {get;private set;}
	public int rank {get;private set;}
	public long lastTime {get; private set;}
	
	public override void Map(JSONObject json){
		base.Map(json);
		JSONObject data = json;
		////save it out
		guildID = JSONUtils.ToJSONString(data,"faction_id",string.Empty);
		userID = JSONUtils.ToJSONString(data,"user_id",string.Empty);
		name = JSONUtils.ToJSONString(data,"name",string.Empty);
		rating = JSONUtils.ToJSONInt(data,"rating",0);
		level = JSONUtils.ToJSONInt(data,"level",0);
		// The commander falls back to 1000 rather than 0, and rank below is read from the
		// member_role key.
		commanderID = JSONUtils.ToJSONInt(data,"commander_id",1000);
		gpEarned = JSONUtils.ToJSONInt(data,"gp_earned",0);
		rank = JSONUtils.ToJSONInt(data,"member_role",0);
		lastTime = JSONUtils.ToJSONLong(data,"last_update_time",0);
	}
}
