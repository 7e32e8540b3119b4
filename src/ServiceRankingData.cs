using System.Collections.Generic;
using DorvaDex.Data;

/// <summary>
/// One row of a leaderboard (or the player's own rank). The reply passes its ranking types along;
/// nothing in a row is read per type yet.
/// </summary>
public class ServiceRankingData : ServiceData
{
	public ServiceRankingData()
	{
	}

	public ServiceRankingData(JSONObject json, List<ServiceRankingTypeData> types)
	{
		Map(json);
	}
}
