/*
 * Reads the server's answer to a purchase verification: purchase details as strings, currency
 * counts, refreshed cards and items, newly granted cards and items, and energy, stamina and
 * recharge values. When user_items is present, the rebuilt item list is also pushed to
 * Managers.Item, so construction changes shared inventory state. Cards, NewCards and Items are
 * always non-null. NewItems and transaction_id stay null unless their keys appear.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class VerifyPurchaseResponse : GameServiceResponse {
    public VerifyPurchaseResponse() {
    }

    public VerifyPurchaseResponse(JSONObject json) : base(json) {
        this.UserData = new ServiceUserData(json.GetField("user_data"));
        // Each string read passes its own fallback: "0" for gross and quantity, "USD" for
        // currency, a fixed product identifier, and "???" for purchase type.
        this.gross_amount = json.ToJSONString("expected_gross", "0");
        this.currency_code = json.ToJSONString("currency_type", "USD");
        this.product_id = json.ToJSONString("product_id", "com.sollenex.mobile.tyrant.t1");
        this.quantity_purchased = json.ToJSONString("quantity", "0");
        this.purchase_type = json.ToJSONString("purchase_type", "???");
        // hc reads the same "quantity" key as quantity_purchased, but as an int with 0 as
        // fallback.
        this.hc = json.ToJSONInt("quantity", 0);
        this.sc = json.ToJSONInt("sc", 0);
        this.sc2 = json.ToJSONInt("sc2", 0);

		if(json.HasField("receipt_json")) {
			JSONObject receiptObj = json.GetField("receipt_json");
			// The transaction ID is the receipt node's baseString, not a field inside it.
			this.transaction_id = receiptObj.baseString;
		}

        //// try to populate card data
        Cards = new List<ServiceCardData>();
        int cardIndex = 0;		
		if(json.HasField("user_cards")) {
			cardIndex = 0;
	        JSONObject cards = json.GetField("user_cards");
	        // The index advances even for skipped entries so each card keeps its own key as ID.
	        foreach (JSONObject card in cards.list) {
	            if ( card ) {
	                this.Cards.Add(new ServiceCardData(Convert.ToInt32(cards.keys[cardIndex]), card));
	            }
	            cardIndex++;
	        }
		}

        //// try to populate card data
        NewCards = new List<ServiceCardData>();
        List<int> cardIdList = json.ToJSONIntList("new_cards");
        if(cardIdList != null) {
            // One entry per ID, quantity 1 and marked new; repeated IDs give repeated entries.
            foreach(int cId in cardIdList) {
                ServiceCardData c = new ServiceCardData();
                c.CardID = cId;
                c.Quantity = 1;
                c.IsNew = true;
                this.NewCards.Add(c);
            }
        }

        Items = new List<ServiceItemData>();

		if(json.HasField("user_items")) {
			// The card counter is reset and reused to pair items with their keys. Keyless entries
			// are skipped, but the counter still advances.
			cardIndex = 0;
			JSONObject items = json.GetField("user_items");
			foreach(JSONObject item in items.list) {
				if(item.Key != null) {
					this.Items.Add(new ServiceItemData(Convert.ToInt32(items.keys[cardIndex]), item));
				}
				cardIndex++;
			}
			// Called only after the full list is built and only when user_items was sent;
			// otherwise Items stays empty and the manager is not touched.
			Managers.Item.UpdateInventory(Items);
		}

        if (json.HasField("new_items")) {
            this.NewItems = json.ToJSONList<ServiceItemData>("new_items");
        }

        // Limits, recharge times and war bond costs are read unconditionally, unlike the optional
        // collections above.
        this.MaxEnergy = json.ToJSONInt("max_energy");
        this.MaxStamina = json.ToJSONInt("max_stamina");
        this.MaxBattleEnergy = json.ToJSONInt("max_battle_energy");
        this.EnergyRechargeTime = json.ToJSONInt("energy_recharge_time");
        this.StaminaRechargeTime = json.ToJSONInt("stamina_recharge_time");
        this.BattleRechargeTime = json.ToJSONInt("battle_energy_recharge_time");
        this.WBEnergyCost = json.ToJSONInt("wb_energy_cost");
        this.WBStaminaCost = json.ToJSONInt("wb_stamina_cost");
        this.WBBattleEnergyCost = json.ToJSONInt("wb_battle_energy_cost");
        this.WBFortressRepairCost = json.ToJSONInt("wb_fortress_repair_cost");
        this.WBShieldCost = json.ToJSONInt("wb_shield_cost");
    }

    public ServiceUserData UserData { get; set; }

    public List<ServiceCardData> Cards { get; set; }

    public string gross_amount { get; set; }

    public string currency_code { get; set; }

    public string product_id { get; set; }

    public string quantity_purchased { get; set; }

    public string transaction_id { get; set; }

    public List<ServiceCardData> NewCards { get; set; }

    public List<ServiceItemData> NewItems { get; set; }

    public List<ServiceItemData> Items { get; set; }

    public string purchase_type { get; set; }

    public int hc { get; set; }

    public int sc { get; set; }

    public int sc2 { get; set; }

    public int MaxEnergy { get; set; }

    public int MaxStamina { get; set; }

    public int MaxBattleEnergy { get; set; }

    public int EnergyRechargeTime { get; set; }

    public int StaminaRechargeTime { get; set; }

    public int BattleRechargeTime { get; set; }

    public int WBEnergyCost { get; set; }

    public int WBStaminaCost { get; set; }

    public int WBBattleEnergyCost { get; set; }

    public int WBFortressRepairCost { get; set; }

    public int WBShieldCost { get; set; }
}
