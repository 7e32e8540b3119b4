using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
[AddComponentMenu("Tyrant/Home/Home UI Controller")]
public class HomeUIController : MonoBehaviour 
{
	private float _slideSpeed = 0.3f;								// Duration of slide animations
  
	public InventoryPanel Inventory;								// Reference to ther InventoryPanel
	public DeckPanel Deck;											// Reference to the DeckPanel
	public tk2dSprite EditCommander;								// Current commander card image
  	public Popup DeckSelectPopup;									// Reference to the deck select popup
	public Transform HomeView;										// Reference to the top level home view object
	public Popup newsPopup;
	public InventoryPopup inventoryPopup;
	public CardRewardPopup cardRewardPopup;
	public AudioClip SwapDeckSound;

	public tk2dSprite MusicSettingButton;
	public tk2dSprite SoundSettingButton;
	public tk2dSprite FullscreenSettingButton;
	public AudioClip ButtonTapSound;
	
	[SerializeField] private GameObject GPGButtons;
	[SerializeField] private tk2dButton QuestsButton;

	protected Vector3 _origHomePos;									// Starting position of the home view
	protected Vector3 _origInventoryPos;							// Starting position of the inventory view
	protected Vector3 _homeHiddenPos;								// Position of the home view when off-screen
	protected Vector3 _inventoryHiddenPos;							// Position of the inventory view when off-screen
	
	private void Awake()
	{
		// Each listener here is removed in OnDestroy with the same name and handler, so the
		// messenger keeps no callbacks to a destroyed controller.
		Messenger<int>.AddListener("DECK_SWAPPED", OnDeckSwapped);
		Messenger<BuyStorePromoItemResponse>.AddListener("ON_ITEM_OPENED", OnItemOpened);
		Messenger.AddListener("SCREEN_NAVIGATING_AWAY", OnScreenNavigatingAway);
	}
  
	private void OnDestroy()
	{
		Messenger<int>.RemoveListener("DECK_SWAPPED", OnDeckSwapped);
		Messenger<BuyStorePromoItemResponse>.RemoveListener("ON_ITEM_OPENED", OnItemOpened);
		Messenger.RemoveListener("SCREEN_NAVIGATING_AWAY", OnScreenNavigatingAway);
	}
	
	// Use this for initialization
	private void Start () 
	{ 
		_origHomePos = HomeView.position;
		_origInventoryPos = Inventory.transform.position;
    
		// The hidden x is minus the screen width, placing the view one full screen to the left,
		// e.g. width 1024 gives x = -1024. Only x is ever animated, so y and z keep their start
		// values.
		_homeHiddenPos = new Vector3(-Managers.ScreenMgr.ActiveCamera.ScreenExtents.width, 
			_origHomePos.y, _origHomePos.z);
		_inventoryHiddenPos = new Vector3(-Managers.ScreenMgr.ActiveCamera.ScreenExtents.width, 
			_origInventoryPos.y, _origInventoryPos.z);
    
		// Check to see if we want to start in edit mode or home mode
		if (Managers.ScreenMgr.ScreenParams.ContainsKey("edit"))
		{
			// The view that is about to slide in is first moved to its hidden spot, so it enters
			// from the left instead of appearing in place.
			Inventory.transform.position = _inventoryHiddenPos;
			ShowEditView();
		}
		else
		{
			HomeView.transform.position = _homeHiddenPos;
			ShowHomeView();
		}
		
		// The news popup opens automatically only within the first 60 seconds of the app's run and
		// never over an active tutorial step. realtimeSinceStartup ignores timeScale.
		if (Managers.News.isNew && Time.realtimeSinceStartup < 60 && !Managers.Tutorial.IsStepActive())
		{
			newsPopup.OpenPopup(); //Show news popup when first installs!
		}
		
		// Advance the tutorial state for "inCombat" so the player can't click on the arcade before exiting combat.
		Managers.Tutorial.SendEvent("inCombat", "0");
		
		GPGButtons.SetActive(true);
		// A missing QuestsEnabled key reads as 0, so the Quests button stays hidden until the
		// value is 1.
		QuestsButton.gameObject.SetActive(PlayerPrefs.GetInt("QuestsEnabled", 0) == 1);
		
		RefreshSettingState();
	}
	
	// Called before we navigate to a new screen via the screen manager - make sure the player saves their deck!
    private void OnScreenNavigatingAway()
    {
		// Only a deck in edit mode with a commander is saved; an empty deck is left unsaved.
		if (Deck.Mode == TDeckMode.Edit && Deck.CommanderID > 0)
		{
			Managers.Deck.SetDeckCards(Deck.DeckID, Deck.CommanderID, Deck.DominionID, Deck.Cards, true);
		}
	}
    
	// Called by the event system when one of our decks is swapped (but not directly selected)
	// You need to tap on the deck to actually load it for play
	private void OnDeckSwapped(int deckID)
	{
		// The deck must be loaded before CommanderID is checked below, because the check reads the
		// newly swapped deck.
		Deck.SetDeck(deckID);
		Inventory.Refresh();
		
		// If this is not an empty deck, then switch the card deck right away and go to home mode
		if (Deck.CommanderID > 0)
		{
			Managers.Deck.SetActiveDeck(Deck.DeckID);
		}
		// If this is an empty deck, go into edit mode
		else
		{
			ShowEditView();
		}
    }
	
	// Bring in the home screen view
	public void ShowHomeView()
	{
		Deck.SetMode(TDeckMode.Home);
		Inventory.DisableGestures = true;

        Slide(HomeView.gameObject, _origHomePos);
        Slide(Inventory.gameObject, _inventoryHiddenPos);
		
		// Need to notify the tutorial system when moving to the home view
		Managers.Tutorial.SendEvent("nav", "home");

		// "home_clicked" is sent only after the first 60 seconds and while no popup is open, so
		// the home view shown at launch does not send it.
		if (Time.realtimeSinceStartup > 60 && !Managers.ScreenMgr.IsPopupOpen)
		{
			Managers.Tutorial.SendEvent("nav", "home_clicked");
		}
	}
	
	// Bring in the edit deck view
	public void ShowEditView()
	{
		Deck.SetMode(TDeckMode.Edit);
		Inventory.DisableGestures = false;
		Inventory.Refresh();
		
        Slide(Inventory.gameObject, _origInventoryPos);
        Slide(HomeView.gameObject, _homeHiddenPos);

		// Need to notify the tutorial system when moving to the edit view
		Managers.Tutorial.SendEvent("nav", "deck");
	}
	
	// Called when the Swap Deck button is tapped
	public void SwapDeckTapped()
	{
		//Specific to the deck swap button, because the button was large enough to have a "touch area" outside the button art,
		//we play the sound here because of that. We use that part of the button to also trigger sounds if tapped! :D
		Managers.Audio.PlaySound(SwapDeckSound); 
		
		// If we have cards in the current deck, save them before exiting this view
        if (Deck.Mode == TDeckMode.Edit && Deck.CommanderID > 0)
        {
			Managers.Deck.SetDeckCards(Deck.DeckID, Deck.CommanderID, Deck.DominionID, Deck.Cards, true);
		}
        DeckSelectPopup.OpenPopup();
	}

	// Open edit mode
	public void EditDeckTapped()
	{
		ShowEditView();
	}

	// Close edit mode
	public void CommitDeckTapped()
	{
        // Do not allow decks without cards to be used in games
		if (Deck.CommanderID == 0 || Deck.Cards.Count == 0)
		{
          // Show a popup explaining that you are missing something
          Managers.ScreenMgr.Say("Edit Deck",
              "You must add a commander and at least 1 assault or structure card to your deck before it can be saved!");
          return;
        }
		// Saving and leaving edit mode happen only after the commander and card check above has
		// passed.
		Managers.Deck.SetDeckCards(Deck.DeckID, Deck.CommanderID, Deck.DominionID, Deck.Cards, true);
		ShowHomeView();
	}
	
	// Move an element into view or off-screen
    private void Slide(GameObject slidee, Vector3 to)
    {
		// Only x is tweened, in local space, with spring easing over _slideSpeed seconds. A later
		// MoveTo on the same object starts another tween.
		Hashtable args = new Hashtable();
        args.Add("x", to.x);
        args.Add("time", _slideSpeed);
        args.Add("easetype", "spring");
		args.Add("isLocal", true);
        iTween.MoveTo(slidee, args);
    }    
    
  	// Called when the commander card banner is tapped on the home view
	public void OnEditCommander()
	{
		Managers.Audio.PlaySound(SwapDeckSound);
		Managers.ScreenMgr.NavigateTo(TScreen.Commander, false, string.Empty);
	}
	
	
	public void MusicSettingTapped()
	{
		Managers.Audio.PlaySound(ButtonTapSound);

		// The sprites are refreshed after the toggle so the button and the notice both show the
		// new value.
		Managers.Player.MusicSetting = !Managers.Player.MusicSetting;
		RefreshSettingState();
		Managers.ScreenMgr.Notify("Music " + (Managers.Player.MusicSetting ? "Enabled" : "Disabled"));
	}

	public void SoundSettingTapped()
	{
		Managers.Audio.PlaySound(ButtonTapSound);

		Managers.Player.SoundSetting = !Managers.Player.SoundSetting;
		RefreshSettingState();
		Managers.ScreenMgr.Notify("Sound " + (Managers.Player.SoundSetting ? "Enabled" : "Disabled"));
	}
	
	public void FullscreenSettingTapped()
	{
		Managers.Audio.PlaySound(ButtonTapSound);

		Screen.fullScreen = !Screen.fullScreen;
		StartCoroutine(RefreshNextFrame());
	}
	
	/// <summary>
	/// Deferred one frame because a change to Screen.fullScreen only takes effect once the current
	/// frame ends, so reading state right away would show the old mode.
	/// </summary>
	IEnumerator RefreshNextFrame() { yield return null; RefreshSettingState(); }
	
	public void GPGTapped()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			GooglePlayGames.PlayGamesPlatform.Activate();
			// The callback runs after this method returns, so GPGStartup is written only once the
			// login answer arrives.
			Social.localUser.Authenticate((bool result) =>
			{
				Debug.Log("GPG Got Login Response: " + result + " - ID " + Social.localUser.id);
					
				PlayerPrefs.SetInt("GPGStartup", result ? 2 : 3); //2 = success, tap them to view their achievements again later.
					//Awkwardly applied here because this code happens later than startup and we need to still enable it once they finally agree to login.
			});
		}
	}
	
	public void QuestsTapped()
	{
		if (Social.localUser.authenticated)
		{
			SynapsePlugin.ShowQuests();
		}
		else
		{
			PlayerPrefs.SetInt("GPGStartup", 3); //3 = no, don't show the button anymore, they said no when asked like in version 1.0.7 and below.
			QuestsButton.gameObject.SetActive(false);
		}
	}
	
	public void NewsTapped()
	{
		newsPopup.OpenPopup();
		
		Messenger.Broadcast("SPECIAL_EVENT_AVAILABLE"); //Stop all posisble blinking!
	}
	
	public void ItemsTapped()
	{
		inventoryPopup.ShowInventory();
	}
	
	public void OnItemOpened(BuyStorePromoItemResponse response)
	{
		// Show the reward to the user
		cardRewardPopup.OpenPopupWithCardsAndItems(response.NewCards, response.NewItems, null, false);
	}
	
	private void RefreshSettingState()
	{
		// These names must match sprites in the button's collection, for example "button_music_on"
		// and "button_music_off".
		string musicButtonState = "button_music_" + (Managers.Player.MusicSetting ? "on" : "off");
		string soundButtonState = "button_sound_" + (Managers.Player.SoundSetting ? "on" : "off");
		
		MusicSettingButton.spriteId = MusicSettingButton.GetSpriteIdByName(musicButtonState);
		SoundSettingButton.spriteId = SoundSettingButton.GetSpriteIdByName(soundButtonState);
		
		FullscreenSettingButton.gameObject.SetActive(false);
	}

}
