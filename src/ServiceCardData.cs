/*
 * Describes a card stack as an ID with quantity and lock flag, and asks the card manager for
 * commander, dominion and rarity details.
 */
using Tyrant.Data;
using DorvaDex.Data;

public class ServiceCardData : ServiceData {

	public ServiceCardData() 
	{}

	/// <summary>
	/// CardID is set after Map, so the given ID overrides any id or card_id in the JSON.
	/// </summary>
	public ServiceCardData(int cardID, JSONObject json) {
		Map(json);
		CardID = cardID;
	}

	public ServiceCardData(JSONObject json)
	{
		Map(json);
	}

	public int CardID { get; set; }
	public int Quantity { get; set; }
	public int NumUsed { get; set; }
	public bool isLocked { get; set; }
	public bool IsNew { get; set; }
	public int ItemID { get; set; }
	
	int rarity;

	public bool IsCommander {
		get { 
			Card card = Managers.Card.GetCardByID (CardID);
			if (card == null) return false;
			return card.IsCommander;
		}
	}

	public bool IsDominion {
		get {
			Card card = Managers.Card.GetCardByID(CardID);
			if (card == null) return false;
			return card.CardType == 2;
		}
	}

	public override void Map (JSONObject json)
	{
		base.Map (json);
		// Quantity starts from num_owned; number, or failing that amount, replaces it when
		// present.
		Quantity = json.ToJSONInt ("num_owned");
		if (json.HasField("number")) Quantity = json.ToJSONInt ("number", Quantity);
		else if (json.HasField("amount")) Quantity = json.ToJSONInt("amount", Quantity);

		// id is preferred over card_id; with neither key, CardID keeps its current value.
		if (json.HasField("id")) CardID = json.ToJSONInt("id", CardID);
		else if (json.HasField("card_id")) CardID = json.ToJSONInt("card_id", CardID);
		isLocked = json.ToJSONBool ("is_locked", false);
	}

	public int GetRarity()
	{
		// Zero marks the cache as unset, so an unknown card or a card of rarity 0 is looked up
		// again on every call.
		if (rarity == 0)
		{
			Card card = Managers.Card.GetCardByID (CardID);
			if (card!= null)
			{
				rarity = card.Rarity;
			}
		}

		return rarity;
	}

    
}
