/*
 * Popup hosting the general card filter. On Start it builds a FilterSettingList, unless one was
 * assigned, holding rarity, type, faction, skill, cost and fusion categories plus a name search.
 * It then binds each setting panel by its setting_id and binds the search panel. Closing finishes
 * the keyboard, closes the popup and then invokes callback, which must be set.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

public class GeneralFilterPopup : Popup
{
    /// <summary>
    /// Public so a caller can supply an earlier list; loadFilters keeps an existing one, so
    /// selections carry over.
    /// </summary>
    public FilterSettingList filters;
    [SerializeField]
    private FilterSettingPanel[] settingPanels;
    [SerializeField]
    private FilterSearchPanel searchPanel;

    public delegate void FilterCallback();

    public FilterCallback callback;

    // Use this for initialization
    void Start()
    {
        loadFilters();

        foreach (FilterSettingPanel panel in settingPanels)
        {
            // Each panel's setting_id must name a category added in loadFilters, or the panel
            // receives null.
            panel.loadSetting(getSetting(panel.setting_id));
        }
        searchPanel.loadSetting(filters.getSearch(searchPanel.setting_id));
    }

    public FilterSetting getSetting(string id)
    {
        return filters.getSetting(id);
    }

    public FilterSettingList getSettings()
    {
        return filters;
    }

    public bool IsSearchSet(){
        return filters.getSearch("search").IsSearchSet();
    }
    public override void ClosePopup()
    {
        if(searchPanel != null){
            // Runs before base.ClosePopup and callback, so the keyboard is finished before
            // listeners react.
            searchPanel.onSearchForceComplete();
        }
        base.ClosePopup();
        callback();
    }
    void loadFilters()
    {
        if(filters != null){
            return;
        }
        filters = new FilterSettingList();

        filters.Add(createRarityFilter());
        filters.Add(createTypeFilter());
        filters.Add(createFactionFilter());
        filters.Add(createSkillFilter());
        filters.Add(createCostFilter());
        filters.Add(createFusionFilter());
        // The search goes into the list's separate search slot, not the keyed table.
        filters.Add(new FilterSearch("Search", "search"));
    }

    FilterSetting createCostFilter()
    {
        // Shown as Delay but keyed "cost", so its option ids are compared with card.Cost.
        FilterSetting f = new FilterSetting("Delay", "cost");

        f.addOption("0", "filter_cost_0", "0");
        f.addOption("1", "filter_cost_1", "1");
        f.addOption("2", "filter_cost_2", "2");
        f.addOption("3", "filter_cost_3", "3");
        f.addOption("4", "filter_cost_4", "4");

        return f;
    }

    FilterSetting createRarityFilter()
    {
        FilterSetting f = new FilterSetting("Rarity", "rarity");

        f.addOption("1", "filter_rarity_common", "Common");
        f.addOption("2", "filter_rarity_rare", "Rare");
        f.addOption("3", "filter_rarity_epic", "Epic");
        f.addOption("4", "filter_rarity_legendary", "Legendary");
        f.addOption("5", "filter_rarity_vindicator", "Vindicator");
        f.addOption("6", "filter_rarity_mythic", "Mythic");

        return f;
    }

    FilterSetting createTypeFilter()
    {
        FilterSetting f = new FilterSetting("Type", "type");

        f.addOption("1", "filter_type_assault", "Assault");
        f.addOption("2", "filter_type_structure", "Structure");
        f.addOption("3", "filter_type_commander", "Commander");

        return f;
    }

    FilterSetting createFusionFilter()
    {
        FilterSetting f = new FilterSetting("Fusion", "fusion");

        f.addOption("0", "filter_fusions_0", "Unfused");
        f.addOption("1", "filter_fusions_1", "Fused");
        f.addOption("2", "filter_fusions_2", "Dual-fused");

        return f;
    }


    FilterSetting createFactionFilter()
    {
        FilterSetting f = new FilterSetting("Faction", "faction");

        // Option ids are the codes compared with card.Type, not the display order.
        f.addOption("1", "filter_align_imperial", "Imperial");
        f.addOption("2", "filter_align_raider", "Raider");
        f.addOption("3", "filter_align_bloodthirsty", "Bloodthirsty");
        f.addOption("4", "filter_align_xeno", "Xeno");
        f.addOption("5", "filter_align_righteous", "Righteous");
        f.addOption("6", "filter_align_progenitor", "Progenitor");

        return f;
    }

    FilterSetting createSkillFilter()
    {
        List<SkillType> allCardSkills = Managers.Card.getSkillTypes();

        FilterSetting f = new FilterSetting("Skill", "skill");

        foreach (SkillType skill in allCardSkills)
        {
            // Skill type "0" and hidden skills get no option; each icon name is the id with "32"
            // appended, so id 5 gives "532".
            if (skill.SkillTypeID != "0" && !skill.Hidden)
            {
                f.addOption("" + skill.SkillTypeID, "" + skill.SkillTypeID + "32", skill.Name);
            }
        }
        return f;
    }

    public void onReset()
    {

        foreach (FilterSettingPanel panel in settingPanels)
        {
            panel.resetSelection();
        }
        searchPanel.resetSearch();
    }


}
