using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// A paged grid of swipe elements (store tiles, guild members, fusion recipes, battleground
/// effects): its slots are laid out as it starts, and entries may also be added one at a time.
/// </summary>
[AddComponentMenu("Tyrant/UI/Swipe Grid")]
public class SwipeGrid : PagedGrid
{
	/// <summary>
	/// Lays out the slots, unless data shown before the first frame already did.
	/// </summary>
	protected virtual void Start()
	{
		if (_elements == null)
		{
			CreateGridSlots();
		}
	}

	/// <summary>
	/// The entry goes after the others and shows on the next frame.
	/// </summary>
	public void AddData(DataObject data)
	{
		_dataSource.Add(data);
		_dirty = true;
	}
}
