using DorvaDex.Data;

/// <summary>
/// The request that a reply answers, as the server echoes it under "request": the message name and
/// the product (pack or promo id) that the request named.
/// </summary>
public class ServiceRequestData : ServiceData
{
	public ServiceRequestData()
	{
	}

	public ServiceRequestData(JSONObject json)
	{
		Map(json);
	}

	public string Message { get; private set; }
	public int ProductID { get; private set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		Message = json.ToJSONString("message", string.Empty);
		ProductID = json.ToJSONInt("product_id");
	}
}
