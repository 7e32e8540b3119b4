/*
 * Plain container for market state with no Map override, so callers set the elite offer strings,
 * sale and promo card lists and upgrades directly.
 */
using UnityEngine;
using DorvaDex.Data;

public class ServiceMarketData : ServiceData
{
	public string EliteCost
	{
		get; set;
	}
	public string EliteCard
	{
		get; set;
	}
	public string EliteBonus
	{
		get; set;
	}
	public System.Collections.Generic.List<ServiceCardForSaleData> CardsForSale
	{
		get; set;
	}
	public string CardsForSaleStartTime
	{
		get; set;
	}
	public System.Collections.Generic.List<ServiceCardForSaleData> PromoCards
	{
		get; set;
	}
	public string UserUpgrades
	{
		get; set;
	}
}
