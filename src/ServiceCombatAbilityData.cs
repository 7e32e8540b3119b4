/*
 * Maps an ability ID, and whether it belongs to the attacker, from one combat JSON entry.
 */
using DorvaDex.Data;

public class ServiceCombatAbilityData : ServiceData
{
	public ServiceCombatAbilityData() { }

	public ServiceCombatAbilityData(JSONObject json)
	{
		Map (json);
	}

	public int AbilityID { get; set; }
	public bool IsAttacker { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		AbilityID = json.ToJSONInt ("ability_id");
		// Only the integer 1 counts as true.
		IsAttacker = json.ToJSONInt ("is_attacker") == 1;
	}
}
