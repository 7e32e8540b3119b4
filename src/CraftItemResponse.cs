/*
 * Both constructors only pass through to BuyResponse; nothing is added.
 */
using DorvaDex.Data;

public class CraftItemResponse : BuyResponse {
  public CraftItemResponse() {
  }

  public CraftItemResponse(JSONObject json) : base(json) {
  }
}
