using DorvaDex.Data;

/// <summary>
/// Service combat upkeep data class.
/// Represents an upkeep move made by a card.
/// </summary>
public class ServiceCombatUpkeepData : ServiceCombatActionData
{
    #region constructors
    public ServiceCombatUpkeepData()
    {

    }

    public ServiceCombatUpkeepData(JSONObject json)
        : base(json)
    {

    }
    #endregion constructors

    #region from service data

    /// <summary>
    /// Upkeep entries share the action layout, so mapping is left entirely to the base action data.
    /// </summary>
    public override void Map(JSONObject json)
	{
		base.Map(json);
	}
	#endregion from service data
}
