using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Grid of gridRows x gridCols elements showing one page of a data list at a time. A horizontal
/// swipe turns the page, but only on the grid in front (see CheckForTop), so a grid behind a popup
/// does not page along.
/// </summary>
[AddComponentMenu("Tyrant/UI/Paged Grid")]
public class PagedGrid : MonoBehaviour
{
	/// <summary>
	/// Every enabled grid, for CheckForTop.
	/// </summary>
	private static List<PagedGrid> _grids = new List<PagedGrid>();

	public GridElement ElementTemplate;
	public int gridRows = 1;
	public int gridCols = 1;
	public Vector2 ElementSpacing = new Vector2(100f, 100f);
	public float SwipeDistance = 50f;

	protected List<DataObject> _dataSource = new List<DataObject>();
	protected List<GridElement> _elements;
	protected int _page;
	protected bool _dirty;
	protected bool _isTop;

	private Vector2 _dragStart;

	/// <summary>
	/// Marks the enabled grid nearest the camera (smallest z, as popups are brought to the front)
	/// as the one that takes swipes; with isActive false no grid takes them.
	/// </summary>
	public static void CheckForTop(bool isActive)
	{
		PagedGrid top = null;
		foreach (PagedGrid grid in _grids)
		{
			grid._isTop = false;
			if (top == null || grid.transform.position.z < top.transform.position.z)
			{
				top = grid;
			}
		}

		if (top != null)
		{
			top._isTop = isActive;
		}
	}

	/// <summary>
	/// Hooks up here rather than in Awake, which AchievementList and GuildList declare for
	/// themselves.
	/// </summary>
	protected virtual void OnEnable()
	{
		_grids.Add(this);
		FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
	}

	protected virtual void OnDisable()
	{
		_grids.Remove(this);
		_isTop = false;
		FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
	}

	protected virtual void Update()
	{
		if (_dirty)
		{
			UpdateElements();
		}
	}

	/// <summary>
	/// The new data is shown on the next frame, or at once by ForceUpdate.
	/// </summary>
	public void RefreshData(List<DataObject> data)
	{
		_dataSource = data;
		_dirty = true;
	}

	public void EmptyData()
	{
		_dataSource = new List<DataObject>();
		_page = 0;
		_dirty = true;
	}

	public void ForceUpdate()
	{
		UpdateElements();
	}

	/// <summary>
	/// Shows the current page: element i shows entry page * pageSize + i, and elements past the end
	/// of the data are hidden. A page past the last one falls back to the last.
	/// </summary>
	protected virtual void UpdateElements()
	{
		if (_elements == null)
		{
			CreateGridSlots();
		}

		int pageSize = _elements.Count;
		_page = Mathf.Clamp(_page, 0, Mathf.Max(0, (_dataSource.Count - 1) / pageSize));

		for (int i = 0; i < pageSize; i++)
		{
			int dataIndex = _page * pageSize + i;
			if (dataIndex < _dataSource.Count)
			{
				_elements[i].gameObject.SetActive(true);
				_elements[i].UpdateElement(dataIndex, _dataSource[dataIndex]);
			}
			else
			{
				_elements[i].CleanupElement();
				_elements[i].gameObject.SetActive(false);
			}
		}

		_dirty = false;
	}

	/// <summary>
	/// Lays the elements out row by row from the grid's origin, rows going down.
	/// </summary>
	protected virtual void CreateGridSlots()
	{
		_elements = new List<GridElement>();
		for (int row = 0; row < gridRows; row++)
		{
			for (int col = 0; col < gridCols; col++)
			{
				GridElement element = Instantiate(ElementTemplate) as GridElement;
				element.transform.parent = transform;
				element.transform.localPosition = new Vector3(col * ElementSpacing.x, -row * ElementSpacing.y, 0f);
				_elements.Add(element);
			}
		}
	}

	private void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		_dragStart = startPos;
	}

	/// <summary>
	/// A swipe to the left shows the next page, to the right the previous one.
	/// </summary>
	private void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if (!_isTop)
		{
			return;
		}

		float dx = fingerPos.x - _dragStart.x;
		if (dx <= -SwipeDistance)
		{
			_page++;
			UpdateElements();
		}
		else if (dx >= SwipeDistance)
		{
			_page--;
			UpdateElements();
		}
	}
}
