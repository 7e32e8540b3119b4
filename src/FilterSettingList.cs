/*
 * Holds the filter categories keyed by each setting's type string, plus one name search, and
 * decides which cards pass. Within a category a card passes if it has any selected option, and an
 * empty or missing category lets every card through. Skills are stricter: the card must have every
 * selected skill. Dominion and cap-excluded cards never pass. filterCards keeps the passing cards
 * in input order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Data;


public class FilterSettingList 
{
    protected Hashtable settings;
    protected FilterSearch searchSetting;

    public FilterSettingList()
    {
        settings = new Hashtable();
    }

    public void Add(FilterSetting setting)
    {
        // Hashtable.Add throws on a duplicate key, so two settings with the same type string
        // cannot both be added.
        settings.Add(setting.getType(), setting);
    }
    public void Add(FilterSearch searchSetting){
        this.searchSetting = searchSetting;
    }

    public FilterSetting getSetting(string settingID)
    {
        return settings.Contains(settingID) ? (FilterSetting)settings[settingID] : null;
    }

    /// <summary>
    /// The argument is ignored; the single stored search is returned.
    /// </summary>
    public FilterSearch getSearch(string settingID){
        return searchSetting;
    }

    public void resetSelection()
    {
        foreach (FilterSetting setting in settings.Values)
        {
            setting.resetSelection();
        }
    }

    public int getNumSelections()
    {
        int count = 0;
        foreach (FilterSetting setting in settings.Values)
        {
            count += setting.getNumSelections();
        }
        // An active search counts as one selection alongside the option selections.
        if(searchSetting != null && searchSetting.IsSearchSet()){
            count++;
        }
        return count;
    }

    /// <summary>
    /// A missing setting or one with nothing selected lets every value through.
    /// </summary>
    bool isInFilter(string type, string value)
    {
        FilterSetting setting = getSetting(type);
        
        if (setting == null || setting.getNumSelections() == 0 || setting.isOptionSelected(value))
        {
            return true;
        }
        return false;
    }
    public bool isInFilter(Card card)
    {
        // Kind codes 1 assault, 2 structure and 3 commander line up with the option ids of the
        // type filter.
        int type = 1;
        if (card.IsStructure)
        {
            type = 2;
        }
        else if (card.IsCommander)
        {
            type = 3;
        }


        FilterSetting setting_skills = getSetting("skill");
        bool isSkillSetting = setting_skills == null || setting_skills.getNumSelections() == 0 ? true : false;
        if (!isSkillSetting)
        {
            // Counts down once per selected skill found on the card; with two skills selected and
            // a card holding only one, 1 remains and the card fails.
            int skillCount = setting_skills.getNumSelections();
            foreach (CardSkill skill in card.Skills)
            {
                if (setting_skills.isOptionSelected(skill.SkillID))
                {
                    skillCount--;
                }
            }
            if (skillCount <= 0)
            {
                isSkillSetting = true;
            }
        }
        bool isSearchSetting = false;
        // A search setting must have been added before cards are filtered, since it is used here
        // without a check.
        if(!searchSetting.IsSearchSet() || searchSetting.HasSearchString(card.Name.ToLower())){
            isSearchSetting = true;
        }
        if (card.IsDominion || card.CapExclude)
        {
            return false;
        }
        // Values are compared as strings, so Rarity 3 becomes "3" to match the option id.
        if (
            isInFilter("rarity", string.Empty + card.Rarity) &&
            isInFilter("cost", string.Empty + card.Cost) &&
            isInFilter("faction", string.Empty + card.Type) &&
            isInFilter("fusion", string.Empty + card.FusionLevel) &&
            isInFilter("type", string.Empty + type) &&
            isSearchSetting &&
            isSkillSetting
        ) {
            return true;
        }
        return false;
    }

    public List<Card> filterCards(List<Card> cards)
    {
        List<Card> filteredCards = new List<Card>();

        foreach (Card card in cards)
        {
            if (isInFilter(card))
            {
                filteredCards.Add(card);
            }
        }

        return filteredCards;
    }
}
