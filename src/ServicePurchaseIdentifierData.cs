using DorvaDex.Data;

/// <summary>
/// One War Bond pack sold for real money: the platform store's product identifier and how the pack
/// shows in the store. The price comes from the platform store.
/// </summary>
public class ServicePurchaseIdentifierData : ServiceData
{
	public ServicePurchaseIdentifierData()
	{
	}

	public string Identifier { get; private set; }
	public int Warbonds { get; private set; }
	public string Icon { get; private set; }
	public string Discount { get; private set; }
	public string SpecialIcon { get; private set; }
	public bool Hidden { get; private set; }
	public string WebPicture { get; private set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		Identifier = json.ToJSONString("identifier", string.Empty);
		Warbonds = json.ToJSONInt("war_bonds");
		Icon = json.ToJSONString("icon", string.Empty);
		Discount = json.ToJSONString("discount", string.Empty);
		SpecialIcon = json.ToJSONString("special_icon", string.Empty);
		Hidden = json.ToJSONBool("hidden", false);
		WebPicture = json.ToJSONString("web_picture", string.Empty);
	}
}
