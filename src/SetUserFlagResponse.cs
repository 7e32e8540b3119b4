/*
 * Carries nothing beyond what the base response reads.
 */
using DorvaDex.Data;

public class SetUserFlagResponse : GameServiceResponse {
    public SetUserFlagResponse() {
    }

    public SetUserFlagResponse(JSONObject json) 
        : base(json) {
    }
}
