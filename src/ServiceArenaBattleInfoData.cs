/*
 * Maps arena battle counters from JSON; Map fills both counts, and the remaining count is worked
 * out again on each read.
 */
using DorvaDex.Data;

public class ServiceArenaBattleInfoData : ServiceData {

	public ServiceArenaBattleInfoData() {}

	public ServiceArenaBattleInfoData(JSONObject json)
	{
		Map(json);
	}

	public int BattlesFought { get; set; }
	public int BattlesRewarded { get; set; }
	/// <summary>
	/// Rewarded 5 and fought 3 give 2; fighting more battles than were rewarded gives a negative
	/// number.
	/// </summary>
	public int BattlesRemaining { get { return BattlesRewarded - BattlesFought; } }
	

	public override void Map (JSONObject json)
	{
		base.Map (json);

		BattlesFought = json.ToJSONInt("battles_fought");
		BattlesRewarded = json.ToJSONInt("battles_rewarded");
	}
}
