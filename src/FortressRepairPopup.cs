/*
 * Repairs a damaged fortress slot by spending owned repair items or, when none are owned, by
 * paying war bonds. OpenRepair works out three repair sizes, writes their costs and amounts into
 * the labels, and opens the popup. The three button handlers pass a size to OnRepairTapped, which
 * reads those labels and the fields set by OpenRepair, so OpenRepair must run first. The repair
 * item and its health per item are static, so every instance shares them. Awake loads them from
 * the guild war event data when that data exists.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Utils;

public class FortressRepairPopup : Popup {
	private const int	_costHPmultiplier = 10;
	private const int	REPAIR_SLIVER = -1;
	private const int	REPAIR_HALF = 0;
	private const int	REPAIR_FULL = 1;
	private static int _repairItem;
	private static int _repairItemHP = 50;

	public WebLoadingSprite	itemIcon;
	public tk2dTextMesh		itemCount;
	public tk2dButton		buyButton1;
	public tk2dButton		buyButton2;
	public tk2dButton		buyButton3;
	public tk2dTextMesh		wbCost1;
	public tk2dTextMesh		wbCost2;
	public tk2dTextMesh		wbCost3;
	public tk2dTextMesh		itemLabel1;
	public tk2dTextMesh		itemLabel2;
	public tk2dTextMesh		itemLabel3;

	private int			_slotID;					/// Fortress slot ID [INPUT]
	private int			_health;					/// Fortress health [INPUT]
	private int			_maxHealth;					/// Fortress max health [INPUT]
	private int			_numItems;					/// Player's current supply of fortress pieces
	private int			_fullPercent;				/// The percent difference between _health and _maxHealth
	private int			_fullItems;					/// The number of fortress pieces used for a full repair

	private void Awake() {
		if (Managers.Guild.warsEventData != null) {
			_repairItem = Managers.Guild.warsEventData.repairItem;
			_repairItemHP = Managers.Guild.warsEventData.repairItemHP;
		}
	}

	public void OpenRepair(int slotID, int health, int maxHealth) {
		_slotID   = slotID;
		_health   = health;
		_maxHealth = maxHealth;

		string repairText = "Slot Health: " + _health + " / " + _maxHealth;
		float pointsMissing = (float)(_maxHealth - _health);
		int fullPoints;

		_numItems = Managers.Item.GetNumOwned(_repairItem);
		Tyrant.Data.Item item = Managers.Item.GetItemByID(_repairItem);
		// The icon and count are hidden when the item is unknown or when the guild rank is 1. The
		// repair options below are still computed in both cases.
		if (item == null || Managers.Guild.getMyRank() == 1) {
			itemIcon.gameObject.SetActive(false);
			itemCount.gameObject.SetActive(false);
		} else {
			itemIcon.gameObject.SetActive(true);
			itemCount.gameObject.SetActive(true);
			itemIcon.SetSprite(TSprite.UI, item.picture, item.webPicture, true);
			itemCount.text = _numItems.ToString();
		}

		float fullWBCost, halfWBCost;
		int fullItemCost, halfItemCost;
		if (_numItems > 0) {
			repairText += "\n\n\nRepair " + _repairItemHP + " Health per item";
			// _fullItems is the items needed to cover the missing health, capped by the items
			// owned. For example, max 200, health 130 and 50 health per item give ceil(70/50) = 2
			// items, and owning 5 leaves _fullItems at 2.
			fullPoints = Mathf.CeilToInt((float)pointsMissing/_repairItemHP);
			_fullItems  = fullPoints <= _numItems ? fullPoints : _numItems;
			halfItemCost = 1;
			fullItemCost = 5;

			wbCost1.gameObject.SetActive(false);
			wbCost2.gameObject.SetActive(false);
			wbCost3.gameObject.SetActive(false);

			itemLabel1.text = "\nuse " + halfItemCost;
			itemLabel2.text = "\nuse " + fullItemCost;
			itemLabel3.text = "\nuse " + _fullItems;

			// A fixed option shows only when it uses fewer items than the capped full repair. With
			// _fullItems 2, the one-item button shows and the five-item button does not.
			if (_fullItems > halfItemCost) {
				itemLabel1.gameObject.SetActive(true);
				buyButton1.gameObject.SetActive(true);
			} else {
				itemLabel1.gameObject.SetActive(false);
				buyButton1.gameObject.SetActive(false);
			}
			
			if (_fullItems > fullItemCost) {
				itemLabel2.gameObject.SetActive(true);
				buyButton2.gameObject.SetActive(true);
			} else {
				itemLabel2.gameObject.SetActive(false);
				buyButton2.gameObject.SetActive(false);
			}

		} else {
			repairText += "\n\n\nPurchase repairs!";
		
			_fullPercent = Mathf.CeilToInt(((float)pointsMissing/_maxHealth)*100);

			// Option 1 adds 10% and option 2 adds 50% of max health, both rounded up. Each costs
			// one repair cost unit per 10 health, rounded up. For example, max 200 and health 130
			// give +20 for 2 units, +100 for 10 units, and the full +70 for 7 units.
			fullWBCost = Mathf.Ceil(_maxHealth * 0.1f);
			halfWBCost = Mathf.Ceil(_maxHealth * 0.5f);

			wbCost1.gameObject.SetActive(true);
			wbCost2.gameObject.SetActive(true);
			wbCost3.gameObject.SetActive(true);

			wbCost1.text = (Mathf.CeilToInt(fullWBCost / _costHPmultiplier) * Managers.Store.WarBondFortressRepairCost).ToString();
			wbCost2.text = (Mathf.CeilToInt(halfWBCost / _costHPmultiplier) * Managers.Store.WarBondFortressRepairCost).ToString();
			wbCost3.text = (Mathf.CeilToInt(pointsMissing / _costHPmultiplier) * Managers.Store.WarBondFortressRepairCost).ToString();
			
			itemLabel1.text = "+" + fullWBCost + " Health";
			itemLabel2.text = "+" + halfWBCost + " Health";
			itemLabel3.text = "+" + pointsMissing + " Health";

			// An option shows only when it restores less than the missing health. With 70 missing,
			// option 1 (+20) shows and option 2 (+100) does not. buyButton3 is not toggled here.
			if (pointsMissing > fullWBCost) {
				wbCost1.gameObject.SetActive(true);
				itemLabel1.gameObject.SetActive(true);
				buyButton1.gameObject.SetActive(true);
			} else {
				wbCost1.gameObject.SetActive(false);
				itemLabel1.gameObject.SetActive(false);
				buyButton1.gameObject.SetActive(false);
			}
			
			if (pointsMissing > halfWBCost) {
				wbCost2.gameObject.SetActive(true);
				itemLabel2.gameObject.SetActive(true);
				buyButton2.gameObject.SetActive(true);
			} else {
				wbCost2.gameObject.SetActive(false);
				itemLabel2.gameObject.SetActive(false);
				buyButton2.gameObject.SetActive(false);
			}
		}
		
		DetailText = repairText;
		OpenPopup();
	}
	
	public void OnRepairSliver() {
		OnRepairTapped(REPAIR_SLIVER);
	}
	
	public void OnRepairHalf() {
		OnRepairTapped(REPAIR_HALF);
	}
	
	public void OnRepairFull() {
		OnRepairTapped(REPAIR_FULL);
	}
	
	public void OnRepairTapped(int amount) {
		Managers.Audio.PlaySound(ButtonTappedSound);

		// The popup closes before the costs are read, but the labels still hold the values written
		// by OpenRepair.
		ClosePopup();

		int repairHealth = 0;
		int repairItems = 0;
		int repairCost = 0;

		switch (amount) {
			case REPAIR_SLIVER :
				repairHealth = FortressRepairPopup._costHPmultiplier;
				repairItems = 1; 
				repairCost = DataExtensions.ToInt(wbCost1.text); 
				break;
			case REPAIR_HALF :
				repairHealth = 50;			
				repairItems = 5;
				repairCost = DataExtensions.ToInt(wbCost2.text); 
				break;
			case REPAIR_FULL :
				repairHealth = _fullPercent; 
				repairItems = _fullItems; 	
				repairCost = DataExtensions.ToInt(wbCost3.text); 
				break;
		}

		// The item path sends no war bonds and lowers the local count by the items used. The war
		// bond path first checks the player's balance against the parsed cost.
		if (_numItems > 0) {
			Managers.Guild.BuyFortressRepair(_slotID, 0, repairItems, 0);
			_numItems -= repairItems;
		} else {
			if (Managers.Player.WarBonds >= repairCost) {
				Managers.Guild.BuyFortressRepair(_slotID, repairHealth, 0, repairCost);
			} else {
				Managers.ScreenMgr.Say("Buy Repair", "You do not have enough war bonds to buy this repair.  Purchase more war bonds and try again.");
			}
		}
	}
}
