/*
 * Maps a promotional card offer from JSON into its card id and the cost read from "wb_cost".
 */
using Tyrant;
using DorvaDex.Data;

public class ServicePromoCardData : ServiceData
{
	public ServicePromoCardData()
	{
	}
	
	public ServicePromoCardData(JSONObject json)
	{
		Map(json);
	}
	
	public int CardID
	{
		get; set;
	}

	public int Cost
	{
		get; set;
	}

	public override void Map(JSONObject json)
	{
		base.Map(json);
		CardID = json.ToJSONInt("card_id");
		Cost = json.ToJSONInt("wb_cost");
	}
}
