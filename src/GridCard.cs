using UnityEngine;

/// <summary>
/// Fills a grid slot with a card; only card data is shown, other data types leave the slot as it
/// was.
/// </summary>
public class GridCard : GridElement
{
	[SerializeField] private InventoryCard cardSlot;
	[SerializeField] private ItemElement itemSlot;

    public override void UpdateElement(int index, DorvaDex.Data.DataObject data) 
    {
        _index = index;

        if (data is Tyrant.Data.Card)
        {
            var cardData = data as Tyrant.Data.Card;

            // Card
            cardSlot.LoadCard(cardData);
            cardSlot.gameObject.SetActive(true);
        } 
        else if (data is ServiceCardData)
        {
        }
    }

}
