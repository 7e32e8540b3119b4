/*
 * Turns a conquest event's JSON into event details, timings, the user's influence, claim state and
 * battle energy, plus a sorted reward list and a list of zones. Map on the event hands each entry
 * of "zone_data" to ServiceConquestZoneData, whose own Map reads zone details, an optional
 * battleground effect, guild standings, tiered rewards and a ranking board. Both classes are
 * filled only by Map, which the JSON constructor calls. Their properties have private setters,
 * while the energy values are public fields.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class ServiceConquestEventData : ServiceData
{
    /// <summary>
    /// The energy fields are assigned only at the end of Map, and only when "user_conquest_data" is
    /// present. Otherwise they keep their default of zero, or the values from an earlier Map call.
    /// </summary>
    public int battleEnergy;
    public int maxBattleEnergy;
    public int perEnergyCost;
    public long battleRechargeTime;
    public long battleRechargeStart;
    public long battleRechargeStop;
    public long lastBattleEnergy;

    public ServiceConquestEventData()
    {
    }

    public ServiceConquestEventData(JSONObject json)
    {
        Map(json);
    }
    public int event_id { get; private set; }
    public string prefabName { get; private set; }
    public int assetBundle { get; private set; }
    public string name { get; private set; }
    public string desc { get; private set; }
    public string descImage { get; private set; }
    public int descBundle { get; private set; }
    public string levelDesc { get; private set; }
    public string webPicture { get; private set; }
    public string webLink { get; private set; }
    public long startTime { get; private set; }
    public long endTime { get; private set; }
    public long decayTime { get; private set; }
    /// <summary>
    /// Seconds of prevention that remain after you have claimed the event reward.
    /// </summary>
    public long claimPreventTime { get; private set; }
    public bool claimedReward { get; private set; }

    public int totalInfluence { get; private set; }
    public int health { get; private set; }
    public int conquestPoints { get; private set; }
    public int conquestRank { get; private set; }

    public List<ServiceEventRewardData> rewards { get; private set; }
	
    public List<ServiceConquestZoneData> zoneList { get; private set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);
        var eventData = json;
        event_id = eventData.ToJSONInt("id", 0);
        assetBundle = eventData.ToJSONInt("asset_bundle", 0);
        prefabName = eventData.ToJSONString("terrain_prefab", "conquest_map");
        name = eventData.ToJSONString("name", string.Empty);
        desc = eventData.ToJSONString("desc", string.Empty);
        descBundle = eventData.ToJSONInt("desc_bundle", 0);

        conquestPoints = eventData.ToJSONInt("conquest_points", 0);
        conquestRank = eventData.ToJSONInt("conquest_rank", 0);
        health = eventData.ToJSONInt("health", 0);

        descImage = eventData.ToJSONString("desc_image", string.Empty);
        levelDesc = eventData.ToJSONString("level_desc", string.Empty);
        webPicture = eventData.ToJSONString("web_picture", string.Empty);
        webLink = eventData.ToJSONString("web_link", string.Empty);

        startTime = eventData.ToJSONLong("start_time", 0);
        endTime = eventData.ToJSONLong("end_time", 0);
        decayTime = eventData.ToJSONLong("decay_time", 0);
        // Falls back to 600 when the payload has no "claim_reward_prevention" key, unlike the
        // other times, which default to 0.
        claimPreventTime = eventData.ToJSONLong("claim_reward_prevention", 600);

        // Unescapes JSON-style slashes so the link is a plain URL; for example "a\/b\/c" becomes
        // "a/b/c".
        webLink = webLink.Replace("\\/", "/");

        var userEventData = eventData.GetField("user_conquest_data");
        claimedReward = userEventData.ToJSONInt("claimed_reward", 0) != 0;
        totalInfluence = userEventData.ToJSONInt("influence", 0);

        zoneList = eventData.ToJSONList<ServiceConquestZoneData>("zone_data");

        //rewards
        // contained in array level, 
        rewards = new List<ServiceEventRewardData>();
        // Because rewards was reset to an empty list just above, it is never null after Map. Each
        // object in "rewards" → "tier" becomes one entry through MapConquestReward.
        if(eventData.HasField("rewards")) {
            var rewardParentObj = eventData.GetField("rewards");
            var rewardObj = rewardParentObj.GetField("tier");

            foreach(JSONObject obj in rewardObj.list) {
                var evntReward = new ServiceEventRewardData();
                evntReward.MapConquestReward(obj);
                rewards.Add(evntReward);
            }

            // Orders tiers by points, highest first, using ComparePoints.
            rewards.Sort(ComparePoints);
        }

        // The energy block below is reached only when user data exists. The claim and influence
        // reads above it come first and do not depend on this check.
        if(userEventData == null)
            return;

        var energyData = userEventData.GetField("energy");
        battleEnergy = energyData.ToJSONInt("battle_energy", 0);
        maxBattleEnergy = energyData.ToJSONInt("max_battle_energy", 0);
        perEnergyCost = energyData.ToJSONInt("cost_per_battle_energy", 0);
        battleRechargeTime = energyData.ToJSONLong("battle_energy_recharge_time", 0);
        battleRechargeStart = energyData.ToJSONLong("battle_energy_recharge_start_time", 0);
        battleRechargeStop = energyData.ToJSONLong("battle_energy_recharge_stop_time", 0);
        lastBattleEnergy = energyData.ToJSONLong("battle_energy_update_time", 0);
    }

    /// <summary>
    /// Compares b against a rather than a against b, which reverses the normal ascending order. For
    /// example, points 50, 200 and 100 sort to 200, 100, 50.
    /// </summary>
    static int ComparePoints(ServiceEventRewardData a, ServiceEventRewardData b)
    {
        return b.points.CompareTo(a.points);
    }
}

/// <summary>
/// Holds one conquest zone as read from an entry of the event's "zone_data" list.
/// </summary>
public class ServiceConquestZoneData : ServiceData
{

    public ServiceConquestZoneData()
    {
    }

    public ServiceConquestZoneData(JSONObject json)
    {
        Map(json);
    }


    public int zone_id { get; private set; }
    public string name { get; private set; }
    public string desc { get; private set; }
    public string picture { get; private set; }
    public int bundle { get; private set; }
	public string BattlegroundIcon { get; private set; }
	public string BattlegroundDesc { get; private set; }
    public int marker { get; private set; }
    public int myRank { get; private set; }
    public int myInfluence { get; private set; }
    public int topInfluence { get; private set; }
    public string topName { get; private set; }

    /// <summary>
    /// Stays null when the payload has no "conquest_reward", unlike the event-level rewards, which
    /// are always a list.
    /// </summary>
    public List<ServiceEventRewardData> rewards { get; private set; }
    /// <summary>
    /// Stays null when the payload has no "rankings" field; otherwise it is built from that field
    /// by ServiceRankingBoardData.
    /// </summary>
    public ServiceRankingBoardData rankings { get; private set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);
        var zoneData = json;
        zone_id = zoneData.ToJSONInt("id", 0);
        name = zoneData.ToJSONString("name", string.Empty);
        desc = zoneData.ToJSONString("desc", string.Empty);
        picture = zoneData.ToJSONString("picture", string.Empty);
        bundle = zoneData.ToJSONInt("asset_bundle", 0);

		//custom battleground
		if(json.HasField("battleground_effect_data"))
		{
			// When this field is missing, BattlegroundIcon and BattlegroundDesc stay null instead
			// of becoming empty strings.
			var bge = json.GetField("battleground_effect_data");
			BattlegroundIcon = bge.ToJSONString("web_picture", string.Empty);
			// Joins name and description with a newline. There is no colon here, unlike the combat
			// battleground text.
			BattlegroundDesc = string.Format("{0}\n{1}",
				bge.ToJSONString("name", string.Empty),
				bge.ToJSONString("desc", string.Empty));
		}

        marker = zoneData.ToJSONInt("marker_id", 0);
        myRank = zoneData.ToJSONInt("my_guild_rank", 0);
        myInfluence = zoneData.ToJSONInt("my_guild_influence", 0);
        topInfluence = zoneData.ToJSONInt("top_guild_influence", 0);
        topName = zoneData.ToJSONString("top_guild_name", string.Empty);

        //conquest rewards
        if(zoneData.HasField("conquest_reward")) {
            rewards = new List<ServiceEventRewardData>();
            var rewardParentObj = json.GetField("conquest_reward");
            var rewardObj = rewardParentObj.GetField("tier");


            foreach(JSONObject obj in rewardObj.list) {
                var evntReward = new ServiceEventRewardData();
                // Passes zone_id so that each reward is mapped in the context of its zone.
                evntReward.MapConquestZoneReward(zone_id, obj);
                rewards.Add(evntReward);
            }

            //loop rewards after data mapping to add additional prevLevel field.
            // we are pulling this value from the previous reward object type (card,points)
            // as we are loop through this data.
            int prevPointsLevel = 0;
            int prevCardLevel = 0;
            // Walks the rewards in payload order and keeps a separate chain for card rewards and
            // for points rewards. Each reward gets the level of the previous reward of the same
            // kind as its prevLevel, and the first of each kind gets 0. For example, card L1,
            // points L5, card L3 yield prevLevel 0, 0 and 1. A reward with both card and points
            // above zero counts as a card reward. One with neither is left unchanged.
            foreach(ServiceEventRewardData reward in rewards) {
                if(reward.card > 0) {
                    reward.prevLevel = prevCardLevel;
                    prevCardLevel = reward.level;
                    continue;
                }

                if(reward.points > 0) {
                    reward.prevLevel = prevPointsLevel;
                    prevPointsLevel = reward.level;
                    continue;
                }
            }

        }

        // ranking board data
        if(zoneData.HasField("rankings")) {
            rankings = new ServiceRankingBoardData(zoneData.GetField("rankings"));
        }

    }
}
