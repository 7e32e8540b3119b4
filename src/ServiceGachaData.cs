/*
 * Builds a gacha box from JSON: its id, name, banner, time window and cost, an optional box
 * discount, and a card list. A second pass over cards_received then fills in each card's used
 * count. Cards is rebuilt on every Map, so that second pass only sees cards from the same JSON.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class ServiceGachaData : ServiceData {
	public List<DataObject> Cards;
	
	public ServiceGachaData():base(){
	}
	
	public ServiceGachaData(JSONObject json):base(){
		Map(json);
	}
	
	public int ID{get;set;}
	
	public string Name{get;set;}
	
	public string WebBanner{get;set;}
		
	public long StartTime{get;set;}
	
	public long EndTime{get;set;}
	
	public int Cost{get;set;}
	
	public bool HasBoxDiscount{
		get{
			return boxDiscountID > 0;
		}
	}
	
	public int boxDiscountID{get;private set;}
	public string discountName{get;private set;}
	public string discountDesc{get;private set;}
	public int discountCost{get;private set;}
	
	public override void Map(JSONObject json){
		base.Map(json);
		ID = JSONUtils.ToJSONInt(json,"id",0);
		Name =  JSONUtils.ToJSONString(json,"name",string.Empty);
		WebBanner = JSONUtils.ToJSONString(json,"web_banner",string.Empty);
		EndTime = JSONUtils.ToJSONLong(json,"end_time",0);
		StartTime = JSONUtils.ToJSONLong(json,"start_time",0);
		Cost = JSONUtils.ToJSONInt(json,"wb_cost",0);
		
		if(json.HasField("box_discount")){
			var discount = json.GetField("box_discount");
			boxDiscountID = JSONUtils.ToJSONInt(discount, "box_discount_id",0);
			discountName = JSONUtils.ToJSONString(discount,"name",string.Empty);
			discountDesc = JSONUtils.ToJSONString(discount,"desc",string.Empty);
			discountCost = JSONUtils.ToJSONInt(discount, "wb_cost",0);
		}else{
			// Resetting the id clears HasBoxDiscount when a later Map has no discount, though the
			// name, description and cost from an earlier discount stay.
			boxDiscountID = 0;
		}
		
		Cards = new List<DataObject>();
		var cards = json.GetField("card");
		if(cards && cards.list.Count > 0){
			foreach(JSONObject card in cards.list){
				ServiceCardData newCard = new ServiceCardData();
				newCard.CardID = JSONUtils.ToJSONInt(card,"id",0);
				newCard.Quantity = JSONUtils.ToJSONInt(card,"count",0);
				newCard.NumUsed = 0;
				Cards.Add(newCard);
			}
		}
		
		
		var received = json.GetField("cards_received");
		var i = 0;
		if(received && received.keys.Count > 0){
			// keys and list are walked in step through i, so received.keys[i] is the card id for
			// the current value. For example, cards 5 and 9 with received {"9":"2"} set card 9's
			// NumUsed to 2, and a key with no matching card is ignored.
			foreach(JSONObject card in received.list){
				int index = Cards.FindIndex(c=>(c as ServiceCardData).CardID.ToString() == received.keys[i].ToString());
				if(index != -1){
					(Cards[index] as ServiceCardData).NumUsed = Convert.ToInt32(card.str);
				}
				i++;
			}
		}
	}
}
