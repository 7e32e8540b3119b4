using DorvaDex.Data;

/// <summary>
/// Service combat status data class.
/// Represents a status posted by a card.
/// </summary>
public class ServiceCombatStatusData : ServiceData
{
    #region constructors
    public ServiceCombatStatusData()
    {

    }

    public ServiceCombatStatusData(JSONObject json)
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

    /// <summary>
    /// Gets or sets the status flag.
    /// </summary>
    /// <value>
    /// The status flag.
    /// </value>
    public string StatusFlag { get; set; }

    /// <summary>
    /// Gets or sets the status value.
    /// </summary>
    /// <value>
    /// The status value.
    /// </value>
    public int StatusValue { get; set; }
	#endregion properties

	#region from service data

	/// <summary>
	/// The JSON key is value, not status_value. StatusFlag falls back to an empty string when it is
	/// absent.
	/// </summary>
	public override void Map(JSONObject json)
	{
		base.Map(json);

		CardUID = json.ToJSONInt("card_uid", 0);
		StatusFlag = json.ToJSONString("status_flag", string.Empty);
		// A missing value reads as 0, which matches an explicit zero value.
		StatusValue = json.ToJSONInt("value", 0);
	}

	public override string ToString()
	{
		return string.Format("[ServiceCombatStatusData: CardUID={0}, StatusFlag={1}, StatusValue={2}]", CardUID, StatusFlag, StatusValue);
	}
	#endregion from service data
}
