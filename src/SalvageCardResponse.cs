/*
 * Reads the server's answer to salvaging a card: updated user data, the refreshed card collection,
 * the new card ID and the deck list.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class SalvageCardResponse : GameServiceResponse {
    public SalvageCardResponse() {     
    }

    public SalvageCardResponse(JSONObject json)
        : base(json) {
        this.UserData = new ServiceUserData(json.GetField("user_data"));

        // try to populate card data
        Cards = new List<ServiceCardData>();
        int cardIndex = 0;
        JSONObject cards = json.GetField("user_cards");
        // Checking both the node and its list means a missing user_cards leaves Cards empty rather
        // than throwing; the index advances for skipped entries so keys stay aligned.
        if (cards != null && cards.list != null) {
            foreach (JSONObject card in cards.list) {
                if (card) {
                    this.Cards.Add(new ServiceCardData(Convert.ToInt32(cards.keys[cardIndex]), card));
                }
                cardIndex++;
            }
        }

        NewCardID = json.ToJSONInt("new_card_id");
        Decks = json.ToJSONList<ServiceDeckData>( "user_decks");
    }

    public ServiceUserData UserData { get; set; }

    public List<ServiceCardData> Cards { get; set; }

    public List<ServiceDeckData> Decks { get; set; }

    public int NewCardID { get; set; }
}
