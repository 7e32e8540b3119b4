using DorvaDex.Data;

/// <summary>
/// A card pack offered in the store, priced in gold or War Bonds (a pack with a gold cost is sold
/// for gold).
/// </summary>
public class ServiceStorePackData : ServiceData
{
	public ServiceStorePackData()
	{
	}

	public ServiceStorePackData(JSONObject json)
	{
		Map(json);
	}

	public int PackID { get; private set; }
	public string Name { get; private set; }
	public string Desc { get; private set; }
	public string Picture { get; private set; }
	public int GoldCost { get; private set; }
	public int WarBondCost { get; private set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		PackID = json.ToJSONInt("id");
		Name = json.ToJSONString("name", string.Empty);
		Desc = json.ToJSONString("desc", string.Empty);
		Picture = json.ToJSONString("picture", string.Empty);
		GoldCost = json.ToJSONInt("gold_cost");
		WarBondCost = json.ToJSONInt("wb_cost");
	}
}
