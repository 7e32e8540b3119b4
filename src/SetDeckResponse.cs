/*
 * Reads the card collection and deck list returned after saving a deck.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class SetDeckResponse : GameServiceResponse {
	public SetDeckResponse() {
	}

    public SetDeckResponse(JSONObject json) : base(json) {
        // try to populate card data
        Cards = new List<ServiceCardData>();
        int cardIndex = 0;
        JSONObject cards = json.GetField("user_cards");
        // user_cards and user_decks are enumerated without a presence check, so the payload must
        // contain both; the index advances for skipped cards so each keeps its own key as ID.
        foreach (JSONObject card in cards.list) {
            if ( card ) {
                this.Cards.Add(new ServiceCardData(Convert.ToInt32(cards.keys[cardIndex]), card));
            }
            cardIndex++;
        }

        Decks = new List<ServiceDeckData>();
        foreach(JSONObject deckObj in json.GetField("user_decks").list) {
            if (deckObj) {
                this.Decks.Add(new ServiceDeckData(deckObj));
            }
        }
    }

    public List<ServiceCardData> Cards { get; set; }

    public List<ServiceDeckData> Decks { get; set; }
}
