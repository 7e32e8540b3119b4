/*
 * Parses as a normal purchase reply, then hands any player_brawl_data object to the stats manager.
 */
using DorvaDex.Data;

public class BuyPackResponse : BuyResponse
{
	public BuyPackResponse()
	{
	}
	
	public BuyPackResponse(JSONObject json) : base (json)
	{
		if (json.HasField("player_brawl_data"))
		{
			Managers.Stats.SetPlayerBrawlData(json.GetField("player_brawl_data"));
		}
	}
}
