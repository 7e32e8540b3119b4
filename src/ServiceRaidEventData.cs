using DorvaDex.Data;

/// <summary>
/// One running raid ("current_raids" entry).
/// </summary>
public class ServiceRaidEventData : ServiceData
{
	public ServiceRaidEventData()
	{
	}
}
