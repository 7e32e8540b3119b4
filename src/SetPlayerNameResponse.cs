/*
 * Reads the refreshed user data returned after a player name change.
 */
using DorvaDex.Data;

public class SetPlayerNameResponse : GameServiceResponse {
    public SetPlayerNameResponse() {
    }

    public SetPlayerNameResponse(JSONObject json) : base(json) {
        this.UserData = new ServiceUserData(json.GetField("user_data"));
    }
    public ServiceUserData UserData { get; set; }
}
