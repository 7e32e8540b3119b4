using DorvaDex.Data;

/// <summary>
/// One reward tier of a guild war, for the guilds finishing at its rank or better: the card it
/// gives, as a conquest tier does.
/// </summary>
public class ServiceWarRewardData : ServiceData
{
	public ServiceWarRewardData()
	{
	}

	public int rank { get; private set; }
	public int card { get; private set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		rank = json.ToJSONInt("rank");
		if (json.HasField("card"))
		{
			card = json.GetField("card").ToJSONInt("id");
		}
	}
}
