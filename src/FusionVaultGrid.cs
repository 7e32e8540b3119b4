using UnityEngine;
using System.Collections.Generic;


using Tyrant.Utils;
using Tyrant.Data;

// Swipe grid responsible for displaying fusion recipes organized in swipeable pages
public class FusionVaultGrid : SwipeGrid
{
	// for the search, when nothing is written
	private const string NONE_MESSAGE = "Search by name...";
	
	// audio file for opening card detail
	public AudioClip CardDetailSound;

	/// <summary>
	/// These fields are not read in this class.
	/// </summary>
	public TFilterRarity FilterRarity;
	public TFilterFaction FilterFaction;
	public TFilterUnitType FilterUnitType;
	
	public GeneralFilterPopup FilterSettings;
	public GeneralFilterDisplay CurrentFilter;
	protected GeneralFilterPopup _filterSettings;
	
	[SerializeField]
	private tk2dTextMesh searchSlot;
	private string _searchString;

	// taken for fusion echos
	private string[] _names = null;

	// Call to organize and resort the display cards
	public void Refresh()
	{
		EmptyData();
		
		// get all the recipes
		List<Recipe> cards = Managers.Fusion.GetAllRecipes();
		// The count passed is the total number of recipes, before any filter or search.
		RefreshFilterDisplay(cards.Count);
		FilterSettingList settings = (_filterSettings == null) ? null : _filterSettings.getSettings();
		
		// filter them
		foreach (Recipe recipe in cards)
		{
			Card card = Managers.Card.GetCardByID(recipe.ID);
			
			// check the filter
			if (settings == null || settings.isInFilter(card))
			{
				// name or search
				if (_names != null)
				{
					// A names list wins over the search text and needs an exact, case-sensitive
					// name match. It applies to this refresh only, since it is cleared at the end.
					if (System.Array.IndexOf(_names, card.Name) != -1)
					{
						AddData(recipe);
					}
				}
				// searching 
				else if (string.IsNullOrEmpty(_searchString) || card.Name.ToLower().Contains(_searchString))
				{
					// The search text is stored lowercased, so only the card name is lowered here.
					// Empty search text keeps every recipe that passed the filter.
					AddData(recipe);
				}
			}
		}
		
		// reset the names to show
		_names = null;
	}
	
	#region Fusion Display Updates
	protected virtual void RefreshFilterDisplay(int numCards)
	{
		if (CurrentFilter == null || _filterSettings == null)
		{
			return;
		}
		
		CurrentFilter.Refresh(numCards, _filterSettings.getSettings());
	}

	public void onFiltersUpdated()
	{	
		// Go back to the first page, since the filtered list may have fewer pages than the current
		// one.
		_page = 0;
		Refresh();
	}	

	#endregion

	#region Events
	public virtual void OpenFilterSettingsTapped()
	{
		if (FilterSettings == null)
		{
			return;
		}

		// play the click
		Managers.Audio.PlaySound(CardDetailSound);

		// create the object
		if (_filterSettings == null)
		{
			// Create the popup and hook the callback only once, so later taps reuse it and do not
			// add the handler twice.
			_filterSettings = GameObject.Instantiate(FilterSettings) as GeneralFilterPopup;
			_filterSettings.callback += onFiltersUpdated;
		}
		
		_filterSettings.OpenPopup();

	}

	// open the keyboard to search by name
	public void onSearchTextTapped()
	{
		Managers.ScreenMgr.keyboard.openKeyboard(string.Empty, onSearchTextUpdated, onSearchTextCompleted, onSearchTextCanceled, 0);
	}
	
	public void onSearchTextUpdated(string message, string cursor)
	{
		searchSlot.text = message + cursor;
	}

	public void onSearchTextCompleted(string message)
	{
		if (string.IsNullOrEmpty(message))
		{
			searchSlot.text = NONE_MESSAGE;
		}
		else
		{
			searchSlot.text = message;
		}
		
		// Stored lowercased to match the lowered card names in Refresh.
		_searchString = message.ToLower();
		Refresh ();
	}
	
	public void onSearchTextCanceled()
	{
		searchSlot.text = NONE_MESSAGE;	
		// The grid shows every recipe again, as the empty search box says.
		_searchString = string.Empty;
		Refresh();
	}
	
	// need this for when the player left the grid screen
	public void onSearchForceCancel()
	{
		Managers.ScreenMgr.keyboard.cancelKeyboard();
	}

	public void SetCardsToShow(string[] names)
	{
		_names = names;
	}

	#endregion
	
	#region Card Selection
	protected virtual void OnEnable()
	{
		base.OnEnable();
		FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
	}
	
	// Stop listening to input when not active
	protected virtual void OnDisable()
	{
		base.OnDisable();
		FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
	}
	
	// process taps within the card grid
	protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
	{
		UICard pickedCard = ScreenUtil.PickCard(null, fingerPos, true, true);
		// Only taps on cards under this grid count.
		if (pickedCard != null && pickedCard.transform.IsChildOf(transform))
		{
			// broadcast this so the box can listen to it
			Messenger<UICard>.Broadcast("CARD_DETAIL_SELECTED", pickedCard);
		}
	}
	
	#endregion
}
