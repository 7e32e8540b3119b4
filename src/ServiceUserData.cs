using DorvaDex.Data;

/// <summary>
/// The player's state block (user_data) that most replies carry; PlayerManager.UpdateUserData takes
/// the player's name, rating, currencies, energy and limits from it. Missing keys read as 0 or "".
/// </summary>
public class ServiceUserData : ServiceData
{
	public ServiceUserData()
	{
	}

	public ServiceUserData(JSONObject json)
	{
		Map(json);
	}

	public string Name { get; private set; }
	/// <summary>
	/// The arena rating shown beside the trophy.
	/// </summary>
	public int TrophyRating { get; private set; }
	public int Stars { get; private set; }
	public int Gold { get; private set; }
	public int WarBonds { get; private set; }
	public int SalvagePoints { get; private set; }
	public int MaxSalvage { get; private set; }
	public int MaxCards { get; private set; }
	public int Energy { get; private set; }
	/// <summary>
	/// Server time (seconds) at which Energy was last counted; recharge runs on from there.
	/// </summary>
	public long EnergyUpdateTime { get; private set; }
	public int Stamina { get; private set; }
	public long StaminaUpdateTime { get; private set; }
	/// <summary>
	/// 1 asks the player to choose a name (ArenaController opens the name popup).
	/// </summary>
	public int NameChanges { get; private set; }
	public int ArenaBattles { get; private set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		Name = json.ToJSONString("name", string.Empty);
		TrophyRating = json.ToJSONInt("rating");
		Stars = json.ToJSONInt("stars_earned");
		Gold = json.ToJSONInt("gold");
		WarBonds = json.ToJSONInt("war_bonds");
		SalvagePoints = json.ToJSONInt("salvage_points");
		MaxSalvage = json.ToJSONInt("max_salvage");
		MaxCards = json.ToJSONInt("max_cards");
		Energy = json.ToJSONInt("energy");
		EnergyUpdateTime = json.ToJSONLong("energy_update_time");
		Stamina = json.ToJSONInt("stamina");
		StaminaUpdateTime = json.ToJSONLong("stamina_update_time");
		NameChanges = json.ToJSONInt("name_changes");
		ArenaBattles = json.ToJSONInt("arena_battles");
	}

	public override string ToString()
	{
		return string.Format("[ServiceUserData: Name={0}, Gold={1}, WarBonds={2}, Energy={3}]", Name, Gold, WarBonds, Energy);
	}
}
