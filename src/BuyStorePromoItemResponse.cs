/*
 * Both constructors only pass through to BuyResponse, so it parses exactly the same fields.
 */
using DorvaDex.Data;
using UnityEngine;

public class BuyStorePromoItemResponse : BuyResponse {
  public BuyStorePromoItemResponse() {
  }

  public BuyStorePromoItemResponse(JSONObject json) : base(json) {
  }
}
