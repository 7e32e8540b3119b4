/*
 * Holds a dominion level's card cost and card refund lists, each read by Map from JSON as a list
 * of ServiceCardData entries.
 */
using DorvaDex.Data;
using System.Collections.Generic;

public class ServiceDominionLevelData : ServiceData
{
    public List<ServiceCardData> cardCost;
    public List<ServiceCardData> cardRefund;

    public ServiceDominionLevelData()
    {
    }

    public ServiceDominionLevelData(JSONObject json)
    {
        Map(json);
    }

    public override void Map(JSONObject json)
    {
        cardCost = json.ToJSONList<ServiceCardData>("card_cost");
        cardRefund = json.ToJSONList<ServiceCardData>("card_refund");
    }
}
