using DorvaDex.Data;

/// <summary>
/// One entry of a brawl leaderboard.
/// </summary>
public class ServicePvpRankData : ServiceData
{
	public ServicePvpRankData()
	{
	}
}
