using DorvaDex.Data;

/// <summary>
/// Represents a card that has been randomly drawn from the deck.
/// </summary>
public class ServiceCombatDrawData : ServiceData
{
    #region constructors
    public ServiceCombatDrawData()
    {

    }

    /// <summary>
    /// Each draw entry is a bare value rather than an object, so the card UID is read from the
    /// element itself.
    /// </summary>
    public ServiceCombatDrawData(JSONObject json)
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
    #endregion properties

    #region from service data

    public override void Map(JSONObject json)
    {
        base.Map(json);
        
        // Reads this node's own value as the card UID, defaulting to 0.
        CardUID = json.OwnToJSONInt(0);
    }
    
    #endregion from service data
    
    #region methods
    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        return string.Format("[ServiceCombatDrawData: CardUID={0}]", CardUID);
    }

    #endregion methods
}
