/*
 * Shows one icon for each active deck-editor filter. For rarity, faction and unit type, Refresh
 * hides that category's sprite when the value is All. Otherwise it shows the sprite and swaps in a
 * UI sprite named from a fixed prefix plus the enum member's name. Each category is handled
 * separately, so any mix of icons can be visible.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Deck Editor/Filter Display")]
public class FilterDisplay : MonoBehaviour
{
    public tk2dSprite FilterRarityIcon;
    public tk2dSprite FilterFactionIcon;
    public tk2dSprite FilterUnitTypeIcon;

    void Start()
    {
    }

    public void Refresh(TFilterRarity rarity, TFilterFaction faction, TFilterUnitType type)
    {
        if (rarity == TFilterRarity.All)
        {
            FilterRarityIcon.gameObject.SetActive(false);
        }
        else
        {
            FilterRarityIcon.gameObject.SetActive(true);
            // The sprite name comes from ToString, so Rare gives filter_rarity_Rare, and renaming
            // an enum member changes the sprite it looks up.
            Managers.Sprite.SwapSprite(FilterRarityIcon, TSprite.UI, "filter_rarity_" + rarity.ToString(), 0);
        }

        if (faction == TFilterFaction.All)
        {
            FilterFactionIcon.gameObject.SetActive(false);
        }
        else
        {
            FilterFactionIcon.gameObject.SetActive(true);
            Managers.Sprite.SwapSprite(FilterFactionIcon, TSprite.UI, "filter_align_" + faction.ToString(), 0);
        }

        if (type == TFilterUnitType.All)
        {
            FilterUnitTypeIcon.gameObject.SetActive(false);
        }
        else
        {
            FilterUnitTypeIcon.gameObject.SetActive(true);
            Managers.Sprite.SwapSprite(FilterUnitTypeIcon, TSprite.UI, "filter_type_" + type.ToString(), 0);
        }
    }
}
