/*
 * Drives the Dominion card screen around one card id. The id starts as the current deck's dominion
 * id on enable. It is replaced by the id sent with salvage or upgrade success messages, or by
 * cycling to the next card. Each change, and each dominion update message, rebuilds the panels in
 * Refresh. A reset goes through the confirm popup, whose callback asks the store to reset the
 * current id.
 */
using Tyrant.Data;
using UnityEngine;

public class DominionController : MonoBehaviour {

	[SerializeField]
	private FusionPanel fusionPanel;
	[SerializeField]
	private GameObject recipePanel, noRecipePanel;
	[SerializeField]
	private InventoryCard dominionCard;
	[SerializeField]
	private GameObject fusionFX, upgradeFX;
	[SerializeField]
	private GameObject resetButton;
	[SerializeField]
	private GameObject [] viewNextButtons;
	[SerializeField]
	private DominionUpgradeController upgradeController;

	// Use this for initialization
	public void OnEnable () {
		// Each listener added here is removed in OnDisable with the same handler, so an enable and
		// disable pair leaves no listener behind.
		Messenger<int>.AddListener("SALVAGE_CARD_SUCCESS", OnUpgradeCard);
		Messenger<int>.AddListener("UPGRADE_CARD_SUCCESS", OnUpgradeCard);
		Messenger.AddListener("DOMINION_CARD_UPDATED", Refresh);

		fusionPanel.HideFX();
		upgradeFX.gameObject.SetActive(false);

		// A null deck for the current deck id would throw here, before Refresh runs.
		DominionCardID = Managers.Deck.GetDeckByID(Managers.Deck.CurrentDeckID).DominionID;
		
		Refresh();
	}
	
	public void OnDisable () {
		Messenger<int>.RemoveListener("SALVAGE_CARD_SUCCESS", OnUpgradeCard);
		Messenger<int>.RemoveListener("UPGRADE_CARD_SUCCESS", OnUpgradeCard);
		Messenger.RemoveListener("DOMINION_CARD_UPDATED", Refresh);
	}

	void OnUpgradeCard (int card_id)
	{
		DominionCardID = card_id;
		Refresh();
	}

	public int DominionCardID {get; private set;}

	void CycleDominionCard()
	{
		// Asks the deck manager for the dominion card after the current one, then rebuilds the
		// view for it.
		DominionCardID = Managers.Deck.GetNextDominionCard(DominionCardID);
		Refresh();
	}

	public void Refresh()
	{
		// Every refresh first resets to Dominion recipe mode with the recipe panel shown.
		// SetToUpgradePanel runs after this and may override those defaults, so the order matters.
		fusionPanel.SetRecipeType(RecipeType.Dominion);
		fusionPanel.Refresh();

		recipePanel.gameObject.SetActive(true);
		noRecipePanel.gameObject.SetActive(false);

		// The view-next buttons show only when there is more than one dominion card.
		bool subOfferings = Managers.Deck.GetNumDominionCards() > 1;
		
		foreach (GameObject item in viewNextButtons)
		{
			item.gameObject.SetActive(subOfferings);
		}

		// A negative id skips the card-specific part, so the reset button keeps whatever state it
		// had before.
		if(DominionCardID >= 0)
		{
			Card card = Managers.Card.GetCardByID(DominionCardID);
			
			if(card != null)
			{
				resetButton.gameObject.SetActive(!card.NoSalvage);

				Card upgrade = Managers.Card.GetNextCardUpgrade(card);
				bool hasUpgrade = upgrade != null;

				int occurances = fusionPanel.GetNumRecipesWithCard(DominionCardID);
				// The upgrade panel is chosen when the card has a next upgrade, or when no recipe
				// uses it and the id is positive. An id of 0 with no recipes and no upgrade stays
				// in recipe mode.
				if(hasUpgrade || (occurances <= 0 && DominionCardID > 0))
				{
					SetToUpgradePanel();
				}
			}
			else
			{
				resetButton.gameObject.SetActive(false);
			}
		}
	}

	void SetToUpgradePanel()
	{
		fusionPanel.SetRecipeType(RecipeType.Upgrade);
		fusionPanel.Refresh();

		recipePanel.gameObject.SetActive(false);
		noRecipePanel.gameObject.SetActive(true);

		dominionCard.LoadCard(DominionCardID);
	}

	public void OnTapReset()
	{
		// The callback is registered before any checks. When the card is missing or cannot be
		// reset, the callback is still set but no confirm popup opens.
		Managers.ScreenMgr.confirmPopup.setConfirmCallback(OnResetDominion);
		
		Card card = Managers.Card.GetCardByID(DominionCardID);
		if(card != null)
		{
			// A level without level data, or whose reset gives nothing back, cannot be reset either.
			ServiceDominionLevelData data = Managers.Card.GetDominionLevelData(card.FusionLevel, card.Level);
			if(card.NoSalvage || data == null || data.cardRefund.Count == 0)
			{
				Managers.ScreenMgr.Say("You cannot reset this Dominion card.");
			}
			else
			{
				// Only the first refund entry's quantity appears in the message.
				int amount = data.cardRefund[0].Quantity;
				
				Managers.ScreenMgr.confirmPopup.OpenPopup("Reset Dominion",
				                                          "Reset your Dominion card? You will regain x" + amount + " Dominion Shards.");
			}
		}
	}



	public void OnResetDominion()
	{
		// Runs when the reset is confirmed and uses whatever DominionCardID holds at that moment.
		Managers.Store.ResetDominionCard(DominionCardID);
	}

	public void SetDominionResultCard(int card_id)
	{
		fusionPanel.ShowCard(card_id);
	}
}
