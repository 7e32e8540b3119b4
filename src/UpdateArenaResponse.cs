/*
 * Reads matchmaking info and battle data for an arena update. Empty objects are used when either
 * key is absent, so neither property is null after JSON construction.
 */
using DorvaDex.Data;

public class UpdateArenaResponse : GameServiceResponse {
    public UpdateArenaResponse() {
    }

    public UpdateArenaResponse(JSONObject json) : base(json) {
        this.MatchmakingData = json.HasField("matchmaking_info") ? new ServiceMatchmakingData(json.GetField("matchmaking_info")) : new ServiceMatchmakingData();
        this.BattleData = json.HasField("battle_data") ? new ServiceCombatData(json.GetField("battle_data")) : new ServiceCombatData();
    }

    public ServiceMatchmakingData MatchmakingData { get; set; }

    public ServiceCombatData BattleData { get; set; }
}
