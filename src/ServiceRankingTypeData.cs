using DorvaDex.Data;

/// <summary>
/// One kind of ranking listed in a ranking reply's "ranking_types".
/// </summary>
public class ServiceRankingTypeData : ServiceData
{
	public ServiceRankingTypeData()
	{
	}
}
