using DorvaDex.Data;
using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// Service combat turn data class.
/// Represents data for each combat turn.
/// </summary>
public class ServiceCombatTurnData : ServiceData
{
	#region constructors
	/// <summary>
	/// Lists start empty so the Has* getters and Equals work on a default-built turn.
	/// </summary>
	public ServiceCombatTurnData()
	{
		BeginData = new List<ServiceCombatStatusData>();
        Draws = new List<ServiceCombatDrawData>();
        Abilities = new List<ServiceCombatAbilityData>();
        AbilityActions = new List<ServiceCombatActionData>();
		Plays = new List<ServiceCombatPlayData>();
		Actions = new List<ServiceCombatActionData>();
        Upkeep = new List<ServiceCombatUpkeepData>();
        EndData = new List<ServiceCombatStatusData>();
        TokenData = new List<ServiceCombatTokenData>();
        AttackRemovals = new List<int>();
        DefendRemovals = new List<int>();
	}

	/// <summary>
	/// Turns built from JSON rely entirely on Map for their lists. The removal lists stay null when
	/// no removal field exists.
	/// </summary>
	public ServiceCombatTurnData(JSONObject json)
	{
		Map(json);
	}
    #endregion constructors

    #region properties
    /// <summary>
    /// Gets or sets the turn.
    /// </summary>
    /// <value>
    /// The turn.
    /// </value>
    public int Turn { get; set; }

	/// <summary>
	/// Gets or sets the begin data.
	/// </summary>
	/// <value>
	/// The begin data.
	/// </value>
	public List<ServiceCombatStatusData> BeginData { get; set; }

    /// <summary>
    /// Gets or sets the draws.
    /// </summary>
    /// <value>
    /// The draws.
    /// </value>
    public List<ServiceCombatDrawData> Draws { get; set; }

    /// <summary>
    /// Gets or sets the abilities.
    /// </summary>
    /// <value>
    /// The abilities.
    /// </value>
    public List<ServiceCombatAbilityData> Abilities { get; set; }

    /// <summary>
    /// Gets or sets the ability actions.
    /// </summary>
    /// <value>
    /// The ability actions.
    /// </value>
    public List<ServiceCombatActionData> AbilityActions { get; set; }

    /// <summary>
    /// Gets or sets the plays.
    /// </summary>
    /// <value>
    /// The plays.
    /// </value>
    public List<ServiceCombatPlayData> Plays { get; set; }

	/// <summary>
	/// Gets or sets the actions.
	/// </summary>
	/// <value>
	/// The actions.
	/// </value>
	public List<ServiceCombatActionData> Actions { get; set; }

    /// <summary>
    /// Gets or sets the upkeep.
    /// </summary>
    /// <value>
    /// The upkeep.
    /// </value>
    public List<ServiceCombatUpkeepData> Upkeep { get; set; }

    /// <summary>
    /// Gets or sets the end data.
    /// </summary>
    /// <value>
    /// The end data.
    /// </value>
    public List<ServiceCombatStatusData> EndData { get; set; }

    /// <summary>
    /// Gets or sets the token data.
    /// </summary>
    /// <value>
    /// The token data.
    /// </value>
    public List<ServiceCombatTokenData> TokenData { get; set; }

    /// <summary>
    /// Gets or sets the attack removals.
    /// </summary>
    /// <value>
    /// The attack removals.
    /// </value>
    public List<int> AttackRemovals { get; set; }

    /// <summary>
    /// Gets or sets the defend removals.
    /// </summary>
    /// <value>
    /// The defend removals.
    /// </value>
    public List<int> DefendRemovals { get; set; }
	#endregion properties

	#region gets
	public bool HasBeginData
	{
		get
		{
			return BeginData.Count > 0;
		}
	}

	public bool HasDraws
	{
		get
		{
			return Draws.Count > 0;
		}
	}

	public bool HasAbilities
	{
		get
		{
			return Abilities.Count > 0;
		}
	}

	public bool HasAbilityActions
	{
		get
		{
			return AbilityActions.Count > 0;
		}
	}

	public bool HasPlays
	{
		get
		{
			return Plays.Count > 0;
		}
	}

	public bool HasActions
	{
		get
		{
			return Actions.Count > 0;
		}
	}

	public bool HasUpkeep
	{
		get
		{
			return Upkeep.Count > 0;
		}
	}

	public bool HasEndData
	{
		get
		{
			return EndData.Count > 0;
		}
	}
	#endregion gets

	#region from service data

	public override void Map(JSONObject json)
	{
		base.Map(json);

		// The turn number comes from the JSON key of this entry, so turn objects must arrive keyed
		// by their number.
		Turn = json.Key.ToInt();
		BeginData = json.ToJSONList<ServiceCombatStatusData>("begin");
        Draws = json.ToJSONList<ServiceCombatDrawData>("draws");
        Abilities = json.ToJSONList<ServiceCombatAbilityData>("abilities");
        AbilityActions = json.ToJSONList<ServiceCombatActionData>("ability_actions");
		Plays = json.ToJSONList<ServiceCombatPlayData>("plays");
        // Upkeep is parsed before actions here, but the two lists stay separate, so the property
        // order does not matter.
        Upkeep = json.ToJSONList<ServiceCombatUpkeepData>("upkeep");
		Actions = json.ToJSONList<ServiceCombatActionData>("actions");
		EndData = json.ToJSONList<ServiceCombatStatusData>("end");
        TokenData = json.ToJSONList<ServiceCombatTokenData>("tokens");
        // Both kill lists are read from the same removal object. When it is absent they are not
        // assigned: null after the JSON constructor, empty after the default one.
        if(json.HasField("removal"))
        {
            AttackRemovals = json.GetField("removal").ToJSONIntList("attack_kill");
            DefendRemovals = json.GetField("removal").ToJSONIntList("defend_kill");
        }
	}
	#endregion from service data

	#region methods
	#region methods (misc)
	/// <summary>
	/// Returns a <see cref="System.String" /> that represents this instance.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String" /> that represents this instance.
	/// </returns>
	public override string ToString()
	{
		return string.Format("[ServiceCombatTurnData: Turn={0}, BeginData={1}, Draws={2}, Plays={3}, Actions={4}, Upkeep={5}, EndData={6}, AttackRemovals={7}, DefendRemovals={8}]", Turn, BeginData, Draws, Plays, Actions, Upkeep, EndData, AttackRemovals, DefendRemovals);
	}

	/// <summary>
	/// Determines whether the specified <see cref="ServiceCombatTurnData" /> is equal to this instance.
	/// </summary>
	/// <param name="other">The other.</param>
	/// <returns>
	///   <c>true</c> if the specified <see cref="ServiceCombatTurnData" /> is equal to this instance; otherwise, <c>false</c>.
	/// </returns>
	public bool Equals(ServiceCombatTurnData other)
	{
		// Equality only compares the turn number and the sizes of the event lists, not their
		// contents. Token data and removals are not compared. The other turn must be non-null.
		return Turn == other.Turn &&
			BeginData.Count == other.BeginData.Count &&
			Draws.Count == other.Draws.Count &&
			Plays.Count == other.Plays.Count &&
			Abilities.Count == other.Abilities.Count &&
			AbilityActions.Count == other.AbilityActions.Count &&
			Upkeep.Count == other.Upkeep.Count &&
			Actions.Count == other.Actions.Count &&
			EndData.Count == other.EndData.Count;
	}

	/// <summary>
	/// Two null turns are equal and a null turn equals no other; otherwise Equals decides.
	/// </summary>
	public static bool operator ==(ServiceCombatTurnData a, ServiceCombatTurnData b)
	{
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
		return a.Equals(b);
	}

	public static bool operator !=(ServiceCombatTurnData a, ServiceCombatTurnData b)
	{
		return !(a == b);
	}
	#endregion methods (misc)
	#endregion methods
}
