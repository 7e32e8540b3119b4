/*
 * Base for reply objects. Its JSON constructor builds the basic and request data. It then pushes
 * any achievements, completed achievements, buyback data, dominion level data, inventory items and
 * user data it finds to the matching managers, and finally checks the server version. Subclasses
 * call base(json), so all of this runs before their own parsing; the parameterless constructor
 * does none of it.
 */
using System.Collections.Generic;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;

public abstract class GameServiceResponse {
  public ServiceBasicData Response { get; set; }
  public ServiceRequestData Request { get; set; }
  /// <summary>
  /// Stays null unless new_cards_data is present.
  /// </summary>
  public List<ServiceCardData> NewCardsData { get; set; }

  public GameServiceResponse() {
  }

  public GameServiceResponse(JSONObject json) {
    Response = new ServiceBasicData(json);
    Request = new ServiceRequestData(json.GetField("request"));
    if (json.HasField("new_cards_data")) {
      NewCardsData = json.ToJSONList<ServiceCardData>("new_cards_data");
    }

    // Any (and all) updated achievements should be dispatched.
    if (json.HasField("user_achievements")) {
      List<DataObject> dataObjectList = new List<DataObject>();
      foreach (JSONObject a in json.GetField("user_achievements").list) {
        dataObjectList.Add(new ServiceAchievementData(a));
      }
      Managers.Achievement.UpdateAchievements(dataObjectList);
    }

    // Completed achievements should be dispatched.
    if (json.HasField("completed_achievements")) {
      List<DataObject> dataObjectList = new List<DataObject>();
      foreach (JSONObject a in json.GetField("completed_achievements").list) {
        dataObjectList.Add(new ServiceAchievementData(a));
      }
      Managers.Achievement.UpdateCompleted(dataObjectList);
    }

    // Buyback data should be dispatched
    if (json.HasField("buyback_data")) {
      Managers.Buyback.UpdateData(json.ToJSONList<ServiceBuybackData>("buyback_data"));
    }

    // Dominion Level Data
    if (json.HasField("dominion_level_data")) {
      Dictionary<string, ServiceDominionLevelData> data = new Dictionary<string, ServiceDominionLevelData>();
      foreach (JSONObject dLevel in json.GetField("dominion_level_data").list) {
        // Entries are keyed by their own JSON key; two entries with the same key make
        // Dictionary.Add throw.
        data.Add(dLevel.Key, new ServiceDominionLevelData(dLevel));
      }
      Managers.Card.SetDominionLevelData(data);
    }

    // User items
    if (json.HasField("user_items")) {
      List<ServiceItemData> itemList = new List<ServiceItemData>();
      // i follows userItems.keys and advances for every entry, skipped ones included, so each item
      // gets the key at its own position.
      int i = 0;
      JSONObject userItems = json.GetField("user_items");
      foreach (JSONObject jsonObject in userItems.list) {
        if (jsonObject.Key != null) {
          itemList.Add(new ServiceItemData(System.Convert.ToInt32(userItems.keys[i]), jsonObject));
        }
        i++;
      }
      Managers.Item.UpdateInventory(itemList);
    }

    // mapField returns null for a missing user_data, so UpdateUserData runs only when the reply
    // has one.
    ServiceUserData u = mapField<ServiceUserData>(json, "user_data");
    if (u != null) {
      Managers.Player.UpdateUserData(u);
    }

    // check version between client build and latest server build
    Managers.Initialization.CheckVersion(Response.Version);
  }

  /// <summary>
  /// Creates T through its parameterless constructor, as the new() constraint allows, and fills it
  /// with Map. Returns null when the field is absent.
  /// </summary>
  T mapField<T>(JSONObject json, string field) where T : ServiceData, new() {
    if (json.HasField(field)) {
      T type = new T();
      type.Map(json.GetField(field));
      return type;
    }
    return null;
  }
}
