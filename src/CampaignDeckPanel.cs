using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;

/// <summary>
/// The squad taken into a campaign: its commander, its cards (one entry a copy) and the reserves
/// beside it, up to maxReserves of them.
/// </summary>
[AddComponentMenu("Tyrant/Missions/Campaign Deck Panel")]
public class CampaignDeckPanel : MonoBehaviour
{
	public UICard CommanderCard;
	public UICard[] CardSlots;
	public UICard[] ReserveSlots;
	public GameObject Sideboard;

	public int CommanderID { get; private set; }

	public List<Card> Cards { get; private set; }

	public List<Card> Reserves { get; private set; }

	/// <summary>
	/// sideboardCards is null when there are no reserves to show.
	/// </summary>
	public void SetDeck(int commanderID, int dominionID, List<ServiceCardData> mainDeckCards, int maxReserves, List<ServiceCardData> sideboardCards)
	{
		CommanderID = commanderID;
		Cards = Managers.Card.BuildFromCardData(mainDeckCards, false);
		Reserves = sideboardCards == null ? new List<Card>() : Managers.Card.BuildFromCardData(sideboardCards, false);
		if (Reserves.Count > maxReserves)
		{
			Reserves.RemoveRange(maxReserves, Reserves.Count - maxReserves);
		}

		CommanderCard.LoadCard(commanderID);
		Show(CardSlots, Cards);
		Show(ReserveSlots, Reserves);
	}

	public void ShowSideboard(bool show)
	{
		Sideboard.SetActive(show);
	}

	/// <summary>
	/// Fills the slots in order and hides those left over; cards beyond the slots are not shown.
	/// </summary>
	private static void Show(UICard[] slots, List<Card> cards)
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].gameObject.SetActive(i < cards.Count);
			if (i < cards.Count)
			{
				slots[i].LoadCard(cards[i]);
			}
		}
	}
}
