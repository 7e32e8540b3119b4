using UnityEngine;

/// <summary>
/// The player's items that show in the inventory, with their counts, in a grid of GridCard
/// entries. Opening it also asks the server for the items, and it redraws when they change. An
/// item's button uses (opens) the item; what it gave comes as ON_ITEM_OPENED.
/// </summary>
[AddComponentMenu("Tyrant/UI/Inventory Popup")]
public class InventoryPopup : Popup
{
	public PagedGrid ItemGrid;

	protected override void Awake()
	{
		base.Awake();
		Messenger.AddListener("ITEM_INVENTORY_UPDATED", OnItemsUpdated);
	}

	protected override void OnDestroy()
	{
		Messenger.RemoveListener("ITEM_INVENTORY_UPDATED", OnItemsUpdated);
		base.OnDestroy();
	}

	public void ShowInventory()
	{
		OnItemsUpdated();
		OpenPopup();
		Managers.Item.getItems();
	}

	public void UseItem(int itemID)
	{
		ClosePopup();
		Managers.Item.UseItem(itemID);
	}

	private void OnItemsUpdated()
	{
		ItemGrid.EmptyData();
		ItemGrid.RefreshData(GridCard.ItemEntries(Managers.Item.GetVisibleInventory()));
	}
}
