using UnityEngine;
using Tyrant;
using DorvaDex.Data;

// **role: Store the X/Y hand positions in the dungeon
// it is used for ally heals and skills instead of where they are in the deck.

public class ServiceHandPosData : ServiceData
{
	public int X
	{
		get; set;
	}
	public int Y
	{
		get; set;
	}
	public ServiceHandPosData()
	{
	}
	public ServiceHandPosData(JSONObject json) : base(json)
	{
		X = JSONUtils.ToJSONInt(json, "x");
		Y = JSONUtils.ToJSONInt(json, "y");
	}
}
