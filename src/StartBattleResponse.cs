/*
 * Reads the server's answer to starting a battle. It logs the raw JSON, forwards any mission
 * completions to Managers.Player, and always sets BattleData, using an empty one when battle_data
 * is absent.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public class StartBattleResponse : APIResponse {
    public StartBattleResponse() {
    }

    public StartBattleResponse(JSONObject json)
        : base(json) {
        Debug.Log("start battle response: " + json.ToString());
        // try to populate USE DATA
        if (json.HasField("user_data")) {
            this.UserData = new ServiceUserData(json.GetField("user_data"));
        }

        // try to populate MISSION COMPLETIONS
        if (json.HasField("mission_completions")) {
            this.MissionCompletions = json.ToJSONList<ServiceMissionCompletionData>("mission_completions");
            Managers.Player.UpdateMissionCompletions(this.MissionCompletions);
        }

        // Set the Battle Data
        if (json.HasField("battle_data")) {
            this.BattleData = new ServiceCombatData(json.GetField("battle_data"));
        } else {
            this.BattleData = new ServiceCombatData();
        }
    }

    public ServiceUserData UserData { get; set; }

    public ServiceCombatData BattleData { get; set; }

    public List<ServiceMissionCompletionData> MissionCompletions { get; set; }

    public bool MatchFound {
        // True only when BattleData exists, HostID is not the string "0" and BattleID is positive.
        // For example, HostID "0" with BattleID 12 gives false.
        get { return this.BattleData != null && this.BattleData.HostID != "0" && this.BattleData.BattleID > 0; }
    }

    public bool HasUserData {
        get { return this.UserData != null; }
    }
}
