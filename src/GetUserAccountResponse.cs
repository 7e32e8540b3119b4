/*
 * Parses the account reply: new account strings, a staging flag, tutorial and mission file names
 * with defaults, user data, owned cards and decks. It ends by handing the raw JSON to
 * DorvaDex.AbstractManagers.DispatchAPIResponse, after the base constructor has already sent its
 * own manager updates.
 */
using System.Collections.Generic;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;

public class GetUserAccountResponse : GameServiceResponse {
  public string NewName { get; set; }
  public string NewUser { get; set; }

  public string NewPassword { get; set; }
  public string NewSyncode { get; set; }
  public string NameMessage { get; set; }
  public string PlatformLink { get; set; }

  public bool UseStaging { get; set; }

  public ServiceUserData UserData { get; set; }

  public List<ServiceCardData> Cards { get; set; }
  public List<ServiceDeckData> Decks { get; set; }

  public string TutorialFile { get; set; }
  public string MissionFile { get; set; }
  public int MythicFrameBundle = 0;

	public GetUserAccountResponse()
  {
  }

  public GetUserAccountResponse(JSONObject json) : base(json) {
    NewName = JSONUtils.ToJSONString(json, "new_name");
    NewUser = JSONUtils.ToJSONString(json, "new_user");
    NewPassword = JSONUtils.ToJSONString(json, "new_password");
    NewSyncode = JSONUtils.ToJSONString(json, "new_syncode");
    NameMessage = JSONUtils.ToJSONString(json, "name_message");
    PlatformLink = JSONUtils.ToJSONString(json, "platform_link");
    // Any positive use_staging counts, so 2 gives true, unlike the exact-1 checks in BuyResponse.
    UseStaging = JSONUtils.ToJSONInt(json, "use_staging") > 0 ? true : false;

		TutorialFile = JSONUtils.ToJSONString(json, "tutorial_file", "tutorial1.xml");
    MissionFile = JSONUtils.ToJSONString(json, "mission_file", "missions.xml");
    MythicFrameBundle = JSONUtils.ToJSONInt(json, "mythic_frame_bundle_id", 0);

    UserData = new ServiceUserData(json.GetField("user_data"));

    Cards = new List<ServiceCardData>();
    // num advances for every entry, skipped nulls included, so each card stays on the key at its
    // own position.
    int num = 0;
    JSONObject field = json.GetField("user_cards");
    if (field != null) {
      foreach (JSONObject item in field.list) {
        if (item.IsNotNull()) {
          Cards.Add(new ServiceCardData(System.Convert.ToInt32(field.keys[num]), item));
        }
        num++;
      }

      // Decks is built only when user_cards is present; without it Decks stays null. user_decks
      // itself is read without a presence check.
      Decks = new List<ServiceDeckData>();
      foreach (JSONObject item in json.GetField("user_decks").list) {
        if (item.IsNotNull()) {
          Decks.Add(new ServiceDeckData(item));
        }
      }
    }
    DorvaDex.AbstractManagers.DispatchAPIResponse(json);
  }
}
