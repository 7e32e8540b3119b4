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
		UICard.LoadSlots(CardSlots, Cards);
		UICard.LoadSlots(ReserveSlots, Reserves);
	}

	public void ShowSideboard(bool show)
	{
		Sideboard.SetActive(show);
	}
}
