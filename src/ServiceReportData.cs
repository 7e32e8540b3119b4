using DorvaDex.Data;

/// <summary>
/// One battle report; the replies keep only reports that carry a "data" field, which tells the
/// battle: the opponent's name and whether the player won.
/// </summary>
public class ServiceReportData : ServiceData
{
	public ServiceReportData()
	{
	}

	public ServiceReportData(JSONObject json)
	{
		Map(json);
	}

	public string EnemyName { get; set; }

	public bool IsWinner { get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);

		JSONObject data = json.GetField("data");
		EnemyName = data.ToJSONString("enemy_name", string.Empty);
		IsWinner = data.ToJSONBool("winner", false);
	}
}
