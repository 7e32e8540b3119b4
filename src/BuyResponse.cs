/*
 * Parses a reply into user data, owned and newly gained cards and items, store packs, promos and
 * banner, resource caps with recharge times, and WB costs. Owned cards and items arrive as JSON
 * objects keyed by id, so each entry's id is read from the key at the same index as its value.
 * BuyStorePromoItemResponse and CraftItemResponse reuse this parsing unchanged.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class BuyResponse : APIResponse {
  public ServiceUserData UserData { get; set; }

  public List<ServiceCardData> Cards { get; set; }
  public List<ServiceCardData> NewCards { get; set; }
  public int NewCommander { get; set; }

  public List<ServiceItemData> Items { get; set; }
  public List<ServiceItemData> NewItems { get; set; }

  public List<ServicePromoItemData> PromoItems { get; set; }

  public List<ServiceStorePackData> StorePacks { get; set; }
  public ServiceStoreBannerData StoreBanner { get; set; }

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

	public bool inventoryFull { get; set; }
	public bool hideBuyAgain { get; set; }

  /// <summary>
  /// Only Cards and Items start as empty lists here; every other list and object stays null until
  /// something sets it.
  /// </summary>
  public BuyResponse() {
    Cards = new List<ServiceCardData>();
    Items = new List<ServiceItemData>();
  }

  public BuyResponse(JSONObject json) : base(json) {
    if (json.HasField("user_data")) {
      UserData = new ServiceUserData(json.GetField("user_data"));
    }

    Cards = new List<ServiceCardData>();
    // num tracks the position in field.keys and advances for every entry, skipped nulls included.
    // With keys "1001" and "1002" and a null second value, only card 1001 is added and num ends at
    // 2.
    int num = 0;
    JSONObject field = json.GetField("user_cards");
    if (field != null) {
      foreach (JSONObject item in field.list) {
        if (item.IsNotNull()) {
          Cards.Add(new ServiceCardData(System.Convert.ToInt32(field.keys[num]), item));
        }
        num++;
      }
    }
    NewCards = new List<ServiceCardData>();
    // Full card records are used when present. Otherwise each id in new_cards becomes one new card
    // of quantity 1, so [5, 5] yields two separate entries rather than one entry of quantity 2.
    if (json.HasField("new_cards_data")) {
      NewCards = json.ToJSONList<ServiceCardData>("new_cards_data");
    }
    else {
      List<int> jSONIntList = JSONUtils.ToJSONIntList(json, "new_cards");
      if (jSONIntList != null) {
        foreach (int item2 in jSONIntList) {
          NewCards.Add(new ServiceCardData {
            CardID = item2,
            Quantity = 1,
            IsNew = true
          });
        }
      }
    }
    NewCommander = JSONUtils.ToJSONInt(json, "new_commander");
    // Only the exact value 1 sets these flags; any other value, such as 0 or 2, gives false.
    inventoryFull = JSONUtils.ToJSONInt(json, "too_many_cards") == 1;
    hideBuyAgain = JSONUtils.ToJSONInt (json, "hide_buy_again") == 1;

    Items = new List<ServiceItemData>();
    if (json.HasField("user_items")) {
      // The card counter is reused and reset, so item ids line up with the user_items keys in the
      // same way.
      num = 0;
      JSONObject field3 = json.GetField("user_items");
      foreach (JSONObject item3 in field3.list) {
        if (item3.Key != null) {
          Items.Add(new ServiceItemData(System.Convert.ToInt32(field3.keys[num]), item3));
        }
        num++;
      }
    }
    // Unlike Cards, Items and StorePacks, the NewItems and PromoItems lists and StoreBanner stay
    // null when their fields are absent.
    if (json.HasField("new_items")) {
      NewItems = json.ToJSONList<ServiceItemData>("new_items");
    }

    StorePacks = new List<ServiceStorePackData>();
    if (json.HasField("store_packs")) {
      foreach (JSONObject item4 in json.GetField("store_packs").list) {
        if (item4.IsNotNull()) {
          StorePacks.Add(new ServiceStorePackData(item4));
        }
      }
    }
    if (json.HasField("store_promos")) {
      PromoItems = json.ToJSONList<ServicePromoItemData>("store_promos");
    }
    if (json.HasField("store_banner")) {
      StoreBanner = new ServiceStoreBannerData(json.GetField("store_banner"));
    }

    MaxEnergy = JSONUtils.ToJSONInt(json, "max_energy");
    MaxStamina = JSONUtils.ToJSONInt(json, "max_stamina");
    MaxBattleEnergy = JSONUtils.ToJSONInt(json, "max_battle_energy");
    EnergyRechargeTime = JSONUtils.ToJSONInt(json, "energy_recharge_time");
    StaminaRechargeTime = JSONUtils.ToJSONInt(json, "stamina_recharge_time");
    BattleRechargeTime = JSONUtils.ToJSONInt(json, "battle_energy_recharge_time");

    WBEnergyCost = JSONUtils.ToJSONInt(json, "wb_energy_cost");
    WBStaminaCost = JSONUtils.ToJSONInt(json, "wb_stamina_cost");
    WBBattleEnergyCost = JSONUtils.ToJSONInt(json, "wb_battle_energy_cost");
    WBFortressRepairCost = JSONUtils.ToJSONInt(json, "wb_fortress_repair_cost");
		WBShieldCost = JSONUtils.ToJSONInt (json, "wb_shield_cost");
  }

  public override string ToString() {
    // Cards is formatted with List's own ToString, which shows the list's type name, not the
    // cards.
    return string.Format("[BuyResponse: UserData={0}, Cards={1}]", UserData, Cards);
  }
}
