/*
 * After the base parsing, builds user data and arena battle info from their fields; neither field
 * is checked for presence first.
 */
using DorvaDex.Data;
using UnityEngine;

public class GetArenaDataResponse : GameServiceResponse {
  public ServiceUserData UserData { get; set; }
  public ServiceArenaBattleInfoData ArenaBattleInfo { get; set; }

  public GetArenaDataResponse() {
  }

  public GetArenaDataResponse(JSONObject json) : base(json) {
    UserData = new ServiceUserData(json.GetField("user_data"));
    ArenaBattleInfo = new ServiceArenaBattleInfoData(json.GetField("arena_battle_info"));
  }
}
