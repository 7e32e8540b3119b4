using UnityEngine;
using DorvaDex.Data;
using Tyrant;
using Tyrant.Data.Battle;
using DorvaDex.CoreService;
using DorvaDex.Service.Coordinator;
using DorvaDex.Network;
using Tyrant.Utils;
using RAIN.Serialization;

/// <summary>
/// Card view that only records the card data and skips reloading when the ID is unchanged.
/// </summary>
public class FortressSlotCard : UICard {
	public override void LoadCard(Tyrant.Data.Card card) {
		// A null card or the same ID leaves the current card as it is.
		if (card == null || CardID == card.ID) {
			return;
		}
		
		_CardData = card;
		CardID = card.ID;
	}
}
