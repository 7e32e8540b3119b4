/*
 * Holds one named filter of a given type. It keeps a list of options, filled by addOption, and a
 * list of selected option ids that callers toggle, test, count and clear.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;

public class FilterSetting
{
	public const string FILTER_COST = "cost";
	public const string FILTER_RARITY = "rarity";
	public const string FILTER_TYPE = "type";
	public const string FILTER_FACTION = "faction";
	public const string FILTER_FUSION = "fusion";
	public const string FILTER_SKILL = "skill";
	public const string FILTER_SEARCH = "search";

	protected string name;
	protected string type;
	protected List<FilterOption> options;
	/// <summary>
	/// Option ids that are currently selected. toggleSelection keeps each id at most once, and ids
	/// are not checked against options.
	/// </summary>
	protected List<string> selections;

	public FilterSetting(string name, string type)
	{
		this.name = name;
		this.type = type;
		this.options = new List<FilterOption>();
		this.selections = new List<string>();
	}

	public void addOption(string id, string icon, string name)
	{
		FilterOption option = new FilterOption();
		option.id = id;
		option.icon = icon;
		option.name = name;
		this.options.Add(option);
	}

	public string getName()
	{
		return this.name;
	}

	public string getType()
	{
		return this.type;
	}

	public List<DataObject> getOptions()
	{
		return DataObject.convertDataList<FilterOption>(this.options);
	}

	public bool isOptionSelected(string optionID)
	{
		return this.selections.Contains(optionID);
	}

	/// <summary>
	/// Calling this twice with the same id removes it again, so toggling "a" twice leaves the
	/// selections as they were.
	/// </summary>
	public void toggleSelection(string optionID)
	{
		if(this.isOptionSelected(optionID))
		{
			this.selections.Remove(optionID);
		}
		else
		{
			this.selections.Add(optionID);
		}
	}

	public void resetSelection()
	{
		this.selections.Clear();
	}

	/// <summary>
	/// Zero means nothing is selected, as after construction or resetSelection.
	/// </summary>
	public int getNumSelections()
	{
		return this.selections.Count;
	}

}
