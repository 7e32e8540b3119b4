using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Swipe grid of the war event's reward tiers, best rank first.
/// </summary>
[AddComponentMenu("Tyrant/Guild/War Rewards Grid")]
public class WarRewardsGrid : SwipeGrid
{
	/// <summary>
	/// Whether the tiers take taps; off while the war popup is open.
	/// </summary>
	public bool buttonEnabled
	{
		set
		{
			if (_elements == null)
			{
				CreateGridSlots();
			}
			foreach (GridElement element in _elements)
			{
				((SwipeElement)element).buttonEnabled = value;
			}
		}
	}

	/// <summary>
	/// Null, before the event's data is in, empties the grid.
	/// </summary>
	public void Refresh(List<ServiceWarRewardData> rewards)
	{
		if (rewards == null)
		{
			EmptyData();
			return;
		}
		RefreshData(DataObject.convertDataList(rewards));
	}
}
