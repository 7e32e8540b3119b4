/*
 * Shows a fortress slot's current card next to a candidate card, and lets the player equip,
 * upgrade, buy or remove a card with guild points. OpenSlot and UpdateSlot set the slot and its
 * current card, and SelectCard changes the candidate. Each of them ends in UpdateCardDisplay,
 * which redraws both cards, the buttons and the cards grid. UpdateCardDisplay also caches
 * _numOwned, which OnBuy reads later.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Utils;

public class FortressPopup : Popup {
	public tk2dTextMesh	gpTotal;
	public tk2dTextMesh gpCost;
	public tk2dTextMesh buttonLabel;
	public tk2dButton	buyButton;
	public tk2dButton	editButton;
	public tk2dSprite	arrow;

	public AudioClip	SuccessSound;

	public InventoryCard	curCardSlot;
	public InventoryCard	newCardSlot;

	public FortressCardsGrid	cardsGrid;

	private int			_slotID;
	private int			_slotType;
	private int			_curCard;
	private int			_newCard;

	private int 		_numOwned;

	public int SlotID {
		get {
			return _slotID;
		}
	}
	
	/// <summary>
	/// The handler is removed again in OnDisable, so taps are only handled while the popup object
	/// is enabled.
	/// </summary>
	private void OnEnable() {
		FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
	}
	
	private void OnDisable() {	
		FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
	}

	public void OpenSlot(int slotID, int cardID) {
		OpenPopup();
		UpdateSlot(slotID, cardID);
	}

	public void UpdateSlot(int slotID, int cardID) {
		_slotID = slotID;
		_curCard = cardID;
		// If the current card has a next upgrade, that upgrade becomes the candidate. Otherwise
		// _newCard keeps its previous value.
		if (_curCard > 0) {
			Tyrant.Data.Card next = Managers.Card.GetNextCardUpgrade(Managers.Card.GetCardByID(_curCard));
			if (next != null) {
				_newCard = next.ID;
			}
		}

		// Slot IDs above 20 are type 2 and all others are type 1: 21 gives 2, and 20 gives 1. The
		// type is passed to the cards grid refresh.
		_slotType = slotID > 20 ? 2 : 1;
		gpTotal.text = Managers.Guild.myGuildData.guildPoints.ToString("#,##0");
		UpdateCardDisplay();
	}
	
	public void SelectCard(int cardID) {
		_newCard = cardID;
		UpdateCardDisplay();
	}

	private void UpdateCardDisplay() {
		if (_curCard == 0) {
			curCardSlot.Hide();
			editButton.gameObject.SetActive(false);
			
		} else {
			curCardSlot.Show();
			curCardSlot.CloseDetail();
			curCardSlot.LoadCard(_curCard);
			editButton.gameObject.SetActive(true);
			
		}
		
		if (_newCard == 0) {
			newCardSlot.Hide();
			arrow.gameObject.SetActive(false);
			gpCost.gameObject.SetActive(false);
			buyButton.gameObject.SetActive(false);
			
		} else {
			newCardSlot.Show();
			newCardSlot.CloseDetail();
			newCardSlot.LoadCard(_newCard);
			_numOwned = Managers.Guild.getNumCardOwned(_newCard);
			arrow.gameObject.SetActive(true);
			// The cost shows only when the guild owns none of the candidate. The buy button shows
			// only when the candidate differs from the current card.
			gpCost.gameObject.SetActive(_numOwned == 0);
			buyButton.gameObject.SetActive(_newCard != _curCard);
			
			Tyrant.Data.Card nc = Managers.Card.GetCardByID(_newCard);
			gpCost.text = nc.GuildPointCost.ToString();
			// The label reads Upgrade only when the candidate is unowned and shares the current
			// card's parent. It reads Equip when there is no current card, the parents differ, or
			// a copy is already owned.
			if(_curCard == 0 || nc.ParentID != Managers.Card.GetCardByID(_curCard).ParentID || _numOwned > 0) {
				buttonLabel.text = "Equip";
			} else {
				buttonLabel.text = "Upgrade";
			}
		}

		cardsGrid.Refresh(_slotType, _curCard);
	}

	protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos) {
		UICard card = ScreenUtil.PickCard(null, fingerPos, true, true);
		if (card != null) {
			// Taps on cards other than these two are ignored. The other slot's detail closes
			// first, so the two details are not open together.
			if (card == curCardSlot || card == newCardSlot) {
				if (card == curCardSlot) {
					newCardSlot.CloseDetail();
				} else {
					curCardSlot.CloseDetail();
				}
				card.ToggleDetail();
			}
		}
	}
	
	public void OnRemove() {
		Managers.Guild.removeFactionCard(_slotID);
		Managers.Audio.PlaySound(SuccessSound);
		
		SelectCard(0);
	}
	
	public void OnBuy() {
		// The cost is parsed back from the gpCost label. The points check is skipped when a copy
		// is owned, which matches the label being hidden in that case.
		if (_numOwned==0 && Managers.Guild.myGuildData.guildPoints < DataExtensions.ToInt(gpCost.text)) {
			Managers.ScreenMgr.Say(string.Empty, "You need more Guild Points for that.  Earn more by completing specific Objectives for your Guild.");
			return;
		}

		Managers.Guild.buyFactionCard(_slotID, _newCard);
		Managers.Audio.PlaySound(SuccessSound);

		SelectCard(0);
	}
	
	public override void ClosePopup() {
		// Resetting the candidate here stops a stale candidate from reappearing if the next slot's
		// card has no upgrade.
		_slotID = 0;
		_newCard = 0;
		base.ClosePopup();
	}
}
