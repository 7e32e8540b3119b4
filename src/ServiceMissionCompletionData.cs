/*
 * Maps one mission's completion record from JSON, taking the mission id from the object's Key
 * instead of a field. It keeps the completion count, item-found flag, level and three star values,
 * and IsCompleted is derived from the count.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Utils;

public class ServiceMissionCompletionData : ServiceData
{
    public ServiceMissionCompletionData()
    {
    }

    public ServiceMissionCompletionData(JSONObject json)
    {
        Map(json);
    }

    public int MissionID
    {
        get; set;
    }

    public bool FoundItem
    {
        get; set;
    }

    public int Completions
    {
        get; set;
    }

	public int Level
	{
		get; set;
	}

	public int Star1
	{
		get; set;
	}
	public int Star2
	{
		get; set;
	}
	public int Star3
	{
		get; set;
	}

    /// <summary>
    /// One or more completions means completed; zero means not yet.
    /// </summary>
    public bool IsCompleted
    {
        get
        {
            return Completions > 0;
        }
    }

    public override void Map(JSONObject json)
    {		
        base.Map(json);
        // MissionID is converted from json.Key rather than read from a named field.
        MissionID = json.Key.ToInt();
        Completions = JSONUtils.ToJSONInt(json, "number");
        // Any value above zero reads as true, so both 0 and negative values give false.
        FoundItem = JSONUtils.ToJSONInt(json, "found_item") > 0;
		Level = JSONUtils.ToJSONInt(json, "complete");

		Star1 = JSONUtils.ToJSONInt(json, "star1");
		Star2 = JSONUtils.ToJSONInt(json, "star2");
		Star3 = JSONUtils.ToJSONInt(json, "star3");
    }

    public override string ToString()
    {
        return string.Format("[ServiceMissionCompletionData: MissionID={0}, Completions={1}, Level={2}]", MissionID, Completions, Level);
    }
}
