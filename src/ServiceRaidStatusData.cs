using DorvaDex.Data;

/// <summary>
/// The player's standing in a raid ("raid_info" entry).
/// </summary>
public class ServiceRaidStatusData : ServiceData
{
	public ServiceRaidStatusData()
	{
	}
}
