using System.Collections.Generic;
using DorvaDex.Data;

public class GetBattleResultsResponse : GameServiceResponse {
  public ServiceUserData UserData { get; set; }
	public ServiceCombatData BattleData { get; set; }
  public List<ServiceGuildQuestData> guildQuestData { get; private set; }
	public List<ServiceCampaignData> Campaigns { get; private set; }
  public List<ServiceCardData> newCards { get; private set; }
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

		if (json.HasField ("faction_quests")) {
			guildQuestData = json.ToJSONList<ServiceGuildQuestData> ("faction_quests");
      // The guild manager gets this same list instance. guildQuestData stays null without
      // faction_quests.
      Managers.Guild.guildQuestData = guildQuestData;
		}

		Campaigns = new List<ServiceCampaignData>();
		if (json.HasField("current_campaigns")) {
			JSONObject campaignsJson = json.GetField("current_campaigns");
			foreach (JSONObject item in campaignsJson.list) {
				if (item.IsNotNull()) {
					Campaigns.Add(new ServiceCampaignData(item));
				}
			}

      Managers.Mission.UpdateCampaigns(Campaigns);
		}

    // handle victory new cards
    newCards = new List<ServiceCardData>();
    // Each ID becomes one new card of quantity 1. The mission manager's newCards is replaced only
    // when new_cards is present; otherwise its earlier list is left in place.
    List<int> newcards = JSONUtils.ToJSONIntList(json, "new_cards");
    if (newcards != null) {
      foreach (int cardid in newcards) {
        newCards.Add(new ServiceCardData {
          CardID = cardid,
          Quantity = 1,
          IsNew = true
        });
      }
      Managers.Mission.newCards = newCards;
    }
  }
}
