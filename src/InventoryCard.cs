using UnityEngine;

/// <summary>
/// Card widget of the inventory views (decks, store, fortress, rewards); ScreenUtil.PickCard tells
/// it apart from a CombatCard.
/// </summary>
[AddComponentMenu("Tyrant/UI/Inventory Card")]
public class InventoryCard : UICard
{
}
