/*
 * Reads the server's answer to playing a card and pushes parts of it into shared managers while
 * constructing. Mission completions go to Managers.Player, brawl data to Managers.Stats and any
 * gift package to Managers.Initialization.LastResponse, so building this object changes state
 * beyond its own properties. UserData, Cards and MissionCompletions stay null when their keys are
 * missing, while BattleData is always set.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class PlayCardResponse : APIResponse {
    public PlayCardResponse() {
    }

    public PlayCardResponse(JSONObject json)
        : base(json) {
        if (json.HasField("user_data")) {
            this.UserData = new ServiceUserData(json.GetField("user_data"));
        }

        if (json.HasField("user_cards")) {
            // Cards is created only inside this branch, so it is null rather than empty when
            // user_cards is absent; the index keeps keys paired with cards.
            Cards = new List<ServiceCardData>();
            int cardIndex = 0;
            JSONObject cards = json.GetField("user_cards");
            foreach (JSONObject card in cards.list) {
                if (card) {
                    this.Cards.Add(new ServiceCardData(Convert.ToInt32(cards.keys[cardIndex]), card));
                }
                cardIndex++;
            }
        }

        if (json.HasField("mission_completions")) {
            this.MissionCompletions = json.ToJSONList<ServiceMissionCompletionData>("mission_completions");
            Managers.Player.UpdateMissionCompletions(this.MissionCompletions);
        }

        if (json.HasField("battle_data")) {
            this.BattleData = new ServiceCombatData(json.GetField("battle_data"));
        } else {
            this.BattleData = new ServiceCombatData();
        }

        if (json.HasField("player_brawl_data")) {
            Managers.Stats.SetPlayerBrawlData(json.GetField("player_brawl_data"));
        }

        if (json.HasField("gift_package")) {
            ServiceRewardData giftPackageData = new ServiceRewardData(json.GetField("gift_package"));
            Managers.Initialization.LastResponse.GiftPackage = giftPackageData;
        }

        // Runs last because the branch above guarantees BattleData is non-null.
        BattleData.Message = json.ToJSONString("combat_message");
    }

    public ServiceUserData UserData { get; set; }

    public List<ServiceCardData> Cards { get; set; }

    public ServiceCombatData BattleData { get; set; }

    public List<ServiceMissionCompletionData> MissionCompletions { get; set; }

    public bool HasUserData {
        get { return this.UserData != null; }
    }
}
