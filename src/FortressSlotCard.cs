/*
 * Stores the card data and ID, skipping null and an unchanged ID, without reloading anything else.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant;
using Tyrant.Utils;

public class FortressSlotCard : UICard {
	public override void LoadCard(Tyrant.Data.Card card) {
		if (card == null || CardID == card.ID) {
			return;
		}
		
		_CardData = card;
		CardID = card.ID;
	}
}
