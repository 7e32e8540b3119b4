/*
 * Abstract Unity component that lays out a fixed page of card visuals in a grid and binds them to
 * a filtered, sortable list of card data. Subclasses supply the gesture handlers, card loading,
 * Refresh, and may override the index mapping, filtering and inventory lookup. An inventory
 * message or a filter popup callback leads to Refresh, and RefreshCards then builds the slots on
 * its first call and fills each visible slot from _filteredCardData. _selectedIndex holds a slot
 * index, and both RefreshCards and UpdateCardLayout use it to raise the selected card and push
 * later cards right.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Tyrant;
using Tyrant.Data;

/// <summary>
/// Base class for all card slot panels.
/// </summary>
[AddComponentMenu("Tyrant/Deck Editor/Card Panel")]
public abstract class CardPanel : MonoBehaviour
{
    /// <summary>
    /// Cloned once per slot in CreateCardSlots; the clone must carry a UICard component.
    /// </summary>
    public Transform CardTemplate;
    public Transform CardAnchor;
    
    /// <summary>
    /// Sound to play when a card is selected
    /// </summary>
    public AudioClip CardSelectedSound;
    public AudioClip DropAcceptedSound;
    public AudioClip DropRejectedSound;
    public AudioClip CardDetailSound;
    
    /// <summary>
    /// Cards per row
    /// </summary>
    public int CardsPerRow = 5;
    public int RowHeight = 100;
    public int CardPageSize = 10;
    public int MaxCards = 10;
    public bool DisableGestures = false;
    
    /// <summary>
    /// In CreateCardSlots, x is the column spacing and z is a depth step per slot index, so later
    /// slots sit at more negative z.
    /// </summary>
    public Vector3 CardOffset = new Vector3(20, 0, -12f);
    /// <summary>
    /// The selected card moves up by y and to an absolute depth z, and every later shown card
    /// shifts right by x.
    /// </summary>
    public Vector3 SelectedOffset = new Vector3(200, 20, -800);
    
    public GeneralFilterPopup FilterSettingsTemplate;
    public GeneralFilterDisplay CurrentFilter;
    
    /// <summary>
    /// Returns the visual at the selected slot, or null when _selectedIndex is -1 or not below the
    /// filtered card count.
    /// </summary>
    public UICard SelectedCard
    {
        get
        {
            if (_selectedIndex < 0 || _selectedIndex >= _filteredCardData.Count) return null;
            else return _cardVisuals[_selectedIndex];
        }
    }
    
    public bool IsDragging
    {
        get { return _isDragging; }
    }

    /// <summary>
    /// True when DisableGestures is set or any popup is open on the screen manager.
    /// </summary>
    protected virtual bool _isLocked { get { return DisableGestures || Managers.ScreenMgr.IsPopupOpen; } }
    
    /// <summary>
    /// Tutorial element IDs are this prefix plus the card ID, so prefix "card" and card 42 give
    /// "card42".
    /// </summary>
    public string TutorialCardPrefix = "card";

    /// <summary>
    /// Slot transforms
    /// </summary>
    protected Transform[] _cardSlots;
    /// <summary>
    /// Contains visual representations of card data
    /// </summary>
    protected UICard[] _cardVisuals;
    protected List<Card> _cardData;
    protected List<Card> _filteredCardData;
    
    protected GeneralFilterPopup _filterSettings;
    
    protected int _selectedIndex = -1;
    protected bool _slotsCreated = false;
    protected bool _isDragging = false;
    protected int _dragFingerIndex = -1;
    protected Vector3 _startDragPos;
    
    public bool isDetailOpen
    {
        get
        {
            if (SelectedCard != null) return SelectedCard.isDetailOpen;
            return false;
        }
    }
    
    /// <summary>
    /// The inventory listener is added here and removed in OnDestroy, so it stays active while the
    /// panel is disabled; gesture events follow OnEnable and OnDisable instead.
    /// </summary>
    protected virtual void Awake()
    {
        Messenger.AddListener("CARD_INVENTORY_UPDATED", OnInventoryUpdated);
    }
    
    protected virtual void Start()
    {
    }
    
    protected virtual void OnDestroy()
    {
        Messenger.RemoveListener("CARD_INVENTORY_UPDATED", OnInventoryUpdated);
    }
    
    protected virtual void OnEnable()
    {
        FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
    }
    
    protected virtual void OnDisable()
    {
        FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }
    
    protected abstract void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
    protected abstract void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta);
    protected abstract void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos);
    protected abstract void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos);
    
    protected virtual void OnInventoryUpdated()
    {
        Refresh();
    }

    /// <summary>
    /// Reads settings from _filterSettings, which exists whenever this runs as the popup callback
    /// hooked in OpenFilterSettingsTapped.
    /// </summary>
    public void onFiltersUpdated()
    {
        SetFilters(_filterSettings.getSettings());
    }
    
    protected abstract void LoadCards();

    public abstract void Refresh();
    

    /// <summary>
    /// The base passes every card through by sharing the list reference, so SortCards also reorders
    /// _cardData; a null _cardData leaves _filteredCardData as it was.
    /// </summary>
    protected virtual void ApplyFilters()
    {
        if (_cardData == null) return;
        _filteredCardData = _cardData;
    }

    /// <summary>
    /// _cardData must be non-null whenever CurrentFilter is set; without a popup the display gets 0
    /// in place of settings.
    /// </summary>
    protected virtual void RefreshFilterDisplay()
    {
        if (CurrentFilter == null) return;

        if (_filterSettings == null)
        {
            CurrentFilter.Refresh(_cardData.Count, 0);
        }
        else
        {
            CurrentFilter.Refresh(_cardData.Count, _filterSettings.getSettings());
        }
    }

    public void ResetFilters()
    {
        if (_filterSettings != null) _filterSettings.onReset();
    }

    /// <summary>
    /// The base ignores the filters argument and only calls Refresh.
    /// </summary>
    public virtual void SetFilters(FilterSettingList filters)
    {
        Refresh();
    }
    
    protected virtual int VisualIndexToDataIndex(int visualIndex)
    {
        // The upper bound is Count itself, so with 8 filtered cards a visual index of 12 gives 8.
        return Mathf.Clamp(visualIndex, 0, _filteredCardData.Count);
    }
    
    /// <summary>
    /// UniqueID is the slot index set in CreateCardSlots, so the selection names a slot, not a card
    /// ID.
    /// </summary>
    protected virtual void SelectCard(UICard card)
    {
        if (card.UniqueID != _selectedIndex)
        {
            _selectedIndex = card.UniqueID;
        }

        if (SelectedCard != null) SelectedCard.CloseDetail();
        
        UpdateCardLayout();
    }
    
    protected virtual void SortCards()
    {
        if (_filteredCardData == null) return;
        // Orders ascending by SortField; List.Sort is unstable, so cards with equal SortField have
        // no fixed order.
        _filteredCardData.Sort(delegate(Card x, Card y)
        {
            return x.SortField.CompareTo(y.SortField);
        });

    }
    
    /// <summary>
    /// With CardsPerRow 5, CardOffset (20,0,-12) and RowHeight 100, slot 6 lands at (20,100,-72):
    /// slots 0-4 fill row 0, then x resets and y rises by one.
    /// </summary>
    protected virtual void CreateCardSlots()
    {
        _cardSlots = new Transform[CardPageSize];
        _cardVisuals = new UICard[CardPageSize];
        
        float xPos = 0;
        float yPos = 0;
        for (int i = 0; i < CardPageSize; i++)
        {
            // An empty GameObject records the slot's resting position, so layouts can restore a
            // card after it has been moved for selection.
            GameObject obj = new GameObject();
            obj.name = "slot " + i;
            obj.transform.parent = CardAnchor;
            
            Transform card = (Transform)GameObject.Instantiate(CardTemplate);
            card.transform.parent = CardAnchor;
            
            Vector3 pos = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(CardOffset.x * xPos, RowHeight * yPos, CardOffset.z * i));
            
            obj.transform.localPosition = pos;
            card.transform.localPosition = pos;
            
            UICard cardController = card.GetComponent<UICard>();
            cardController.UniqueID = i;
            
            _cardSlots[i] = obj.transform;
            _cardVisuals[i] = cardController;
            
            if ((i + 1) % CardsPerRow == 0) 
            {
                xPos = 0;
                yPos += 1;
            }
            else
            {
                xPos++;
            }
        }
        
        _slotsCreated = true;
    }
    
    /// <summary>
    /// Both layout passes use this mapping from slot to data index, so an override changes which
    /// data every slot shows.
    /// </summary>
    protected virtual int AdjustCardIndex(int index)
    {
        return index;
    }

    public virtual void OpenFilterSettingsTapped()
    {
        if (FilterSettingsTemplate == null) return;

        Managers.Audio.PlaySound(CardDetailSound);
        // The popup is built and its callback hooked only on the first tap; later taps reopen the
        // same instance.
        if (_filterSettings == null)
        {
            _filterSettings = GameObject.Instantiate(FilterSettingsTemplate) as GeneralFilterPopup;
            _filterSettings.callback += onFiltersUpdated;
        }
        _filterSettings.OpenPopup();
    }

    /// <summary>
    /// Repositions cards without reloading data, and needs CreateCardSlots to have run first. Slots
    /// whose data index is at or past the filtered count are not moved.
    /// </summary>
    public void UpdateCardLayout()
    {
        if (_filteredCardData == null) return;
        
        float offset = 0f;
        
        for (int i = 0; i < _cardSlots.Length; i++)
        {
            var card = _cardVisuals[i];
            card.CloseDetail();
            
            int dataIndex = AdjustCardIndex(i);
            if (dataIndex < _filteredCardData.Count)
            {
                Vector3 cardPos = _cardSlots[i].transform.localPosition;
                Vector3 pos = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(cardPos.x + offset, cardPos.y, cardPos.z));
                
                card.transform.localPosition = pos;

                if (i == _selectedIndex)
                {
                    card.transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(cardPos.x, cardPos.y + SelectedOffset.y, SelectedOffset.z));
                    // offset is never reset, so with slot 2 selected every later slot with data,
                    // including those in later rows, moves 200 to the right.
                    offset = SelectedOffset.x;
                }
                
            }
        }
    }
    
    public virtual void RefreshCards()
    {
        if (_filteredCardData == null) return;

        if (!_slotsCreated) CreateCardSlots();
        
        float xOffset = 0;
        
        for (int i = 0; i < _cardSlots.Length; i++)
        {
            var card = _cardVisuals[i];
            int dataIndex = AdjustCardIndex(i);
            card.CloseDetail();
            
            if (dataIndex < _filteredCardData.Count)
            {
                Vector3 cardPos = _cardSlots[i].transform.localPosition;
                Vector3 pos = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(cardPos.x + xOffset, cardPos.y, cardPos.z));
                
                card.transform.localPosition = pos;
                
                card.Quantity = GetInventoryQuantityForCard(_filteredCardData[dataIndex].ID);
                
                // LoadCard runs only when the slot's card ID changes; otherwise Refresh(false)
                // updates the card already loaded.
                if (card.CardID != _filteredCardData[dataIndex].ID)
                {
                    card.LoadCard(_filteredCardData[dataIndex].ID);
                }
                else
                {
                    card.Refresh(false);
                }
                    
                card.SetTutorialElement(getCardTutorialID(card.CardID), TPromptOrientation.PointingUp, getCardTutorialAnchor());

                if (i == _selectedIndex)
                {
                    card.transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(cardPos.x, cardPos.y + SelectedOffset.y, SelectedOffset.z));
                    xOffset = SelectedOffset.x;
                }

                card.Show();
            }
            else
            {
                // Slots without data are hidden and share the tutorial ID "empty_card" with an
                // upper-center anchor.
                card.Hide();
                card.SetTutorialElement("empty_card", TPromptOrientation.PointingUp, tk2dBaseSprite.Anchor.UpperCenter);
            }
        }

        // The filter display is updated only once a popup exists; before that,
        // RefreshFilterDisplay is the path that covers it.
        if (CurrentFilter != null && _filterSettings != null) CurrentFilter.Refresh(_cardData.Count, _filterSettings.getSettings());
    }

    protected virtual string getCardTutorialID(int cardID)
    {
        return TutorialCardPrefix + cardID;
    }

    protected virtual tk2dBaseSprite.Anchor getCardTutorialAnchor()
    {
        return tk2dBaseSprite.Anchor.LowerCenter;
    }

    /// <summary>
    /// The base reports 0 for every card, so the Quantity set in RefreshCards stays 0 unless
    /// overridden.
    /// </summary>
    protected virtual int GetInventoryQuantityForCard(int cardID)
    {
        return 0;
    }
}
