using DorvaDex.Data;

/// <summary>
/// The active brawl event. Built from the whole reply (which holds "active_brawl_data"), not from
/// that field alone.
/// </summary>
public class ServicePvpEventData : ServiceData
{
	public ServicePvpEventData()
	{
	}

	public ServicePvpEventData(JSONObject json)
	{
		Map(json);
	}
}
