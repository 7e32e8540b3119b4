/*
 * Turns one key-value node of combat JSON into a pair of card UID and card ID.
 */
using System;
using Tyrant.Utils;
using DorvaDex.Data;

public class ServiceCombatCardMapData : ServiceData {
	
	public ServiceCombatCardMapData() {}

	public ServiceCombatCardMapData(int cardUID, int cardID) {
		this.CardUID = cardUID;
		this.CardID = cardID;
	}

	public ServiceCombatCardMapData(JSONObject json)
	{
		Map(json);
	}

	public int CardUID {get; set; }
   	public int CardID {get; set; }
	
	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		// The node's key is the UID and its own value is the card ID, so "17": 3051 gives CardUID
		// 17 and CardID 3051. A FormatException from either parse navigates to the home screen and
		// leaves that field unchanged, and the second parse still runs.
		try {
		    CardUID = json.Key.ToInt();
		}
		catch (FormatException)
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Home);
		}
		
		try {
		    CardID = json.OwnToJSONInt();
		}
		catch (FormatException)
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Home);
		}
	}

	public override string ToString ()
	{
		return string.Format ("[ServiceCombatCardMapData: CardUID={0}, CardID={1}]", CardUID, CardID);
	}
}
