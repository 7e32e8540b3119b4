using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cards the player has for a campaign's reserves: those owned and, faded behind them, those
/// lost in its battles.
/// </summary>
[AddComponentMenu("Tyrant/Missions/Campaign Inventory Panel")]
public class CampaignInventoryPanel : MonoBehaviour
{
	public UICard[] Slots;
	public GameObject Filters;

	/// <summary>
	/// Each card shows once with its number of copies; killed is null when no card was lost.
	/// </summary>
	public void SetInventory(int maxReserves, List<ServiceCardData> inventory, List<ServiceCardData> killed)
	{
		List<ServiceCardData> shown = new List<ServiceCardData>(inventory.FindAll(c => c.Quantity > 0));
		int owned = shown.Count;
		if (killed != null)
		{
			shown.AddRange(killed);
		}

		for (int i = 0; i < Slots.Length; i++)
		{
			Slots[i].gameObject.SetActive(i < shown.Count);
			if (i < shown.Count)
			{
				Slots[i].Quantity = shown[i].Quantity;
				Slots[i].LoadCard(shown[i].CardID);
				Slots[i].SetFade(i < owned ? 1f : 0.5f);
			}
		}
	}

	public void ShowFilters(bool show)
	{
		Filters.SetActive(show);
	}
}
