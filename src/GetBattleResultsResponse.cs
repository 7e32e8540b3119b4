using System.Collections.Generic;
using DorvaDex.Data;

/// <summary>
/// Reply to a battle's results and to a battle fought whole. As an APIResponse it hands the cards
/// owned (user_cards), the new cards, the campaigns and the guild quests to the managers.
/// </summary>
public class GetBattleResultsResponse : APIResponse {
  public ServiceUserData UserData { get; set; }
	public ServiceCombatData BattleData { get; set; }
	/// <summary>
	/// False when the reply had no user_data.
	/// </summary>
	public bool HasUserData { get { return UserData != null; } }

  public GetBattleResultsResponse() {
  }

  public GetBattleResultsResponse(JSONObject json) : base(json) {

    if (json.HasField("user_data")) {
      UserData = new ServiceUserData(json.GetField("user_data"));
    }

    if (json.HasField("battle_data")) {
      BattleData = new ServiceCombatData(json.GetField("battle_data"));
    }
    else {
      // BattleData is never null: a missing battle_data gives an empty ServiceCombatData.
      BattleData = new ServiceCombatData();
    }
  }
}
