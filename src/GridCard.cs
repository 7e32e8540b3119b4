using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Fills a grid slot with a card, or with an item given as a ServiceCardData carrying its ItemID;
/// other data types leave the slot as it was.
/// </summary>
public class GridCard : GridElement
{
	[SerializeField] private InventoryCard cardSlot;
	[SerializeField] private ItemElement itemSlot;

    public override void UpdateElement(int index, DorvaDex.Data.DataObject data) 
    {
        _index = index;
        // A recipe (the fusion vault's) shows the card it makes.
        if (data is Tyrant.Data.Recipe) data = Managers.Card.GetCardByID(((Tyrant.Data.Recipe)data).ID);

        if (data is Tyrant.Data.Card)
        {
            var cardData = data as Tyrant.Data.Card;

            // Card
            cardSlot.LoadCard(cardData);
            cardSlot.gameObject.SetActive(true);
            itemSlot.gameObject.SetActive(false);
        } 
        else if (data is ServiceCardData)
        {
            itemSlot.SetData(data);
            itemSlot.gameObject.SetActive(true);
            cardSlot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The entries that show items in this slot, as ItemElement.SetData reads them.
    /// </summary>
    public static List<DataObject> ItemEntries(List<ServiceItemData> items)
    {
        return items.ConvertAll<DataObject>(item => new ServiceCardData { ItemID = item.itemID, Quantity = item.quantity });
    }

}
