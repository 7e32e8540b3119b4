/*
 * Runs the shared base parsing and logs the raw reply; it keeps no fields of its own.
 */
using DorvaDex.Data;
using UnityEngine;

public class CancelArenaResponse : GameServiceResponse {
  public CancelArenaResponse() {
  }

  public CancelArenaResponse(JSONObject json) : base(json) {
    Debug.Log("parsing cancel arena response: " + json.ToString());
  }
}
