/*
 * After the base parsing, builds UserData from user_data without checking that the field is
 * present.
 */
using DorvaDex.Data;
using UnityEngine;

public class GetUserDataResponse : GameServiceResponse {
  public ServiceUserData UserData { get; set; }

  public GetUserDataResponse() {
  }

  public GetUserDataResponse(JSONObject json) : base(json) {
    UserData = new ServiceUserData(json.GetField("user_data"));
  }
}
