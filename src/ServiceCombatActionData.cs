/*
 * Parses one combat action: the acting card UID, skill, target list and value, plus nested block
 * and status entries that their own classes parse. The private text properties flatten those lists
 * for ToString.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class ServiceCombatActionData : ServiceData {

	public ServiceCombatActionData() 
	{}

	public ServiceCombatActionData(JSONObject json)
	{
		Map(json);
	}

    public int CardUID { get; set; }
	public string SkillID { get; set; }
	public List<int> Targets { get; set; }
	public int Value { get; set; }
	public List<ServiceCombatBlockData> Block { get; set; }
	public List<ServiceCombatStatusData> Status { get; set; }


	public override void Map (JSONObject json)
	{
		base.Map (json);

        CardUID = json.ToJSONInt ("card_uid");
		// A missing skill_id reads as the string "0" rather than as empty.
		SkillID = json.ToJSONString ("skill_id", "0");
		Targets = json.ToJSONIntList ("targets");
		Value = json.ToJSONInt ("value");
		Block = json.ToJSONList<ServiceCombatBlockData>("block");
		Status = json.ToJSONList<ServiceCombatStatusData>("status");
	}

	private string StatusText
	{
		get {
			string ret = string.Empty;
			foreach(var item in Status) {
				ret += item.ToString();	
			}
			return ret;
		}
	}

	private string BlockText
	{
		get {
			string ret = string.Empty;
            foreach(var item in Block) {
				ret += item.ToString();
			}
			return ret;
		}
	}

	/// <summary>
	/// Targets are joined without separators, so targets 3 and 12 print as "312".
	/// </summary>
	private string TargetText
	{
		get {
			string ret = string.Empty;
			foreach(var item in Targets) {
				ret += item.ToString(); 
			}
			return ret;
		}
	}

	public override string ToString ()
	{
		return string.Format ("[ServiceCombatActionData: CardUID={0}, SkillID={1}, Targets={2}, Value={3}, Block={4}, Status={5}]", CardUID, SkillID, TargetText, Value, BlockText, StatusText);
	}
}
