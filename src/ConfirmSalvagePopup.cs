/*
 * Sets up and opens the salvage confirmation popup. It checks whether the player's salvage points
 * plus the gain would go over the maximum, and that choice sets the header, background sprite,
 * message and header tint. The multi flag decides which OK button is shown.
 */
using Tyrant.Data;
using UnityEngine;

public class ConfirmSalvagePopup : Popup {

	public tk2dButton defaultOkButton;
	public tk2dButton multiOkButton;

	const string defaultMessage = "Salvage this card to permanently remove it and gain SP?";
	const string capMessage = "Salvage Points cap reached, trash this card anyway?";
	const string multiMessage = "Salvage all unfused Level 1 {0} cards for {1} SP?";
	const string multiCapMessage = "Oops this would take you over the Salvage Points cap!";
	const string defaultScale9 = "scale9_popup_tyrant";
	const string capScale9 = "scale9_popup_1";
	const string defaultHeader = "Salvage";
	const string capHeader = "Salvage Cap";

	public void OpenPopup(int gain = 0, bool multi = false, bool isMultiRare = false) {

		bool cap;
		// The test is strictly greater than. With 90 points, a max of 100 and a gain of 10, the
		// total is 100, so there is no cap; a gain of 11 hits the cap. With the default gain of 0,
		// the cap case only shows when points are already above the max.
		if(Managers.Player.SalvagePoints + gain > Managers.Player.MaxSalvage) {
			cap = true;
			HeaderName = capHeader;
			Managers.Sprite.SwapSprite(GetComponent<tk2dSlicedSprite>(), TSprite.UI, capScale9, 0);
		} else {
			cap = false;
			HeaderName = defaultHeader;
			Managers.Sprite.SwapSprite(GetComponent<tk2dSlicedSprite>(), TSprite.UI, defaultScale9, 0);
		}

		if(multi) {
			defaultOkButton.gameObject.SetActive(false);
			multiOkButton.gameObject.SetActive(true);
			if(cap) {
				DetailTextSlot.SetText(multiCapMessage);
				// At the cap, a multi salvage hides both OK buttons, so it cannot be confirmed. A
				// single salvage at the cap keeps its OK button, so the card can still be trashed.
				multiOkButton.gameObject.SetActive(false);
			}else{
				// For example, isMultiRare true with a gain of 40 gives "Salvage all unfused Level
				// 1 Rare cards for 40 SP?".
				DetailTextSlot.SetText(string.Format(multiMessage, isMultiRare ? "Rare" : "Common", gain));
			}
		} else {
			defaultOkButton.gameObject.SetActive(true);
			multiOkButton.gameObject.SetActive(false);
			if(cap) {
				DetailTextSlot.SetText(capMessage);
			} else {
				DetailTextSlot.SetText(defaultMessage);
			}
		}

		base.OpenPopup();

		if(cap) {
			header.GetComponent<tk2dSlicedSprite>().color = new Color(1, 1, 1, .6f);
		} else {
			header.GetComponent<tk2dSlicedSprite>().color = Color.white;
		}
	}
}
