/*
 * Reads the result of upgrading a card: user data, the new card ID, the full card collection,
 * inventory items when present, and the deck list.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class UpgradeCardResponse : GameServiceResponse {
    public UpgradeCardResponse() {
    }

    public UpgradeCardResponse(JSONObject json) : base(json) {
        this.UserData = new ServiceUserData(json.GetField("user_data"));
        this.NewCardID = json.ToJSONInt("new_card_id");

        //// try to populate card data
        Cards = new List<ServiceCardData>();
        int cardIndex = 0;
        JSONObject cards = json.GetField("user_cards");
        // user_cards is enumerated without a presence check. The index advances even for skipped
        // entries so keys stay paired with cards.
        foreach (JSONObject card in cards.list) {
            if ( card ) {
                this.Cards.Add(new ServiceCardData(Convert.ToInt32(cards.keys[cardIndex]), card));
            }
            cardIndex++;
        }

        if (json.HasField("user_items")) {
            Items = new List<ServiceItemData>();
            // The card counter is reset and reused to pair item entries with their keys. Items
            // stays null when user_items is absent, and keyless entries are skipped.
            cardIndex = 0;
            JSONObject items = json.GetField("user_items");
            foreach (JSONObject item in items.list) {
                if (item.Key != null) {
                    this.Items.Add(new ServiceItemData(Convert.ToInt32(items.keys[cardIndex]), item));
                }
                cardIndex++;
            }
        }

        Decks = json.ToJSONList<ServiceDeckData>("user_decks");
    }

    public ServiceUserData UserData { get; set; }

    public List<ServiceCardData> Cards { get; set; }

    public List<ServiceDeckData> Decks { get; set; }
    
    public List<ServiceItemData> Items { get; set; }

    public int NewCardID { get; set; }
}
