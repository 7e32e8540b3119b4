using UnityEngine;

/// <summary>
/// Shows a card just gained, with the number of copies, e.g. after a buyback.
/// </summary>
[AddComponentMenu("Tyrant/UI/New Card Popup")]
public class NewCardPopup : Popup
{
	public UICard Card;

	/// <summary>
	/// position places the card within the popup.
	/// </summary>
	public void ShowDetail(int cardID, Vector3 position, int quantity)
	{
		Card.Quantity = quantity;
		Card.LoadCard(cardID);
		Card.transform.localPosition = position;
		Card.Show();
		OpenPopup();
	}
}
