/*
 * Parses store packs, skipping null entries, plus an optional banner and promo items. StoreBanner
 * stays null without store_banner.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public class GetStoreDataResponse : GameServiceResponse {
  public List<ServicePromoItemData> PromoItems { get; set; }
  public List<ServiceStorePackData> StorePacks { get; set; }
  public ServiceStoreBannerData StoreBanner { get; set; }

  public GetStoreDataResponse() {
  }

  public GetStoreDataResponse(JSONObject json) : base(json) {
    StorePacks = new List<ServiceStorePackData>();
    if (json.HasField("store_packs")) {
      foreach (JSONObject item in json.GetField("store_packs").list) {
        if (item.IsNotNull()) {
          StorePacks.Add(new ServiceStorePackData(item));
        }
      }
    }
    if (json.HasField("store_banner")) {
      StoreBanner = new ServiceStoreBannerData(json.GetField("store_banner"));
    }
    // Unlike BuyResponse, a missing store_promos gives an empty PromoItems list rather than null.
    if (json.HasField("store_promos")) {
      PromoItems = json.ToJSONList<ServicePromoItemData>("store_promos");
    }
    else {
      PromoItems = new List<ServicePromoItemData>();
    }
  }
}
