/*
 * Shows one item: SetData unpacks a ServiceCardData into an item ID and quantity, and SetItemData
 * looks that ID up through Managers.Item and writes its icon, name, count and, if a description
 * label is set, its description.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Data;

public class ItemElement : MonoBehaviour
{
    public tk2dSprite itemImage;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh quantityLabel;
    public tk2dTextMesh descLabel;

    private ServiceCardData cardData;

    private Item itemData;

    public void SetData(DataObject data)
    {
        cardData = data as ServiceCardData;

        SetItemData(cardData.ItemID, cardData.Quantity);
    }

    public void SetItemData(int itemID, int quantity)
    {
        itemData = Managers.Item.GetItemByID(itemID);

        // For an unknown ID only the name and quantity labels change, so the icon and description
        // keep whatever the previous item put there.
        if(itemData == null)
        {
            nameLabel.text = "Invalid Item ID=" + itemID;
            quantityLabel.text = string.Empty;
            return;
        }

        Managers.Sprite.SwapSprite(itemImage, TSprite.Card, itemData.Icon, itemData.Bundle);
        nameLabel.text = itemData.Name;
        quantityLabel.text = quantity.ToString();

        if(descLabel != null)
        {
            descLabel.text = itemData.Desc;
        }
    }
}
