/*
 * Holds one bonus payout read from JSON as four amounts, and classifies it by the first amount
 * that is positive.
 */
using DorvaDex.Data;

public class ServiceBonusData : ServiceData {

	public enum TBonus
	{
		Money = 0,
		Tokens,
		Card,
		SalvagePoints,
		None
	}

	public ServiceBonusData() {}

	public ServiceBonusData(JSONObject json)
	{
		Map(json);
	}

	public int Money { get; set; }
	public int Tokens { get; set; }
	public int CardID { get; set; }
	public int SalvagePoints { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		Money = json.ToJSONInt("money");
		Tokens = json.ToJSONInt("tokens");
		CardID = json.ToJSONInt("card");
		SalvagePoints = json.ToJSONInt("salvage");
	}

	/// <summary>
	/// Priority is Money, Tokens, Card, SalvagePoints: tokens 5 with card 12 gives Tokens, and all
	/// amounts zero or negative give None.
	/// </summary>
	public TBonus BonusType {
		get { 
			if (Money > 0) return TBonus.Money;
			if (Tokens > 0) return TBonus.Tokens;
			if (CardID > 0) return TBonus.Card;
			if (SalvagePoints > 0) return TBonus.SalvagePoints;
			return TBonus.None;
		}
	}
}
