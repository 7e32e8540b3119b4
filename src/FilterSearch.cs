/// <summary>
/// The name search of the card filters: a card passes when its lower-cased name contains the
/// search text, which FilterSearchPanel sets lower-cased. An empty text searches nothing.
/// </summary>
public class FilterSearch : FilterSetting
{
	protected string searchText = string.Empty;

	public FilterSearch(string name, string type) : base(name, type)
	{
	}

	public void SetSearchText(string text)
	{
		searchText = text;
	}

	public bool IsSearchSet()
	{
		return !string.IsNullOrEmpty(searchText);
	}

	public bool HasSearchString(string s)
	{
		return s.Contains(searchText);
	}
}
