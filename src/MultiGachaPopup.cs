using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// A box of several rows, drawn row after row: shows the copies left in the row being drawn.
/// </summary>
[AddComponentMenu("Tyrant/Store/Multi Gacha Popup")]
public class MultiGachaPopup : GachaPopup
{
	/// <summary>
	/// Each entry of a row is one copy, drawn once its NumUsed reaches its Quantity. With every row
	/// drawn nothing is left.
	/// </summary>
	public void OpenPopup(StoreController controller, int id, ServiceMultiGachaData data)
	{
		List<DataObject> row = data.activeRow < data.ExpandedCards.Count ? data.ExpandedCards[data.activeRow] : new List<DataObject>();
		List<DataObject> left = row.FindAll(entry => ((ServiceCardData)entry).NumUsed < ((ServiceCardData)entry).Quantity);
		Show(controller, id, data.Name, data.Cost, left, row.Count);
	}
}
