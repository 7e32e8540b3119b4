using UnityEngine;
using Tyrant.Data;
using Tyrant.Utils;

/// <summary>
/// The fortress popup's grid of the cards a slot can take: every fortress card of the slot's type
/// but the one in the slot. A tapped card becomes the popup's candidate.
/// </summary>
[AddComponentMenu("Tyrant/Guild/Fortress Cards Grid")]
public class FortressCardsGrid : SwipeGrid
{
	[SerializeField] private FortressPopup popup;

	public void Refresh(int slotType, int curCardID)
	{
		EmptyData();
		foreach (Card card in Managers.Card.GetAllCards())
		{
			if (card.FortressType == slotType && card.ID != curCardID)
			{
				AddData(card);
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
	}

	/// <summary>
	/// Only taps on a card of this grid count.
	/// </summary>
	private void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
	{
		UICard card = ScreenUtil.PickCard(null, fingerPos, false, true);
		if (card != null && card.transform.IsChildOf(transform))
		{
			popup.SelectCard(card.CardID);
		}
	}
}
