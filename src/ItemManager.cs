/*
 * Loads static item, blueprint and reinforce-group definitions from the "itemsdata" XML and tracks
 * which items the player owns. Startup parses the data in a coroutine spread over several frames
 * and marks the manager started only when parsing finishes. The inventory comes from the
 * initialization manager's last response and is replaced on each INITIAL_DATA_UPDATED broadcast
 * and after a successful use or fetch request. Each inventory change broadcasts
 * ITEM_INVENTORY_UPDATED, and lookups by ID go through the data providers.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System;
using System.Xml;
using DorvaDex.Data;
using System.Collections.Generic;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Managers/Item Manager")]
public class ItemManager : GameManager
{
	private List<Tyrant.Data.Item> _items;
	private List<Tyrant.Data.Blueprint> _blueprints;
	private List<Tyrant.Data.ReinforceGroup> _groups;
		
	private StaticDataProvider<Tyrant.Data.Item, ItemMapper> _itemDS;
	private StaticDataProvider<Tyrant.Data.Blueprint, BlueprintMapper> _blueprintDS;
	private StaticDataProvider<Tyrant.Data.ReinforceGroup, ReinforceMapper> _reinforceDS;
	
	//inventory related
	protected List<ServiceItemData> _inventory;
	/// <summary>
	/// Returns a fresh empty list while no inventory is set, so adding to that list does not change
	/// stored state.
	/// </summary>
	public List<ServiceItemData> Inventory
	{
		get{ return _inventory ?? new List<ServiceItemData>();}
	}
		
	public override void Startup() // Puts manager into starting State
	{
		_status = TManagerStatus.Initializing;
		
		StartCoroutine(LoadData(DorvaDex.AbstractManagers.Data.GetData("itemsdata"), new Callback(OnDataLoaded)));

		// Reads the already loaded init response at once, then listens for later refreshes;
		// Shutdown removes the same listener.
		OnInitialDataUpdated();
		Messenger.AddListener("INITIAL_DATA_UPDATED",OnInitialDataUpdated);
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED",OnInitialDataUpdated);
		_status = TManagerStatus.Shutdown;
	}

	//when we get new data from the server
	private void OnInitialDataUpdated()
	{
		InitResponse response = Managers.Initialization.LastResponse;

		UpdateInventory(response.Items);
	}
	
	//keep list of items owned by the user
	public void UpdateInventory(List<ServiceItemData> items)
	{
		// Replaces the list reference instead of merging, so the list passed in becomes the
		// inventory itself.
		_inventory = items;

		Messenger.Broadcast("ITEM_INVENTORY_UPDATED");	
	}
	

	//user is opening up an item
	public void UseItem(int itemID)
	{
		StartCoroutine(_service.UseItem(itemID,new CallbackBuyStorePromoItem(OnUseItem)));		
	}

	private void OnUseItem(BuyStorePromoItemResponse response)
	{
		// A failed response leaves the inventory unchanged and broadcasts nothing.
		if(response.Response.Result)
		{
			UpdateInventory(response.Items);

			Messenger<BuyStorePromoItemResponse>.Broadcast("ON_ITEM_OPENED",response);
		}
	}

	//HUD Related
	public List<ServiceItemData> GetVisibleInventory()
	{
		List<ServiceItemData> visItems = new List<ServiceItemData>();
		foreach(ServiceItemData item in _inventory)
		{
			Tyrant.Data.Item metaItem = GetItemByID(item.itemID);
			// Items whose definition is missing or marked hidden are left out.
			if(metaItem != null && metaItem.ShowInInventory)
			{
				visItems.Add(item);
			}
		}
		
		return visItems;
	}
		
	public void getItems()
	{
		StartCoroutine(_service.GetItems (new CallbackCraftItem(OnGetItems)));
	}

	private void OnGetItems(CraftItemResponse response)
	{
		if(response.Response.Result)
		{
			UpdateInventory(response.Items);
		}
	}
	
	/// <summary>
	/// Returns the quantity of the first entry with this ID, or 0 when there is no such entry or no
	/// inventory.
	/// </summary>
	public int GetNumOwned(int item_id)
	{
		if(_inventory == null)
			return 0;
		
		foreach(ServiceItemData data in _inventory)
		{
			if(data.itemID == item_id)
				return data.quantity;
		}
		
		return 0;
	}
		



	private IEnumerator LoadData(string itemData, Callback callback)
	{
		Debug.Log("item data starting to load...");
				
		XmlDocument doc = XMLParser.ToXmlDoc(itemData);
		
		// Each yield hands a frame back between parsing steps, so the load spans several frames.
		yield return null;
		
		_itemDS = new StaticDataProvider<Tyrant.Data.Item, ItemMapper>(doc);
		_items = _itemDS.SelectAll() ?? new List<Tyrant.Data.Item>();
		
		yield return null;
		
		_blueprintDS = new StaticDataProvider<Tyrant.Data.Blueprint, BlueprintMapper>(doc);
		_blueprints = _blueprintDS.SelectAll() ?? new List<Tyrant.Data.Blueprint>();
		// Sorted once here, so GetAllBlueprints returns the list in ID order.
		_blueprints.Sort(CompareID);
		
		yield return null;
		
		_reinforceDS = new StaticDataProvider<Tyrant.Data.ReinforceGroup, ReinforceMapper>(doc);
		_groups = _reinforceDS.SelectAll() ?? new List<Tyrant.Data.ReinforceGroup>();
		
		yield return null;
		
		// Runs only after all three lists are built.
		callback();
	}
	
	private static int CompareID(Tyrant.Data.Blueprint a, Tyrant.Data.Blueprint b)
	{
		// Sorts blueprints in ascending ID order; equal IDs compare as equal.
		return a.ID.CompareTo(b.ID);
	}
	
	private void OnDataLoaded()
	{
		Debug.Log("items loaded");
		_status = TManagerStatus.Started;
	}
	
	public List<Tyrant.Data.Item> GetAllItems()
	{
		return _items ?? new List<Tyrant.Data.Item>();
	}

	public Tyrant.Data.Item GetItemByID(int itemID)
	{
		// The provider stays null until LoadData has created it.
		if(_itemDS == null)
			return null;

		return _itemDS.FindByID(itemID);
	}
	
	public List<Tyrant.Data.Blueprint> GetAllBlueprints()
	{
		return _blueprints ?? new List<Tyrant.Data.Blueprint>();
	}

	public Tyrant.Data.Blueprint GetBlueprintByID(int itemID)
	{
		return _blueprintDS.FindByID(itemID);
	}
	
	/// <summary>
	/// Scans every blueprint for one matching the card and falls back to the blueprint with ID 1
	/// when none matches.
	/// </summary>
	public Tyrant.Data.Blueprint GetBlueprintByCard(int cardID)
	{
		foreach(Tyrant.Data.Blueprint bp in _blueprintDS.SelectAll())
		{
			if(bp.card == cardID)
				return bp;
		}
		
		return _blueprintDS.FindByID(1);
	}
	
	public List<Tyrant.Data.ReinforceGroup> GetAllReinforceGroups()
	{
		return _groups ?? new List<Tyrant.Data.ReinforceGroup>();
	}
	
	public Tyrant.Data.ReinforceGroup GetReinforceGroupByID(int id)
	{
		return _reinforceDS.FindByID(id);
	}
}
