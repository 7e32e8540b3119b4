/*
 * Parses a forfeit reply into optional user data, battle data that falls back to an empty record,
 * and the current campaigns. Building it also pushes campaigns to the mission manager and hunting
 * targets to the stats manager. Construction therefore has side effects beyond the base class's
 * own.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public class ForfeitBattleResponse : GameServiceResponse {
  public ServiceUserData UserData { get; set; }
  /// <summary>
  /// False when the reply carried no user_data.
  /// </summary>
  public bool HasUserData { get { return UserData != null; } }
  public ServiceCombatData BattleData { get; set; }
  public List<ServiceCampaignData> Campaigns { get; private set; }

  public ForfeitBattleResponse() {
  }

  public ForfeitBattleResponse(JSONObject json) : base(json) {
    if (json.HasField("user_data")) {
      UserData = new ServiceUserData(json.GetField("user_data"));
    }

    if (json.HasField("battle_data")) {
      BattleData = new ServiceCombatData(json.GetField("battle_data"));
    }
    else {
      BattleData = new ServiceCombatData();
    }

    Campaigns = new List<ServiceCampaignData>();
    if (json.HasField("current_campaigns")) {
      JSONObject campaignsJson = json.GetField("current_campaigns");
      foreach (JSONObject item in campaignsJson.list) {
        if (item.IsNotNull()) {
          Campaigns.Add(new ServiceCampaignData(item));
        }
      }

      // Only called when current_campaigns is present, so a reply without it leaves the mission
      // manager's campaigns as they were.
      Managers.Mission.UpdateCampaigns(Campaigns);
    }
    if (json.HasField("hunting_targets")) {
      List<DataObject> dataObjectList = new List<DataObject>();

			JSONObject data = json.GetField ("hunting_targets");
			foreach (JSONObject targetObj in data.list) {
				dataObjectList.Add ((DataObject)new ServiceRivalData (targetObj));
			}
			Managers.Stats.UpdateRivals (dataObjectList);
    }
  }
}
