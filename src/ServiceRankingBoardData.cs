using DorvaDex.Data;

/// <summary>
/// A conquest leaderboard (global or zone, top or influence).
/// </summary>
public class ServiceRankingBoardData : ServiceData
{
	public ServiceRankingBoardData()
	{
	}

	public ServiceRankingBoardData(JSONObject json)
	{
		Map(json);
	}
}
