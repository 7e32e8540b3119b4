/*
 * Shows one card that is linked to another card (icon, name and link type) as a grid row, and
 * routes a tap to either a card detail popup or the fusion vault. UpdateElement stores the link
 * data and the looked-up card in fields that OnTap reads later, so a row must be updated before it
 * can be tapped.
 */
using System;
using Tyrant.Data;
using UnityEngine;

public class CardFusionDetailBox : GridElement {
    // UI
    [SerializeField] private tk2dSprite icon;
    [SerializeField] private tk2dTextMesh cardNameLabel;
    [SerializeField] private tk2dTextMesh detailTypeLabel;
    
    protected ServiceCardLinkData data;
    protected Card card;

    public override void UpdateElement (int index, DorvaDex.Data.DataObject data) {
        _index = index;
        this.data = data as ServiceCardLinkData;
        // The lookup can return null, and the null case is handled just below.
        card = Managers.Card.GetCardByID(this.data.CardID);
        
        // An unknown card gets "???" but no icon swap, so the icon still shows whatever sprite was
        // there before.
        if (card == null) {
            cardNameLabel.text = "???";
        } else {
            Managers.Sprite.SwapSprite(icon, TSprite.Card, card.Picture, card.BundleID);
            cardNameLabel.text = card.Name;
        }

        detailTypeLabel.text = this.data.Type;
    }

    public void OnTap () {
        Debug.Log("Tapping CardStatusBox data=" + data.ToString());
        // Summon links always open the detail popup, even in battle or when the card is unknown.
        if (data.Type.StartsWith("Summon")) {
            Messenger<int>.Broadcast("SWITCH_CARD_DETAIL", data.CardID);
        } else {
            // Ignore taps in battle, and on a card that is not known.
            if (Managers.ScreenMgr.CurrentScreen == TScreen.Battle || card == null) {
                return;
            }
            string targetName = card.Name;
            if (card.ID == 43452) {
                // Special case because this card is not visible in fusion vault.
                Messenger<int>.Broadcast("SWITCH_CARD_DETAIL", card.ID);
            } else if (card.IsDominion) {
                // Not all dominion cards are in vault, display as detail popup instead.
                Messenger<int>.Broadcast("SWITCH_CARD_DETAIL", data.CardID);
            } else if (Managers.ScreenMgr.CurrentScreen == TScreen.Fusion || Managers.ScreenMgr.CurrentScreen == TScreen.Upgrade) {
                // When the Fusion or Upgrade screen is already open, this closes the popup and
                // asks the vault to show the card by name, with no navigation.
                Messenger.Broadcast("CLOSE_DETAIL_POPUP");
                Messenger<string>.Broadcast("SHOW_FUSION_VAULT_WITH", targetName);
            } else if (!Managers.ScreenMgr.SwitchingScreens) {
                Messenger.Broadcast("CLOSE_DETAIL_POPUP");
                Managers.ScreenMgr.NavigateTo(TScreen.Fusion, false, targetName);
            }
            
        }
    }
}
