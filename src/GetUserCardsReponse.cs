/*
 * Builds the owned card list from user_cards, a JSON object keyed by card id. The index counter
 * advances for every entry, so keys stay aligned when null entries are skipped.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class GetUserCardsReponse : GameServiceResponse {
  public List<ServiceCardData> Cards { get; set; }

  public GetUserCardsReponse() {
  }

  public GetUserCardsReponse(JSONObject json) : base(json) {
    Cards = new List<ServiceCardData>();
    int num = 0;
    JSONObject field = json.GetField("user_cards");
    foreach (JSONObject item in field.list) {
      if (item.IsNotNull()) {
        Cards.Add(new ServiceCardData(System.Convert.ToInt32(field.keys[num]), item));
      }
      num++;
    }
  }
}
