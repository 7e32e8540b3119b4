using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Service combat data class.
/// Used only for respresenting combat service data from the backend.
/// Cannot actually perform combat.
/// </summary>
public class ServiceCombatData : ServiceData {
    #region constructors
    /// <summary>
    /// Lists start empty so a default-built instance can be read and compared without null checks;
    /// Map replaces them all.
    /// </summary>
    public ServiceCombatData()
    {
        Turns = new List<ServiceCombatTurnData>();
		AttackDeck = new List<ServiceCombatCardMapData>();
		DefendDeck = new List<ServiceCombatCardMapData>();
        CardMap = new List<ServiceCombatCardMapData>();
        Rewards = new List<ServiceRewardData>();
    }

    /// <summary>
    /// Leaves the lists unset until Map assigns them, so every list but DefendDeck and Rewards
    /// depends on what ToJSONList returns for an absent key.
    /// </summary>
    public ServiceCombatData(JSONObject json)
    {
        Map(json);
    }
    #endregion constructors

    #region properties
    /// <summary>
    /// Gets or sets the battle ID.
    /// </summary>
    /// <value>
    /// The battle ID.
    /// </value>
    public long BattleID { get; set; }

    /// <summary>
    /// Gets or sets the host ID of the users opposed.
    /// </summary>
    /// <value>
    /// The host ID of the users opposed.
    /// </value>
    public string HostID { get; set; }

    public bool HostIsAttacker { get; set; }

    /// <summary>
    /// Gets or sets the attackers commander ID.
    /// </summary>
    /// <value>
    /// The commander ID.
    /// </value>
    public int AttackCommanderID { get; set; }

    /// <summary>
    /// Gets or sets the attack decklist.
    /// </summary>
    /// <value>
    /// The attack decklist.
    /// </value>
    public List<ServiceCombatCardMapData> AttackDeck { get; set; }

    /// <summary>
    /// Gets or sets the defenders commander ID.
    /// </summary>
    /// <value>
    /// The commander ID.
    /// </value>
    public int DefendCommanderID { get; set; }

    /// <summary>
    /// Gets or sets the defend decklist.
    /// </summary>
    /// <value>
    /// The defend decklist.
    /// </value>
    public List<ServiceCombatCardMapData> DefendDeck { get; set; }

    /// <summary>
    /// Gets or sets the size of the enemy.
    /// </summary>
    /// <value>
    /// The size of the enemy.
    /// </value>
    public int EnemySize { get; set; }

    /// <summary>
    /// Gets or sets the enemy identifier.
    /// <strong>Logging purposes only.</strong>
    /// </summary>
    /// <value>
    /// The enemy identifier.
    /// </value>
    public string EnemyID { get; set; }

    public string EnemyName { get; set; }

    /// <summary>
    /// Gets or sets the mission identifier.
    /// </summary>
    /// <value>
    /// The mission identifier.
    /// </value>
    public int MissionID { get; set; }

    /// <summary>
    /// Gets or sets the turns.
    /// </summary>
    /// <value>
    /// The turns.
    /// </value>
    public List<ServiceCombatTurnData> Turns { get; set; }

    /// <summary>
    /// Gets or sets the card map.
    /// </summary>
    /// <value>
    /// The card map.
    /// </value>
    public List<ServiceCombatCardMapData> CardMap { get; set; }

    /// <summary>
    /// Gets or sets the end time.
    /// </summary>
    /// <value>
    /// The end time.
    /// </value>
    public string EndTime { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is winner.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is winner; otherwise, <c>false</c>.
    /// </value>
    public bool IsWinner { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is loser.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is loser; otherwise, <c>false</c>.
    /// </value>
    public bool IsLoser { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance has outcome.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has outcome; otherwise, <c>false</c>.
    /// </value>
    public bool HasOutcome { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance has rewards.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has rewards; otherwise, <c>false</c>.
    /// </value>
    public bool HasRewards { get; set; }

    public List<ServiceRewardData> Rewards { get; set; }
	#endregion properties

	#region battleground effects
	public List<int> attackAbilities { get; private set; }
	public List<int> defendAbilities { get; private set; }

    public int attackPower { get; private set; }
	public int attackPowerCap { get; private set; }
	public int attackPowerRate { get; private set; }
	public int defendPower { get; private set; }
	public int defendPowerCap { get; private set; }
	public int defendPowerRate { get; private set; }

	public string GlobalBgeIcon { get; set; }
	public string GlobalBgeDesc { get; set; }

	public string AttackerBgeIcon { get; set; }
	public string AttackerBgeDesc { get; set; }

	public string DefenderBgeIcon { get; set; }
	public string DefenderBgeDesc { get; set; }

	public int GlobalBgeUid { get; set; }
	public int AttackerBgeUid { get; set; }
	public int DefenderBgeUid { get; set; }
	#endregion


	#region last enemy info
	public bool HasLastTarget { get { return !string.IsNullOrEmpty(lastTargetUID); } }
	public string lastTargetUID { get; private set; }
	public int lastTargetLevel { get; private set; }
	public int lastTargetLP { get; private set; }
	public int lastTargetBR { get; private set; }
	#endregion

	#region other
	public string Message { get; set; }
	#endregion

	#region from service data

	public override void Map(JSONObject json)
	{
		base.Map(json);

		Debug.LogWarning("parsing combat data: " + json.ToString());

		BattleID = json.ToJSONLong("battle_id", 0L);
		HostID = json.ToJSONString("host_id", "0");
		HostIsAttacker = json.ToJSONBool("host_is_attacker", false);
		AttackCommanderID = json.ToJSONInt("attack_commander", 0);
		AttackDeck = json.ToJSONList<ServiceCombatCardMapData>("attack_deck");
		// A missing defend_deck yields an empty list rather than whatever ToJSONList would give,
		// so callers can iterate DefendDeck unconditionally.
		if (json.HasField("defend_deck"))
			DefendDeck = json.ToJSONList<ServiceCombatCardMapData>("defend_deck");
		else
			DefendDeck = new List<ServiceCombatCardMapData>();
		DefendCommanderID = json.ToJSONInt("defend_commander", 0);
		EnemySize = json.ToJSONInt("enemy_size", 0);
		EnemyName = json.ToJSONString("enemy_name", string.Empty);
		EnemyID = json.ToJSONString("enemy_id", "0");

        //custom battleground
        if(json.HasField("battleground_effects")) {
            JSONObject battleground = json.GetField("battleground_effects");

            // Only the first entry of each battleground list is kept; any further entries are
            // ignored.
            if(battleground.HasField("global") && battleground.GetField("global").list.Count > 0) {
                JSONObject bge = battleground.GetField("global")[0];
                GlobalBgeIcon = bge.ToJSONString("web_picture", string.Empty);
                // Shown text is name, colon, newline, desc; with both fields absent this becomes
                // ":\n".
                GlobalBgeDesc = string.Format("{0}:\n{1}", bge.ToJSONString("name", string.Empty),
                    bge.ToJSONString("desc", string.Empty));
                GlobalBgeUid = bge.ToJSONInt("card_uid", 0);
            }

            if(battleground.HasField("attacker") && battleground.GetField("attacker").list.Count > 0) {
                JSONObject bge = battleground.GetField("attacker")[0];
                AttackerBgeIcon = bge.ToJSONString("web_picture", string.Empty);
                AttackerBgeDesc = string.Format("{0}:\n{1}", bge.ToJSONString("name", string.Empty),
                    bge.ToJSONString("desc", string.Empty));
                AttackerBgeUid = bge.ToJSONInt("card_uid", 0);
            }

            if(battleground.HasField("defender") && battleground.GetField("defender").list.Count > 0) {
                JSONObject bge = battleground.GetField("defender")[0];
                DefenderBgeIcon = bge.ToJSONString("web_picture", string.Empty);
                DefenderBgeDesc = string.Format("{0}:\n{1}", bge.ToJSONString("name", string.Empty),
                    bge.ToJSONString("desc", string.Empty));
                DefenderBgeUid = bge.ToJSONInt("card_uid", 0);
            }
        }

		// The ability lists and power values are read only when attack_abilities is present, and
		// then defend_abilities and both power config objects are read along with it. Without it
		// they keep their previous values, null or zero on a fresh instance.
		if (json.HasField("attack_abilities"))
		{
			attackAbilities = json.ToJSONIntList("attack_abilities");
			defendAbilities = json.ToJSONIntList("defend_abilities");

            attackPower = json.ToJSONInt("attack_power", 0);
            defendPower = json.ToJSONInt("defend_power", 0);

			JSONObject config = json.GetField("attack_power_config");
			attackPowerCap = config.ToJSONInt("cap", 0);
			attackPowerRate = config.ToJSONInt("rate", 0);

            config = json.GetField("defend_power_config");
            defendPowerCap = config.ToJSONInt("cap", 0);
            defendPowerRate = config.ToJSONInt("rate", 0);
		}

		Turns = json.ToJSONList<ServiceCombatTurnData>("turn");
        CardMap = json.ToJSONList<ServiceCombatCardMapData>("card_map");

		// IsLoser is always the inverse of IsWinner once an outcome exists. With no winner field,
		// HasOutcome, IsWinner and IsLoser keep their prior values.
		if (json.HasField("winner"))
		{
			HasOutcome = true;
			IsWinner = json.ToJSONBool("winner", false);
			IsLoser = !IsWinner;
		}

		#region last enemy info
		// HasLastTarget is derived from lastTargetUID, so a missing user_id leaves it false even
		// when last_target_info is present.
		if (json.HasField("last_target_info"))
		{
			JSONObject lastTarget = json.GetField("last_target_info");
			lastTargetUID = lastTarget.ToJSONString("user_id", string.Empty);
			lastTargetLevel = lastTarget.ToJSONInt("level", 0);
			lastTargetLP = lastTarget.ToJSONInt("league_points", 0);
			lastTargetBR = lastTarget.ToJSONInt("battle_rating", 0);
		}
		#endregion

		// HasRewards follows the presence of the field, not its length, so an empty rewards array
		// still sets it to true.
		if (json.HasField("rewards"))
		{
			HasRewards = true;
			Rewards = json.ToJSONList<ServiceRewardData>("rewards");
		}
		else
		{
			HasRewards = false;
			Rewards = new List<ServiceRewardData>();
		}

        // Message is reset on every Map, so any text set before remapping is lost.
        Message = string.Empty;

    }
	#endregion from service data

	#region methods
	#region methods (gets)
	public bool InLiveBattle
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Map never assigns MissionID, so this stays false unless a caller sets the ID.
	/// </summary>
	public bool MissionExists
	{
		get
		{
			return MissionID > 0;
		}
	}
	#endregion methods (gets)

	#region methods (misc)
	/// <summary>
	/// Returns a <see cref="System.String" /> that represents this instance.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String" /> that represents this instance.
	/// </returns>
	public override string ToString()
	{
		return string.Format("[ServiceCombatData: BattleID={0}, HostID={1}, HostIsAttacker={2}, AttackCommanderID={3}, AttackDeck={4}, DefendCommanderID={5}, EnemySize={6}, MissionID={7}, Turns={8}, CardMap={9}, EndTime={10}, IsWinner={11}, IsLoser={12}, InLiveBattle={13}, MissionExists={14}]", BattleID, HostID, HostIsAttacker, AttackCommanderID, AttackDeck, DefendCommanderID, EnemySize, MissionID, Turns, CardMap, EndTime, IsWinner, IsLoser, InLiveBattle, MissionExists);
	}

	/// <summary>
	/// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
	/// </summary>
	/// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
	/// <returns>
	///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
	/// </returns>
	public override bool Equals(object obj)
	{
		return base.Equals(obj);
	}

	/// <summary>
	/// Determines whether the specified <see cref="ServiceCombatData" /> is equal to this instance.
	/// </summary>
	/// <param name="other">The other.</param>
	/// <returns>
	///   <c>true</c> if the specified <see cref="ServiceCombatData" /> is equal to this instance; otherwise, <c>false</c>.
	/// </returns>
	public bool Equals(ServiceCombatData other)
	{
		// Two battles are equal when ID, host and outcome flag match and their turn lists match
		// position by position under the turn equality below.
		if (other == null) return false;

		//check turns for equals
		bool turnEquals = Turns.Count == other.Turns.Count;
		int i = 0;

		if (turnEquals)
		{
			foreach (ServiceCombatTurnData data in Turns)
			{
				// This uses the turn type's overloaded != operator, which compares turn number and
				// list sizes, not references.
				if (data != other.Turns[i])
				{
					turnEquals = false;
					break;
				}
				else
					turnEquals = true;

				i++;
			}
		}

		return BattleID == other.BattleID &&
			HostID == other.HostID &&
			HasOutcome == other.HasOutcome &&
			turnEquals;
	}
	#endregion methods (misc)
	#endregion methods
}
