using DorvaDex.Data;

/// <summary>
/// A reward the server grants: a battle's rewards and the gift package ("gift_package").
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
}
