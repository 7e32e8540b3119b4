using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Swipe grid of one side's members in a guild war, in the order given (most war points first).
/// </summary>
[AddComponentMenu("Tyrant/Guild/War Member List")]
public class WarMemberList : SwipeGrid
{
	/// <summary>
	/// Null, as when no war is shown, empties the list.
	/// </summary>
	public void Refresh(List<ServiceGuildWarMemberData> members)
	{
		if (members == null)
		{
			EmptyData();
			return;
		}
		RefreshData(DataObject.convertDataList(members));
	}
}
