using DorvaDex.Data;

/// <summary>
/// One store upgrade offer (the deck slot upgrade, bought with War Bonds or gold).
/// </summary>
public class ServiceUpgradeData : ServiceData
{
	public ServiceUpgradeData()
	{
	}

	public ServiceUpgradeData(JSONObject json)
	{
		Map(json);
	}
}
