using DorvaDex.Data;

/// <summary>
/// One raid leaderboard entry; isGuild marks an entry that ranks a guild rather than a player.
/// </summary>
public class ServiceRaidRankInfo : ServiceData
{
	public ServiceRaidRankInfo()
	{
	}

	public bool isGuild { get; set; }
}
