/*
 * Parses an upgrade reply into user data, store packs, promo cards and two deck slot upgrade
 * offers stored under "wb" and "gold". Null pack and promo entries are skipped. Every list and
 * offer is non-null once the JSON constructor has run.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public class BuyUpgradeResponse : GameServiceResponse {
  public ServiceUserData UserData { get; set; }

  public List<ServiceStorePackData> StorePacks { get; set; }
  public List<ServicePromoCardData> PromoCards { get; set; }
  public ServiceUpgradeData DeckSlotWBUpgrade { get; set; }
  public ServiceUpgradeData DeckSlotGoldUpgrade { get; set; }

  public BuyUpgradeResponse() {
  }

  public BuyUpgradeResponse(JSONObject json) : base(json) {
    // user_data is read with no presence check, unlike the optional fields below.
    UserData = new ServiceUserData(json.GetField("user_data"));

    StorePacks = new List<ServiceStorePackData>();
    if (json.HasField("store_packs")) {
      foreach (JSONObject item in json.GetField("store_packs").list) {
        if (item.IsNotNull()) {
          StorePacks.Add(new ServiceStorePackData(item));
        }
      }
    }

    PromoCards = new List<ServicePromoCardData>();
    if (json.HasField("promo_cards")) {
      foreach (JSONObject item in json.GetField("promo_cards").list) {
        if (item.IsNotNull()) {
          PromoCards.Add(new ServicePromoCardData(item));
        }
      }
    }

    // Both offers start as empty records, so callers get a non-null value whether store_upgrades
    // is missing or holds only one of the two entries.
    DeckSlotWBUpgrade = new ServiceUpgradeData();
    DeckSlotGoldUpgrade = new ServiceUpgradeData();
    if (json.HasField("store_upgrades")) {
      JSONObject UpgradesJson = json.GetField("store_upgrades");
      // The deck slot offers sit under key "2" of store_upgrades, with separate "wb" and "gold"
      // entries; without that key the node is empty and both upgrades stay empty.
      UpgradesJson.TryGetField("2", out JSONObject DeckslotUpgradesJSON);
      if (DeckslotUpgradesJSON.HasField("wb")) {
        JSONObject wbJSON = DeckslotUpgradesJSON.GetField("wb");
        DeckSlotWBUpgrade = new ServiceUpgradeData(wbJSON);
      }
      // wb and gold are checked separately, so a reply may carry either offer alone.
      if (DeckslotUpgradesJSON.HasField("gold")) {
        JSONObject goldJSON = DeckslotUpgradesJSON.GetField("gold");
        DeckSlotGoldUpgrade = new ServiceUpgradeData(goldJSON);
      }
    }
  }
}
