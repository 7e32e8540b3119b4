/*
 * Holds one promotional shop item read from a JSON object. Map copies each field with a default,
 * fills Cards only when "available_cards" is present, and builds single- or multi-gacha detail
 * objects for item types 8 and 10. The boolean properties classify the item by its ItemType code.
 * Cost picks the war bond price when one is set, otherwise the gold price.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class ServicePromoItemData : ServiceData {

	public ServicePromoItemData () {
	}

	public ServicePromoItemData (JSONObject json) {
		Map (json);
	}

	public int ItemType { get; set; }
	public int ItemID { get; set; }
	public int GoldCost { get; set; }
	public int WarBondCost { get; set; }
	public int DisplayPrice { get; set; }
	public string PricePrefix { get; set; }
	public string Name { get; set; }
	public string Desc { get; set; }
	public string Picture { get; set; }
	public string WebPicture { get; set; }
	public string AnimPicture { get; set; }
	public string Discount { get; set; }
	public string Bundle  { get; set; }
	public int CardID { get; set; }
	public long EndTime { get; set; }
	public List <int> Cards { get; set; }

	public bool UsesWarBonds
	{
		// Any positive war bond cost switches the item to war bond pricing, even if GoldCost is
		// also set.
		get { return WarBondCost > 0; }
	}

	public bool IsCardRarity
	{
		get { return ItemType == 1; }
	}

	public bool IsCardSpecific
	{
		get { return ItemType == 2; }
	}

	public bool IsCardGacha
	{
		// Both type codes that Map gives gacha detail objects count here: 8 fills gachaData, 10
		// fills multiGachaData.
		get { return ItemType == 8 || ItemType == 10; }
	}

	public bool IsMiniPack
	{
		get { return ItemType == 3; }
	}

	public bool IsUpgrade
	{
		get { return ItemType == 4; }
	}

	public bool IsGenericItem
	{
		get { return ItemType == 5; }
	}

	public ServiceGachaData gachaData { get; set; }
	public ServiceMultiGachaData multiGachaData { get; set; }
	public override void Map (JSONObject json)
	{
		base.Map (json);
		// A missing item_type falls back to 5, so such items report IsGenericItem.
		ItemType = json.ToJSONInt ("item_type", 5);
		ItemID = json.ToJSONInt ("item_id", 0);
		GoldCost = json.ToJSONInt ("gold_cost", 0);
		WarBondCost = json.ToJSONInt ("wb_cost", 0);
		CardID = json.ToJSONInt ("card", 0);
		DisplayPrice = json.ToJSONInt ("display_price", 0);
		PricePrefix = json.ToJSONString ("price_prefix", string.Empty);
		// Without this field Cards is left as it was, which is null on a new instance.
		if (json.HasField("available_cards")) {
			Cards = new List<int> ();
			var cardsArrayList = json.GetField ("available_cards").list;
			foreach (JSONObject card in cardsArrayList) {
				// Each entry's string value goes through Convert.ToInt32, so non-numeric text
				// throws a FormatException.
				Cards.Add (Convert.ToInt32 (card.str));
			}
		}
		Name = json.ToJSONString ("name", string.Empty);
		Desc = json.ToJSONString ("desc", string.Empty);
		Picture = json.ToJSONString ("picture", string.Empty);
		WebPicture = json.ToJSONString ("web_picture", string.Empty);
		AnimPicture = json.ToJSONString ("anim_picture", string.Empty);
		Discount = json.ToJSONString ("discount", string.Empty);
		EndTime = json.ToJSONLong("end_time", 0L);

		if ( ItemType == 8 )
		{
			gachaData = new ServiceGachaData(json);
		}
		if ( ItemType == 10 )
		{
			multiGachaData = new ServiceMultiGachaData(json);
		}

		Bundle = json.ToJSONString ("google_bundle", string.Empty);
    }

    /// <summary>
    /// With WarBondCost 0 and GoldCost 50 this gives 50; with WarBondCost 3 it gives 3.
    /// </summary>
    public int Cost { get { return UsesWarBonds ? WarBondCost : GoldCost; } }
	public override string ToString ()
	{
		// Lists type, ids, costs and the type flags, but not names, pictures or IsCardGacha.
		return string.Format ("[ServicePromoItemData: ItemType={0}, ItemID={1}, GoldCost={2}, WarBondCost={3}, UsesWarBonds={4}, IsCardRarity={5}, IsCardSpecific={6}, IsMiniPack={7}, IsUpgrade={8}, IsGenericItem={9}]", ItemType, ItemID, GoldCost, WarBondCost, UsesWarBonds, IsCardRarity, IsCardSpecific, IsMiniPack, IsUpgrade, IsGenericItem);
	}
}
