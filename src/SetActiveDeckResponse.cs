/*
 * Reads the user data and deck list returned after changing the active deck; both are read without
 * presence checks.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class SetActiveDeckResponse : GameServiceResponse {
	public SetActiveDeckResponse() {
	}

    public SetActiveDeckResponse(JSONObject json) : base(json) {
        this.UserData = new ServiceUserData(json.GetField("user_data"));
        Decks = json.ToJSONList<ServiceDeckData>( "user_decks");
    }

    public ServiceUserData UserData { get; set; }

    public List<ServiceDeckData> Decks { get; set; }
}
