using DorvaDex.Data;

/// <summary>
/// Service combat token data class.
/// Represents the data for a token if one exists.
/// </summary>
public class ServiceCombatTokenData : ServiceData
{
    #region constructors
    public ServiceCombatTokenData()
    {

    }

    public ServiceCombatTokenData(JSONObject json)
    {
        Map(json);
    }
    #endregion constructors

    #region properties
    /// <summary>
    /// Gets or sets the card UID.
    /// </summary>
    /// <value>
    /// The card UID.
    /// </value>
    public int CardUID { get; set; }

	public int CardID { get; set; }

    public bool IsAttacker { get; set; }

    #endregion properties

    #region from service data
    public override void Map(JSONObject json)
	{
		base.Map(json);
		
		CardUID = json.ToJSONInt("card_uid", 0);
		CardID = json.ToJSONInt("card_id", 0);
        // The server sends this flag as a number; any positive value means attacker, and zero or
        // negative means defender.
        IsAttacker = json.ToJSONInt("is_attacker", 0) > 0;
	}

	public override string ToString()
	{
		return string.Format("[ServiceCombatTokenData: CardUID={0}]", CardUID);
	}
	#endregion from service data
}
