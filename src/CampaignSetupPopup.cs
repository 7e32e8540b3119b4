/*
 * Shows a campaign's setup screen. It fills a deck panel and an inventory panel from one of three
 * sources: the started campaign's saved cards, a locally stored campaign deck checked against the
 * player's inventory, or the player's current deck. The launch button either saves the deck of a
 * started campaign or asks for confirmation and starts a new one; both paths then move the parent
 * popup inward and close this one. A scroll arrow slides the deck panel with iTween between two x
 * positions, and the sign of the arrow's horizontal scale records which side is shown. OpenPopup
 * must run before StartTapped, ConfirmedStart or WebLinkTapped, since they read the stored
 * campaign.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CampaignSetupPopup : Popup
{
	public int Difficulty { get; set; }

	[SerializeField] private CampaignDeckPanel Deck;
	[SerializeField] private CampaignInventoryPanel Inventory;
	
	[SerializeField] private tk2dButton scrollButton;
	[SerializeField] private tk2dSprite difficultyIcon;
	
	[SerializeField] private tk2dTextMesh energyLabel;
	[SerializeField] private tk2dTextMesh buttonLabel;
	
	[SerializeField] private AudioClip MissionTappedSound;
	
	[SerializeField] private tk2dButton webLink;
	
	/// <summary>
	/// _initial is the deck panel's local x when the main side is shown; _offset is negated to give
	/// the x of the scrolled-away side.
	/// </summary>
	private const int _initial = -30;
	private const int _offset = 715;
	
	private const string _confTitle = "Start Campaign?";
	private const string _reservesTitle = "Start Campaign with less than {0} Reserves?";
	private const string _buttonNotIn = "Launch";
	private const string _buttonIsIn = "Continue";
	
	[SerializeField] private MissionCampaignPopup mainPopup;
	[SerializeField] private ConfirmPopup confirmPopup;
	private ServiceCampaignData _campaign;
	
	public bool IsScrolling { get; private set; }
	
	public void OpenPopup (ServiceCampaignData data)
	{
		// Computed before _campaign is replaced, so reopening the same unstarted campaign keeps
		// what the panels already hold instead of rebuilding them.
		bool isDifferentCampaign = _campaign == null || (_campaign.ID != data.ID);

		_campaign = data;
		Managers.Sprite.SwapSprite (difficultyIcon, TSprite.UI, MissionCampaignPopup.MapDifficultyIcon (Difficulty), 0);


		if (_campaign.HasStarted) {
			energyLabel.gameObject.SetActive (false);
			buttonLabel.text = _campaign.HasStarted ? _buttonIsIn : _buttonNotIn;
		} else {
			energyLabel.gameObject.SetActive (true);

			energyLabel.text = _campaign.Energy.ToString ();
			buttonLabel.text = _buttonNotIn;
		}

		int maxReserves;
		int commander;
		int dominion = 0;
		List<ServiceCardData> mainDeckCards;
		List<ServiceCardData> sideboardCards = null;
		List<ServiceCardData> inventoryCards;
		List<ServiceCardData> killedCards = null;

		// campaign has started and its cards are known, so display that
		if (_campaign.HasStarted && _campaign.Cards != null) {

			commander = _campaign.Commander;
			dominion = _campaign.Dominion;
			mainDeckCards = _campaign.Cards;
			sideboardCards = null;
			// Each reserve entry is recreated as a new ServiceCardData, so the list given to the
			// inventory panel holds its own entries rather than the campaign's Reserves objects.
			inventoryCards = _campaign.Reserves.ConvertAll<ServiceCardData> (delegate (ServiceCardData card) {
				return new ServiceCardData { CardID = card.CardID, Quantity = card.Quantity };
			});
			killedCards = _campaign.Killed;
			maxReserves = _campaign.MaxReserves;
			
			Inventory.ShowFilters (false);
			
		} else {
			
			// user wants to start but needs to pick a new deck
			if (Managers.Mission.localCampaignDeck != null) {

				// settings for new local campaign
				commander = Managers.Mission.localCampaignCommander;
				// Falls back to the current deck's commander when the stored one has no copies
				// left in the player's inventory.
				if (Managers.Deck.GetInventoryForCard( commander ).Quantity <= 0) {
					commander = Managers.Deck.CurrentDeckCommander.ID;
				}

				// all user cards
				inventoryCards = Managers.Deck.Inventory.ConvertAll<ServiceCardData> (delegate (ServiceCardData card) {
					return new ServiceCardData { CardID = card.CardID, Quantity = card.Quantity };
				});
				
				// cards already in deck
				mainDeckCards = new List<ServiceCardData> ();
				// Each stored ID takes one copy from the inventory copies, and IDs with no copies
				// left are skipped. For example, if the deck lists card 5 three times and the
				// inventory holds 2, the deck gets card 5 with quantity 2 and the inventory keeps
				// quantity 0.
				foreach (int _id in Managers.Mission.localCampaignDeck) {
					ServiceCardData _available = inventoryCards.Find (delegate (ServiceCardData c){ return c.CardID == _id;});
					if (_available != null && _available.Quantity > 0) {
						_available.Quantity -= 1;
						
						// move card from inventory to deck
						ServiceCardData _inDeck = mainDeckCards.Find (delegate (ServiceCardData c){ return c.CardID == _id;});
						if (_inDeck == null) {
							_inDeck = new ServiceCardData ();
							_inDeck.CardID = _id;
							_inDeck.Quantity = 1;
							mainDeckCards.Add (_inDeck);
						} else {
							_inDeck.Quantity += 1;
						}
					}
				}
				
				// move reserves if for some reason these are in the inventory
				sideboardCards = new List<ServiceCardData> ();
				// Runs after the deck loop, so the main deck claims shared copies before the
				// reserves do.
				foreach (int _id in Managers.Mission.localCampaignReserves) {
					ServiceCardData _available = inventoryCards.Find (delegate (ServiceCardData c){ return c.CardID == _id;});
					if (_available != null && _available.Quantity > 0) {
						_available.Quantity -= 1;
						
						// move card from inventory to reserves
						ServiceCardData _inDeck = sideboardCards.Find (delegate (ServiceCardData c){ return c.CardID == _id;});
						if (_inDeck == null) {
							_inDeck = new ServiceCardData ();
							_inDeck.CardID = _id;
							_inDeck.Quantity = 1;
							sideboardCards.Add (_inDeck);
						} else {
							_inDeck.Quantity += 1;
						}
					}
				}

				// just use main deck
			} else {
				int deckID = Managers.Deck.CurrentDeckID;
				ServiceDeckData deck = Managers.Deck.GetDeckByID (deckID);
				
				commander = deck.CommanderID;
				dominion = deck.DominionID;
				mainDeckCards = deck.Cards;
				sideboardCards = null;
				inventoryCards = Managers.Deck.GetInventoryForDeck (deckID);
			}

			maxReserves = Managers.Player.MaxCards;
			killedCards = null;

			Inventory.ShowFilters (true);
		}

		// An unstarted campaign that is reopened keeps the panels' current contents, so edits made
		// before launch are not overwritten.
		if (isDifferentCampaign || _campaign.HasStarted) {
			this.Deck.SetDeck(commander, dominion, mainDeckCards, _campaign.MaxReserves, sideboardCards);
			this.Inventory.SetInventory(maxReserves, inventoryCards, killedCards);
		}

		if (string.IsNullOrEmpty (_campaign.webLink)) {
			webLink.gameObject.SetActive (false);
		} else {
			webLink.gameObject.SetActive (true);
		}


		// The sideboard is shown only before the campaign starts.
		Deck.ShowSideboard (!_campaign.HasStarted);

		// Every open resets the view to the main side with the arrow unflipped.
		StartOnLeft ();


		base.OpenPopup ();
	}

	public void StartOnLeft ()
	{
		Deck.transform.localPosition = new Vector3 (_initial, Deck.transform.localPosition.y, Deck.transform.localPosition.z);
		scrollButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	public void OnScrollArrow ()
	{
		// Stops any running move first, so a tap during a scroll starts a new tween from the
		// panel's current position.
		iTween.Stop (Deck.gameObject);

		// A scale x of 1 means the main side is showing, so the target becomes -715; otherwise it
		// returns to -30. The arrow's scale is then mirrored to flip it.
		var mult = scrollButton.transform.localScale.x == 1 ? -_offset : _initial;
		scrollButton.transform.localScale = new Vector3(-scrollButton.transform.localScale.x, 1.0f, 1.0f);

		Hashtable ht = new Hashtable();
		ht.Add("x", mult);

		ht.Add ("isLocal", true);
		ht.Add ("time", 1);

		// iTween calls AnimationComplete on this object when the move ends, and that call clears
		// IsScrolling.
		ht.Add ("oncomplete", "AnimationComplete");
		ht.Add ("oncompletetarget", gameObject);

		iTween.MoveTo (Deck.gameObject, ht);

		IsScrolling = true;
	}
	
	void AnimationComplete ()
	{
		IsScrolling = false;
	}
	
	public bool IsViewingMain ()
	{
		// A positive scale means the arrow is unflipped, which is the main-side state set by
		// StartOnLeft.
		return scrollButton.transform.localScale.x > 0.0f;
	}

	public void DifficultyButton ()
	{
		string popupText = MissionCampaignPopup.MapDifficultyName (Difficulty) + " difficulty\n\n";
		popupText += MissionCampaignPopup.MapDifficultyMessage (Difficulty);
		Managers.ScreenMgr.Say (popupText);
	}
	
	public void StartTapped ()
	{
		Managers.Audio.PlaySound (MissionTappedSound);

		if (_campaign.HasStarted) {
			// For a started campaign, one ID per card entry in the deck panel is saved without
			// asking for confirmation.
			List<int> deck = new List<int> ();
			foreach (var card in Deck.Cards) {
				deck.Add (card.ID);
			}
			Managers.Mission.SetCampaignDeck (this._campaign.ID, deck);
			mainPopup.GoInner ();
			ClosePopup ();
		} else {
			// The callback is registered before the confirm popup opens, so accepting it runs
			// ConfirmedStart. The warning title is used whenever the reserve count differs from
			// the maximum: with a maximum of 10 and 7 reserves, the title reads "Start Campaign
			// with less than 10 Reserves?".
			confirmPopup.setConfirmCallback (new Callback (ConfirmedStart));
			if (this.Deck.Reserves.Count == _campaign.MaxReserves) {
				this.confirmPopup.OpenPopup (_confTitle, _campaign.Energy.ToString ());
			} else {
				this.confirmPopup.OpenPopup (string.Format (_reservesTitle, _campaign.MaxReserves), _campaign.Energy.ToString ());
			}
		}
	}

	public void ConfirmedStart ()
	{
		// Reads the commander and card IDs from the panels as they are at confirm time, including
		// any edits made after opening.
		int commander = this.Deck.CommanderID;
		List<int> mainDeck = new List<int>();
		List<int> sideboard = new List<int>();

		foreach (var card in this.Deck.Cards) {
			mainDeck.Add(card.ID);
		}
		
		foreach (var card in this.Deck.Reserves) {
			sideboard.Add (card.ID);
		}

		Managers.Mission.StartCampaign (_campaign.ID, Difficulty, commander, mainDeck, sideboard);
		this.mainPopup.GoInner ();
		ClosePopup ();
	}

	public void WebLinkTapped ()
	{
		// Returns early when no campaign has been set yet by OpenPopup.
		if (_campaign == null) {
			return;
		}
		
		Application.OpenURL(_campaign.webLink);
	}
}
