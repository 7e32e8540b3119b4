/*
 * Has only a parameterless constructor, so no reply JSON is ever parsed into it.
 */
using DorvaDex.Data;

public class ForfeitLiveBattleResponse : GameServiceResponse {
  public ForfeitLiveBattleResponse() {
  }
}
