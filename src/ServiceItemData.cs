/*
 * Holds an item id and count read from JSON; the two-argument constructor sets the id first and
 * then maps, so an "id" field, when present, replaces it.
 */
using DorvaDex.Data;

public class ServiceItemData : ServiceData
{
	public int itemID
	{
		get; set;
	}
	public int quantity
	{
		get; set;
	}
	public ServiceItemData()
	{
	}
	public ServiceItemData(int itemID, JSONObject json)
	{
		this.itemID = itemID;
		Map(json);
	}
	public override void Map(JSONObject json)
	{
		base.Map(json);
		if(json.HasField("id"))
		{
			itemID = JSONUtils.ToJSONInt(json, "id", this.itemID);
		}
		// The count comes from "amount" when that field exists, otherwise from "number".
		if (json.HasField("amount"))
		{
			quantity = JSONUtils.ToJSONInt(json, "amount");
		}
		else
		{
			quantity = JSONUtils.ToJSONInt(json, "number");
		}
	}
}
