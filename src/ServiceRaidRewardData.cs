/*
 * Holds one reward entry read from a JSONObject in one of two shapes. MapRaidReward reads raid
 * fields and the nested card, pack and mini_pack objects. MapCampaignReward instead takes the
 * reward id from the object's Key, picked by a type code, and uses a level passed in by the
 * caller. Both call base.Map first.
 */
using UnityEngine;

using Tyrant;
using DorvaDex.Data;
using System;
using Tyrant.Utils;

public class ServiceRaidRewardData : ServiceData
{
	public ServiceRaidRewardData() {}

	public string ID { get; private set; }
	public int damage { get; private set; }
	public int level { get; private set; }
	public int card { get; private set; }
	public int pack { get; private set; }
	public int miniPackID { get; private set; }
	public string miniPackImage { get; private set; }
	public string miniPackName { get; private set; }
	public string miniPackDesc { get; private set; }
	public int amount { get; private set; }
	public int used { get; private set; }

	public void MapRaidReward(JSONObject json)
	{
		base.Map(json);
		JSONObject dataObj = json;
		ID = JSONUtils.ToJSONString(dataObj, "id", string.Empty);
		damage = JSONUtils.ToJSONInt(dataObj, "damage", 0);
		level = JSONUtils.ToJSONInt(dataObj, "level", 0);
		// Each nested object is read only if it is present, so a missing one leaves its property
		// as it was (zero on a fresh instance).
		if(dataObj.HasField("card"))
		{
			card = JSONUtils.ToJSONInt(dataObj.GetField("card"), "id", 0);
		}
		if(dataObj.HasField("pack"))
		{
			pack = JSONUtils.ToJSONInt(dataObj.GetField("pack"), "id", 0);
		}
		if(dataObj.HasField("mini_pack"))
		{
			miniPackID = JSONUtils.ToJSONInt(dataObj.GetField("mini_pack"), "id", 0);
			miniPackImage = JSONUtils.ToJSONString(dataObj.GetField("mini_pack"), "web_picture", string.Empty);
			miniPackName = JSONUtils.ToJSONString(dataObj.GetField("mini_pack"), "name", string.Empty);
			miniPackDesc = JSONUtils.ToJSONString(dataObj.GetField("mini_pack"), "desc", string.Empty);
		}
	}

	public void MapCampaignReward(JSONObject json, int level ,int type)
	{
		base.Map(json);
		this.level = level;
		JSONObject dataObj = json;
		// Type 1 sets card, 2 sets pack and 3 sets miniPackID; any other type sets none of them.
		// Key must convert to an int, e.g. "42" gives 42.
		switch(type)
		{
			case 1:
				card = System.Convert.ToInt32(dataObj.Key);
				break;
			case 2:
				pack = System.Convert.ToInt32(dataObj.Key);
				break;
			case 3:
				miniPackID = System.Convert.ToInt32(dataObj.Key);
				break;
		}
		amount = JSONUtils.ToJSONInt(dataObj, "amount", 0);
		// The "used" property is filled from the "collected" field.
		used = JSONUtils.ToJSONInt(dataObj, "collected", 0);
		// These mini-pack fields are set for every type, not only type 3.
		miniPackName = JSONUtils.ToJSONString(dataObj, "name", string.Empty);
		miniPackDesc = JSONUtils.ToJSONString(dataObj, "desc", string.Empty);
		miniPackImage = JSONUtils.ToJSONString(dataObj, "web_picture", string.Empty);
	}
}
