/*
 * Carries nothing beyond what the base response reads.
 */
using DorvaDex.Data;

public class UpdateBattleResponse : GameServiceResponse {
    public UpdateBattleResponse() {
    }

    public UpdateBattleResponse(JSONObject json) : base(json) {
    }
}
