using DorvaDex.Data;

/// <summary>
/// One rival ("hunting_targets" entry), handed to the stats manager.
/// </summary>
public class ServiceRivalData : ServiceData
{
	public ServiceRivalData()
	{
	}

	public ServiceRivalData(JSONObject json)
	{
		Map(json);
	}
}
