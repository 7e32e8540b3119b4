using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;

/// <summary>
/// A box of cards sold one draw at a time: shows the copies still in it and the price of a draw,
/// and buys one.
/// </summary>
[AddComponentMenu("Tyrant/Store/Gacha Popup")]
public class GachaPopup : Popup
{
	public tk2dTextMesh CostLabel;
	public tk2dTextMesh LeftLabel;
	public PagedGrid CardGrid;

	private StoreController _controller;
	private int _id;

	/// <summary>
	/// Each card of the box has Quantity copies, of which NumUsed are drawn.
	/// </summary>
	public void OpenPopup(StoreController controller, int id, ServiceGachaData data)
	{
		List<DataObject> left = new List<DataObject>();
		int total = 0;
		foreach (ServiceCardData entry in data.Cards)
		{
			total += entry.Quantity;
			for (int i = entry.NumUsed; i < entry.Quantity; i++)
			{
				left.Add(entry);
			}
		}
		Show(controller, id, data.Name, data.Cost, left, total);
	}

	/// <summary>
	/// left holds one entry a copy not yet drawn; cards unknown here are left out of the grid.
	/// </summary>
	protected void Show(StoreController controller, int id, string name, int cost, List<DataObject> left, int total)
	{
		_controller = controller;
		_id = id;
		TitleText = name;
		CostLabel.text = cost.ToString();
		LeftLabel.text = string.Format("{0}/{1} left", left.Count, total);
		List<DataObject> cards = new List<DataObject>();
		foreach (ServiceCardData entry in left)
		{
			Card card = Managers.Card.GetCardByID(entry.CardID);
			if (card != null)
			{
				cards.Add(card);
			}
		}
		CardGrid.EmptyData();
		CardGrid.RefreshData(cards);
		OpenPopup();
	}

	public void BuyTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		_controller.BuyPromoItem(Managers.Store.GetPromoItem(_id), false);
	}
}
