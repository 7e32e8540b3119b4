/*
 * Carries a card ID and a deck ID as strings; it parses no JSON, and each setter assigns only when
 * the value changes.
 */
using DorvaDex.Data;

public class AddCardDeckResponse : GameServiceResponse
{	
	public AddCardDeckResponse()
	{
	}

	string cardID;
	
	public string CardID
	{
		get{ return this.cardID; }
		set
		{
			if( this.cardID != value )
			{
				this.cardID = value;
			}
		}
	}

	string deckID;
	
	public string DeckID
	{
		get{ return this.deckID; }
		set
		{
			if( this.deckID != value )
			{
				this.deckID = value;
			}
		}
	}

}
