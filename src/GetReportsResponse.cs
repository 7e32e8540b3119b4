/*
 * Collects battle reports as ServiceReportData, skipping any entry without a data field. reports
 * is an empty list when battle_reports is absent.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public class GetReportsResponse : GameServiceResponse {
  public List<DataObject> reports { get; private set; }

  public GetReportsResponse() {
    reports = new List<DataObject>();
  }

  public GetReportsResponse(JSONObject json) : base(json) {
    reports = new List<DataObject>();


    // Add battle reports
    if (json.HasField("battle_reports")) {
      foreach (JSONObject item in json.GetField("battle_reports").list) {
        if (item.HasField("data")) {
          reports.Add(new ServiceReportData(item));
        }
      }
    }
  }
}
