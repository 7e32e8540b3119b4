using System.Collections.Generic;
using DorvaDex.Data;

/// <summary>
/// Service combat play data class.
/// Represents play data for a card.
/// </summary>
public class ServiceCombatPlayData : ServiceData
{
    #region constructors
    public ServiceCombatPlayData()
    {

    }

    public ServiceCombatPlayData(JSONObject json)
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
    /// Gets or sets the status.
    /// </summary>
    /// <value>
    /// The status.
    /// </value>
    public List<ServiceCombatStatusData> Status { get; set; }
	#endregion properties

	#region from service data

	/// <summary>
	/// Status comes from the nested status list of the same play entry.
	/// </summary>
	public override void Map(JSONObject json)
	{
		base.Map(json);

		CardUID = json.ToJSONInt("card_uid", 0);
		Status = json.ToJSONList<ServiceCombatStatusData>("status");
	}
	#endregion from service data
}
