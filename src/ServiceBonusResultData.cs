/*
 * Wraps one main bonus and a list of reward bonuses; ServiceBonusData parses each of them from the
 * bonus and rewards keys.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class ServiceBonusResultData : ServiceData {

	public ServiceBonusResultData() 
	{
		Bonus = new ServiceBonusData ();
		Rewards = new List<ServiceBonusData> ();
	}

	/// <summary>
	/// Unlike the empty constructor, this one leaves Bonus null when the bonus key is absent.
	/// </summary>
	public ServiceBonusResultData(JSONObject json)
	{
		Map(json);
	}

	public ServiceBonusData Bonus { get; set; }
	public List<ServiceBonusData> Rewards { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);

		if (json == null) return;

		if (json.HasField ("bonus")) {
			Bonus = new ServiceBonusData(json.GetField("bonus"));
		}

		Rewards = json.ToJSONList<ServiceBonusData>("rewards");
	}
}
