/*
 * Holds a card ID and a premium cost, both as strings, for a card offered for sale.
 */
using Tyrant.Data;
using DorvaDex.Data;

public class ServiceCardForSaleData : ServiceData {

	public ServiceCardForSaleData() {}

	public string CardID { get; set;}
	public string PremiumCost {get; set;}

	
}
