using DorvaDex.Data;
using Tyrant.Data;
using static DorvaDex.AbstractManagers;

public class ServiceBuybackData : ServiceData {

	public ServiceBuybackData() 
	{}

	public ServiceBuybackData(JSONObject json)
	{
		Map(json);
	}

	public int CardID { get; set; }
	public int Number { get; set; }

   public long DiscountEndTime { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		Number = json.ToJSONInt ("number");
		CardID = json.ToJSONInt ("card_id");
      DiscountEndTime = json.ToJSONLong ("discount_endtime");
	}

   public bool IsDiscountActive(){
      return DiscountEndTime > GameTime.seconds;
   }

	/// <summary>
	/// Sort key built from weighted bands: rarity*40,000,000 + fusion*6,000,000 + faction*1,000,000
	/// + CardID. Rarity 3, fusion 1, faction 2, card 1234 gives 128,001,234. CardID must stay below
	/// 1,000,000 so it does not spill into the faction band. A card the card manager does not know
	/// sorts by its CardID alone.
	/// </summary>
	public int SortField
	{
		get
		{
            var card = Managers.Card.GetCardByID (CardID);
            
			int orderBy = (card == null ? 0 : card.Rarity * 40000000 +
				card.FusionLevel * 6000000 +
					card.FactionToSortID() * 1000000) +
					CardID;
         // An active discount adds 200,000,000, so discounted cards rank above the rest while the
         // other bands sum below that.
         if (DiscountEndTime > GameTime.seconds) {
            orderBy+=200000000;
         }
         return orderBy;
		}
	}
}
