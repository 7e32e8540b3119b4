/*
 * After the base parsing, fills the public Identifiers field from the identifiers list, with no
 * presence check on it.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class GetPurchaseIdentifiersResponse : GameServiceResponse {
  public List<ServicePurchaseIdentifierData> Identifiers;

  public GetPurchaseIdentifiersResponse() {
  }

  public GetPurchaseIdentifiersResponse(JSONObject json) : base(json) {
    this.Identifiers = json.ToJSONList<ServicePurchaseIdentifierData>("identifiers");
  }
}
