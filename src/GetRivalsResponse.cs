/*
 * Reads hunting targets as rivals, the gold cost to refresh them, a web link and optional user
 * data. When active_brawl_data exists, brawl data is built and handed to the stats manager during
 * construction.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public class GetRivalsResponse : GameServiceResponse {
  public List<DataObject> rivals { get; private set; }
  public int rivalsRefreshCost { get; private set; }
  public ServiceUserData UserData { get; set; }
  public string webLink { get; private set; }

  public GetRivalsResponse() {
    rivals = new List<DataObject>();
  }

  public GetRivalsResponse(JSONObject json) : base(json) {
    webLink = JSONUtils.ToJSONString(json, "web_link");
    rivalsRefreshCost = JSONUtils.ToJSONInt(json, "gold_rivals_cost");
    rivals = new List<DataObject>();
    if (json.HasField("hunting_targets")) {
      foreach (JSONObject item in json.GetField("hunting_targets").list) {
        rivals.Add(new ServiceRivalData(item));
      }
    }
    if (json.HasField("user_data")) {
			UserData = new ServiceUserData(json.GetField("user_data"));
    }
		if(json.HasField("active_brawl_data"))
		{
			// ServicePvpEventData receives the whole reply, not just the active_brawl_data node.
			ServicePvpEventData brawlData = new ServicePvpEventData(json);
			Managers.Stats.SetActiveBrawlData(brawlData);
		}
  }
}
