using DorvaDex.Data;

/// <summary>
/// One choice of a FilterSetting, shown as an icon in the filter popup: id is what the setting
/// selects, icon the sprite name and name the text shown.
/// </summary>
public class FilterOption : DataObject
{
	public string id;
	public string icon;
	public string name;
}
