/*
 * Turns each non-null entry of card_data into a Card, with skills parsed by GetSkills, and records
 * how long that took. preJSON is used as a Time.realtimeSinceStartup stamp, and LoadTime ends as
 * the seconds elapsed since it.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;

public class GetCardsDataResponse : GameServiceResponse {
  public List<Card> Cards { get; set; }
  public float LoadTime { get; private set; }

  public GetCardsDataResponse() {
  }

  public GetCardsDataResponse(JSONObject json, float preJSON) : base(json) {
    LoadTime = preJSON;
    JSONObject field = json.GetField("card_data");
    System.Console.WriteLine(string.Empty + Time.realtimeSinceStartup + "JSON parsing for cards START");
    // Capacity is the number of keys; skipped nulls leave Count below it.
    Cards = new List<Card>(field.keys.Count);
    int num = 0;
    foreach (JSONObject item in field.list) {
      if (item.IsNotNull()) {
        // The card's ID comes from its own id field, not from the map key. Rarity falls back to 1
        // when missing.
        Card item2 = new Card {
          Attack = JSONUtils.ToJSONInt(item, "attack"),
          CardSet = JSONUtils.ToJSONInt(item, "set"),
          Cost = JSONUtils.ToJSONInt(item, "cost"),
          FortressType = JSONUtils.ToJSONInt(item, "fortress_type"),
          FusionLevel = JSONUtils.ToJSONInt(item, "fusion_level"),
          GoldCost = JSONUtils.ToJSONInt(item, "gold_sell_value"),
          GuildPointCost = JSONUtils.ToJSONInt(item, "gp_cost"),
          Health = JSONUtils.ToJSONInt(item, "health"),
          ID = JSONUtils.ToJSONInt(item, "id"),
          Level = JSONUtils.ToJSONInt(item, "level"),
          Name = JSONUtils.ToJSONString(item, "name"),
          ParentID = JSONUtils.ToJSONInt(item, "prev_card"),
          Picture = JSONUtils.ToJSONString(item, "picture"),
          Rarity = JSONUtils.ToJSONInt(item, "rarity", 1),
          Skills = GetSkills(item.GetField("skill")),
          Type = JSONUtils.ToJSONInt(item, "type"),
          UpgradeParentID = JSONUtils.ToJSONInt(item, "next_card")
        };
        Cards.Add(item2);
      }
      num++;
    }
    // LoadTime held the start stamp until here; with preJSON 10.0 and parsing ending at 12.5, it
    // becomes 2.5.
    LoadTime = Time.realtimeSinceStartup - LoadTime;
    System.Console.WriteLine(string.Empty + Time.realtimeSinceStartup + "JSON parsing for " + Cards.Count + " cards End");
  }

  List<CardSkill> GetSkills(JSONObject jSkills) {
    // A skill field that is not a non-null value yields an empty list, so Skills is never null.
    if (!jSkills.IsNotNull()) {
      return new List<CardSkill>();
    }
    List<CardSkill> list = new List<CardSkill>(jSkills.list.Count);
    int num = 0;
    foreach (JSONObject item in jSkills.list) {
      if (item.IsNotNull()) {
        CardSkill item2 = new CardSkill {
          SkillID = JSONUtils.ToJSONString(item, "id"),
          S = JSONUtils.ToJSONString(item, "s"),
          All = JSONUtils.ToJSONInt(item, "all"),
          X = JSONUtils.ToJSONInt(item, "x"),
          Y = JSONUtils.ToJSONInt(item, "y"),
          C = JSONUtils.ToJSONInt(item, "c")
        };
        list.Add(item2);
      }
      num++;
    }
    return list;
  }
}
