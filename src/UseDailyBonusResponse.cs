/*
 * Reads the daily bonus result together with user data, the card collection, and a list of newly
 * granted card IDs.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class UseDailyBonusResponse : APIResponse {
    public ServiceUserData UserData;

    public UseDailyBonusResponse() {
    }

    public UseDailyBonusResponse(JSONObject json)
        : base(json) {
        this.BonusResult = new ServiceBonusResultData(json.GetField("bonus_result"));
        this.UserData = new ServiceUserData(json.GetField("user_data"));

        //// try to populate card data
        Cards = new List<ServiceCardData>();
        int cardIndex = 0;
		JSONObject cards = json.GetField("user_cards");
		// A missing user_cards node leaves Cards empty instead of failing.
		if(cards != null) {
	        foreach (JSONObject card in cards.list) {
	            if ( card ) {
	                this.Cards.Add(new ServiceCardData(Convert.ToInt32(cards.keys[cardIndex]), card));
	            }
	            cardIndex++;
	        }
		}
		
        //// try to populate card data
        NewCards = new List<ServiceCardData>();
        List<int> newCardIDList = json.ToJSONIntList("new_cards");
        // Each ID becomes its own entry with quantity 1, marked new, so duplicates are not merged:
        // [7, 7, 12] yields three entries. A null list leaves NewCards empty.
        if(newCardIDList != null) {
            foreach(int cId in newCardIDList) {
                ServiceCardData c = new ServiceCardData();
                c.CardID = cId;
                c.Quantity = 1;
                c.IsNew = true;
                this.NewCards.Add(c);
            }
        }
    }

    public ServiceBonusResultData BonusResult { get; set; }

    public List<ServiceCardData> Cards { get; set; }

    public List<ServiceCardData> NewCards { get; set; }
}
