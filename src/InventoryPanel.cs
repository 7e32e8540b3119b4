/*
 * Deck-editor inventory that lists the cards available to the current deck and lets the player tap
 * to select a card or drag one onto the DeckPanel. Refresh reloads the inventory for Deck.DeckID,
 * filters and sorts it, creates the slots once and reselects the previous index. A drag starts
 * only on a card inside this panel and follows the finger once it leaves the panel. On release the
 * card either tweens to the deck's drop target or snaps back. After the tween, AnimateCardComplete
 * asks the deck to accept the card and, on success, records it, sends tutorial events and
 * refreshes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Tyrant.Data;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Deck Editor/Inventory Panel")]
public class InventoryPanel : PagedCardPanel
{
    public DeckPanel Deck;
    public tk2dTextMesh cardCountLabel;

    protected override void Awake()
    {
        base.Awake();
        // Init runs Refresh in Awake, so the list is built before Start; LoadCards skips loading
        // if Deck is unset or has id 0 at that point.
        Init();
    }



    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected void Init()
    {
        Refresh();
    }

    public override void Refresh()
    {
        UpdateCount();
        LoadCards();
        if (!_slotsCreated)
        {
            CreateCardSlots();
        }

        RefreshCards();

        // The previous selection index, if any, is clamped to the new list length.
        if (_selectedIndex >= 0 && _filteredCardData != null && _filteredCardData.Count > 0)
        {
            // The previous selection index, if any, is clamped to the new list length. For
            // example, with index 5 and 3 filtered cards, card 2 is selected.
            SelectCard(_cardVisuals[Mathf.Min(_selectedIndex, _filteredCardData.Count - 1)]);
        }
    }

    public void UpdateCount(){
        // Shows cards owned over the player's card cap, for example "45/250".
        cardCountLabel.text = "" + Managers.Deck.GetTotalCardsOwned(false) + "/" + Managers.Player.MaxCards;
    }
    #region Data Loading & Handling

    protected override void LoadCards()
    {
        Debug.Log("inventory loading data...");
        // With no deck, or deck id 0, the previous card data stays in place.
        if (Deck == null || Deck.DeckID == 0)
        {
            return;
        }

        List<ServiceCardData> data = Managers.Deck.GetInventoryForDeck(Deck.DeckID);

        _cardData = Managers.Card.BuildFromCardData(data, true);
        // Filter first, then sort, then compute pages from the result.
        ApplyFilters();
        SortCards();

        DeterminePages();
    }

    public virtual Vector3 GetDropTarget(UICard card)
    {
        // Targets the slot after the last card, capped at the last slot: 3 cards and 10 slots give
        // slot 3, 20 cards give slot 9. The returned point keeps the card's x and takes the slot's
        // y at a fixed depth.
        int targetSlot = Mathf.Min(_cardData.Count, _cardSlots.Length - 1);

        Vector3 position = _cardSlots[targetSlot].transform.position;
        return new Vector3(card.transform.position.x, position.y, -920f);

    }
    #endregion

    protected override int GetInventoryQuantityForCard(int cardID)
    {
        return Managers.Deck.GetInventoryForCard(Deck.DeckID, cardID).Quantity;
    }

    #region Inventory and Card Selection
    protected virtual void SelectCard(int cardID)
    {

    }
    #region Messaging
    protected override void SelectCard(UICard card)
    {
        base.SelectCard(card);
        // Other screens learn of the selection through the INVENTORY_CARD_SELECTED broadcast.
        Messenger<UICard>.Broadcast("INVENTORY_CARD_SELECTED", card);
    }
    #endregion
    #endregion

    protected override tk2dBaseSprite.Anchor getCardTutorialAnchor()
    {
        return tk2dBaseSprite.Anchor.LowerCenter;
    }

    #region Card Interaction Handling

    protected virtual bool AddCard(UICard card)
    {
        return false;
    }
    protected virtual void RemoveSelected()
    {
    }

    protected void TransferSelectedToDeck()
    {
        AnimateCardToDeckSlot(Deck.GetDropTarget(SelectedCard));
    }

    protected void AnimateCardToDeckSlot(Vector3 slotPosition)
    {
        Hashtable tweenargs = new Hashtable();
        tweenargs.Add("position", slotPosition);
        // After 0.1 seconds of linear movement the tween calls AnimateCardComplete on this object.
        tweenargs.Add("time", 0.1f);
        tweenargs.Add("easetype", "linear");
        tweenargs.Add("oncompletetarget", this.gameObject);
        tweenargs.Add("oncomplete", "AnimateCardComplete");
        iTween.MoveTo(SelectedCard.gameObject, tweenargs);
    }

    protected void AnimateCardComplete()
    {
        // Only a card the deck accepts is recorded in the deck manager and triggers the tutorial
        // events and refresh; the dragging flag clears either way.
        if (Deck.AddCard(SelectedCard))
        {
            Managers.Deck.AddCardToDeck(Deck.DeckID, SelectedCard.CardID);
            Managers.Audio.PlaySound(DropAcceptedSound);
            Managers.Tutorial.SendEvent("cardInDeck", SelectedCard.CardID.ToString());
            Managers.Tutorial.SendEvent("numDeckCards", Deck.Cards.Count.ToString());
            Managers.Tutorial.SendEvent("addedCard", "1");

            Refresh();
        }
        _isDragging = false;
    }

    #region Drag & tap gesture events
    /// <summary>
    /// Callback for a finger drag begin event
    /// </summary>
    /// <param name="fingerIndex">The finger index.</param>
    /// <param name="fingerPos">The finger position.</param>
    /// <param name="startPos">The start position.</param>
    protected override void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        // Gestures are ignored while locked or while the deck panel is running its own drag.
        if (_isLocked || Deck.IsDragging)
            return;

        // If we start out dragging from inside the regular inventory panel, the cards should
        // react to the drag (they can be dragged and accepted by the deck)
        UICard card = ScreenUtil.PickCard(gameObject, startPos);
        if (card == null || !card.transform.IsChildOf(transform))
            return;
        // Selecting first points _selectedIndex at this card, so the start position read next is
        // the one RejectSelected restores.
        SelectCard(card);
        card.CloseDetail();
        _dragFingerIndex = fingerIndex;
        _startDragPos = _cardVisuals[_selectedIndex].transform.position;
        _isDragging = true;

    }

    /// <summary>
    /// Callback for a finger drag move event
    /// </summary>
    /// <param name="fingerIndex">The finger index.</param>
    /// <param name="fingerPos">The finger position.</param>
    /// <param name="delta">The drag distance vector</param>
    protected override void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        if (_isLocked || Deck.IsDragging)
            return;

        UICard card = ScreenUtil.PickCard(gameObject, fingerPos);
        // The card follows the finger only once the finger is outside this panel; inside it, the
        // card stays where it is.
        if (!ScreenUtil.IsOverContainer(this.gameObject, fingerPos) && Deck != null)
        {
            if (_selectedIndex < 0 || fingerIndex != _dragFingerIndex)
                return;
            SelectedCard.CloseDetail();
            _isDragging = true;
            Vector3 touchWorldPos = ScreenUtil.ToWorldPos(fingerPos);
            // The card is placed at the touch point at depth -850 and rounded by ToWholeVector.
            _cardVisuals[_selectedIndex].transform.position = ScreenUtil.ToWholeVector(
                new Vector3(touchWorldPos.x, touchWorldPos.y, -850f));
        }
    }

    protected override void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        if (_isLocked || !_isDragging || Deck.IsDragging)
            return;

        if (_selectedIndex < 0 || fingerIndex != _dragFingerIndex)
            return;
        // Clearing the finger index stops a repeated end event from the same finger being handled
        // again.
        _dragFingerIndex = -1;
        bool accepted = ScreenUtil.IsOverContainer(Deck.gameObject, fingerPos);
        // A drop needs both a position over the deck and the deck's approval; otherwise the card
        // is sent back.
        if (accepted && Deck.WillAcceptCard(SelectedCard))
            TransferSelectedToDeck();
        else
            RejectSelected();
    }

    protected override void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        if (_isLocked || Deck.IsDragging)
            return;

        UICard card = ScreenUtil.PickCard(gameObject, fingerPos);
        if (card != null && card.transform.IsChildOf(transform))
        {
            // A tap on the card whose UniqueID equals the selected index toggles its detail; any
            // other card is selected with a sound.
            if (card.UniqueID == _selectedIndex)
            {
                card.ToggleDetail();
            }
            else
            {
                Managers.Audio.PlaySound(CardSelectedSound);
                SelectCard(card);
            }
        }
    }
    #endregion // Drag & tap gesture events

    protected void RejectSelected()
    {
        Managers.Audio.PlaySound(DropRejectedSound);
        // The card returns to where the drag started, then RefreshCards redraws the slots.
        _cardVisuals[_selectedIndex].transform.position = _startDragPos;
        RefreshCards();
        _isDragging = false;
    }
    #endregion // Card Interaction Handling
}
