/*
 * Maps one block entry of a combat action, made of the blocking card UID, a skill and a value, and
 * formats them in ToString.
 */
using DorvaDex.Data;

public class ServiceCombatBlockData : ServiceData {

	public ServiceCombatBlockData() {}

	public ServiceCombatBlockData(JSONObject json)
	{
		Map(json);
	}

	public int CardUID { get; set; }
	public string SkillID { get; set; }
	public int Value { get; set; }


	public override void Map (JSONObject json)
	{
		base.Map (json);

		CardUID = json.ToJSONInt ("card_uid");
		// The skill is read from the key skill, not skill_id as in the action entry.
		SkillID = json.ToJSONString ("skill");
		Value = json.ToJSONInt ("value");
	}

	public override string ToString ()
	{
		return string.Format ("[ServiceCombatBlockData: CardUID={0}, SkillID={1}, Value={2}]", CardUID, SkillID, Value);
	}
}
