/*
 * Turns one achievement record from a server JSON object into read-only fields. The constructor
 * hands the object to Map, which reads the flat fields first, then the optional req block for the
 * required mission, then the optional reward block for currencies, guild points, a card and a
 * guild item. Every setter is private, so Map is the only way values change after construction.
 */
using DorvaDex.Data;

public class ServiceAchievementData : ServiceData {

	/// <summary>
	/// Codes that the type field is compared against; Map stores the raw number from the type key
	/// without checking it against this set.
	/// </summary>
	public const int UPGRADE_TYPE          = 1;
	public const int BATTLE_TYPE           = 2;
	public const int FUSION_TYPE           = 3;
	public const int MISSION_TYPE          = 4;
	public const int SALVAGE_TYPE          = 5;
	public const int GUILD_QUEST_TYPE      = 6;
	public const int GUILD_CONQUEST_TYPE   = 7;
	public const int KONGREGATE_TYPE 	   = 8;
	public const int DAILY_PVP_TYPE        = 9;
	public const int ITEM_EARNED_TYPE      = 10;
	public const int ACHIEVEMENT_COUNT_TYPE= 11;
	public const int LEGENDARY_TYPE        = 12;
	public const int LEGENDARY_PVP_TYPE    = 13;

	/// <summary>
	/// Values that the status field takes, read from the status key with 0, the active value, when
	/// the key is absent.
	/// </summary>
	public const int STATUS_ACTIVE = 0;
	public const int STATUS_READY 	 = 1;
	public const int STATUS_COMPLETE = 2;

	public int achievement_id { get; private set; }
	public int progress { get; private set; }
	public int max_progress { get; private set; }
	public int status { get; private set; }
	public int reqMission { get; private set; }
	public int type { get; private set; }
	public long endTime { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public string color { get; private set; }
	public string icon { get; private set; }
	public string portrait { get; private set; }
	public int portraitBundle { get; private set; }
	public int gold { get; private set; }
    public int  wb { get; private set; }
    public int sp { get; private set; }
	public int guildPoints { get; private set; }
	public int guildItem { get; private set; }
	public int guildItemAmount { get; private set; }
	public int questID { get; private set; }
	public int card { get; private set; }
    public ServiceAchievementData(JSONObject json) {
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		base.Map(json);
		this.name = json.ToJSONString ("name", string.Empty);
		this.description = json.ToJSONString ("description", string.Empty);
		// An absent color key falls back to FFFFFF instead of an empty string.
		this.color = json.ToJSONString ("color", "FFFFFF");
		this.icon = json.ToJSONString ("icon", string.Empty);
		this.portrait = json.ToJSONString ("portrait", string.Empty);
		this.portraitBundle = json.ToJSONInt ("portrait_bundle", 0);
		this.progress = json.ToJSONInt ("progress", 0);
		this.max_progress = json.ToJSONInt ("max_progress", 0);
		this.status = json.ToJSONInt ("status", 0);
		this.type = json.ToJSONInt ("type", 0);
		this.endTime = json.ToJSONLong ("end_time", 0);
		this.questID = json.ToJSONInt ("quest_id", 0);
		this.achievement_id = json.ToJSONInt ("achievement_id",0);

		// reqMission is assigned only inside this block, so if Map runs again on JSON without req,
		// the earlier value stays.
		if(json.HasField("req"))
		{
			JSONObject req = json.GetField("req");
			this.reqMission = req.ToJSONInt("mission", 0);
		}

		// Without a reward block every reward field keeps its previous value, which is 0 on a new
		// object; inside the block each missing key reads as 0.
		if (json.HasField ("reward")) 
		{
			JSONObject rw = json.GetField ("reward");

			this.gold = rw.ToJSONInt ("gold", 0);
            this.wb = rw.ToJSONInt("wb", 0);
            this.sp = rw.ToJSONInt("sp", 0);

			this.guildPoints = rw.ToJSONInt("guild_points", 0);
			this.card = rw.ToJSONInt ("card", 0);

			if(rw.HasField("guild_item"))
			{
				this.guildItem = rw.GetField("guild_item").ToJSONInt("id", 0);
				this.guildItemAmount = rw.GetField("guild_item").ToJSONInt("number", 0);
			}
		}
	}
}
