using DorvaDex.Data;

/// <summary>
/// One entry of a reply's "warnings" list.
/// </summary>
public class ServiceWarningData : ServiceData
{
	public ServiceWarningData()
	{
	}

	public ServiceWarningData(JSONObject json)
	{
		Map(json);
	}

	public string Message { get; private set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		Message = json.ToJSONString("message", string.Empty);
	}
}
