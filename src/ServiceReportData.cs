using DorvaDex.Data;

/// <summary>
/// One battle report; the replies keep only reports that carry a "data" field.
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
}
