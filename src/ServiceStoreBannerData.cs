using DorvaDex.Data;

/// <summary>
/// The store's banner ("store_banner"), kept whole for the store banner widget.
/// </summary>
public class ServiceStoreBannerData : ServiceData
{
	public ServiceStoreBannerData()
	{
	}

	public ServiceStoreBannerData(JSONObject json)
	{
		Map(json);
	}
}
