using DorvaDex.Data;

/// <summary>
/// A reward the server grants: a battle's rewards and the gift package ("gift_package"). Absent
/// amounts are 0, as is CardID without a card.
/// </summary>
public class ServiceRewardData : ServiceData
{
	public ServiceRewardData()
	{
	}

	public ServiceRewardData(JSONObject json)
	{
		Map(json);
	}

	public int Gold { get; private set; }
	public int WarBonds { get; private set; }
	public int SalvagePoints { get; private set; }
	public int CardID { get; private set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		Gold = json.ToJSONInt("gold", 0);
		WarBonds = json.ToJSONInt("wb", 0);
		SalvagePoints = json.ToJSONInt("sp", 0);
		CardID = json.ToJSONInt("card", 0);
	}
}
