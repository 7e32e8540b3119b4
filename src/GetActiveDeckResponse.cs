/*
 * DeckData is a public field; the only constructor takes no JSON and sets nothing.
 */
using DorvaDex.Data;

public class GetActiveDeckResponse : GameServiceResponse {
  public ServiceDeckData DeckData;
  public GetActiveDeckResponse() {
  }
}
