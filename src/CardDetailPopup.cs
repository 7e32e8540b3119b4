using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Full detail of one card: stats and skills in the detail panel, and its summon and fusion links
/// in the link list. It opens on its own, outside ScreenManager's popup stack, when a card is
/// picked (CARD_DETAIL_SELECTED) or a link switches to another card (SWITCH_CARD_DETAIL), and
/// closes on CLOSE_DETAIL_POPUP.
/// </summary>
[AddComponentMenu("Tyrant/UI/Card Detail Popup")]
public class CardDetailPopup : Popup
{
	public CardDetailPanel DetailPanel;
	public PagedGrid LinkList;

	public bool isOpen
	{
		get { return gameObject.activeSelf; }
	}

	protected override void Awake()
	{
		base.Awake();
		Messenger<UICard>.AddListener("CARD_DETAIL_SELECTED", OnCardDetailSelected);
		Messenger<int>.AddListener("SWITCH_CARD_DETAIL", ShowDetail);
		Messenger.AddListener("CLOSE_DETAIL_POPUP", CloseDetail);
	}

	protected override void OnDestroy()
	{
		Messenger<UICard>.RemoveListener("CARD_DETAIL_SELECTED", OnCardDetailSelected);
		Messenger<int>.RemoveListener("SWITCH_CARD_DETAIL", ShowDetail);
		Messenger.RemoveListener("CLOSE_DETAIL_POPUP", CloseDetail);
		base.OnDestroy();
	}

	private void OnCardDetailSelected(UICard card)
	{
		ShowDetail(card.CardID);
	}

	public void ShowDetail(int cardID)
	{
		gameObject.SetActive(true);
		DetailPanel.LoadCard(cardID);
		LinkList.RefreshData(DataObject.convertDataList(DetailPanel.cardLinks));
	}

	public void CloseDetail()
	{
		Hide();
	}
}
