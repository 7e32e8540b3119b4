using System.Collections.Generic;
using DorvaDex.Data;

public class ServiceDeckData : ServiceData {
    
    #region constructors
    public ServiceDeckData()
    {
        Cards = new List<ServiceCardData>();
    }

    public ServiceDeckData(JSONObject json)
    {
        Map(json);
    }
    #endregion constructors

    #region properties
    /// <summary>
    /// Gets or sets the deck ID. If 0, this is a temp deck.
    /// </summary>
    /// <value>
    /// The deck ID.
    /// </value>
    public int DeckID { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the commander ID.
    /// </summary>
    /// <value>
    /// The commander ID.
    /// </value>
    public int CommanderID { get; set; }

    /// <summary>
    /// Gets or sets the dominion ID.
    /// </summary>
    /// <value>
    /// The dominion ID.
    /// </value>
    public int DominionID { get; set; }

    /// <summary>
    /// Gets or sets the cards.
    /// </summary>
    /// <value>
    /// The cards.
    /// </value>
    public List<ServiceCardData> Cards { get; set; }
	#endregion properties

	#region from service data
	public override void Map(JSONObject json)
	{
		base.Map(json);

		DeckID = json.ToJSONInt("deck_id", 0);
		Name = json.ToJSONString("name", string.Empty);
		CommanderID = json.ToJSONInt("commander_id", 0);
        DominionID = json.ToJSONInt("dominion_id", 0);
		// Cards is always rebuilt, so a deck without cards maps to an empty list rather than null.
		Cards = new List<ServiceCardData>();

		int i = 0;
		JSONObject cards = json.GetField("cards");

		// Cards arrive as an object of card ID to quantity. A missing or empty object leaves the
		// list empty.
		if (cards && cards.keys.Count > 0)
		{
			foreach (JSONObject card in cards.list)
			{
				ServiceCardData scd = new ServiceCardData();
				// The index i pairs each value with its key, so keys and list must keep the same
				// order. A key or quantity that is not an integer string throws a FormatException.
				scd.CardID = System.Convert.ToInt32(cards.keys[i].ToString());
				scd.Quantity = System.Convert.ToInt32(card.str);

				Cards.Add(scd);
				i++;
			}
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
		// Only the first card is shown, to keep log lines short.
		return string.Format("[ServiceDeckData: DeckID={0}, Name={1}, CommanderID={2}, Cards={3}]", DeckID, Name, CommanderID, Cards.Count > 0 ? Cards[0].CardID + ", " + Cards[0].Quantity : "no card data");
	}
	#endregion methods (misc)
	#endregion methods
}
