using UnityEngine;

/// <summary>
/// A card panel that shows its filtered cards a page of CardPageSize slots at a time, and filters
/// them with the filter popup's settings once that popup has been opened.
/// </summary>
public abstract class PagedCardPanel : CardPanel
{
	protected int _page;
	protected int _pageCount = 1;

	/// <summary>
	/// Counts the pages of the filtered cards and keeps the current page among them, e.g. after a
	/// filter has left fewer cards.
	/// </summary>
	protected void DeterminePages()
	{
		int count = _filteredCardData == null ? 0 : _filteredCardData.Count;
		_pageCount = Mathf.Max(1, (count + CardPageSize - 1) / CardPageSize);
		_page = Mathf.Clamp(_page, 0, _pageCount - 1);
	}

	protected override int AdjustCardIndex(int index)
	{
		return _page * CardPageSize + index;
	}

	protected override void ApplyFilters()
	{
		base.ApplyFilters();
		if (_cardData != null && _filterSettings != null)
		{
			_filteredCardData = _filterSettings.getSettings().filterCards(_cardData);
		}
	}

	/// <summary>
	/// The page arrows' handlers.
	/// </summary>
	public void NextPage()
	{
		TurnPage(1);
	}

	public void PreviousPage()
	{
		TurnPage(-1);
	}

	private void TurnPage(int step)
	{
		_page += step;
		DeterminePages();
		RefreshCards();
	}
}
