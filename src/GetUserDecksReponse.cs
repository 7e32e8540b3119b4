/*
 * After the base parsing, builds the deck list from user_decks, skipping null entries; the field
 * is read without a presence check.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class GetUserDecksReponse : GameServiceResponse {
  public List<ServiceDeckData> Decks { get; set; }

  public GetUserDecksReponse() {
  }

  public GetUserDecksReponse(JSONObject json) : base(json) {
    Decks = new List<ServiceDeckData>();
    foreach (JSONObject item in json.GetField("user_decks").list) {
      if (item.IsNotNull()) {
        Decks.Add(new ServiceDeckData(item));
      }
    }
  }
}
