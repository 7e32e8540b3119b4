/*
 * Header row that fills its text columns like any table row. It also sets up one sort button per
 * cell, in order: each button gets the cell's board ID and rank type, is checked only if the cell
 * is the active sort, and is shown only when the cell is sortable.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableHeader : TableRow 
{
	protected TableSortButton[] _sortButtons;

	public void SetVisuals(tk2dSlicedSprite background, tk2dTextMesh[] columns, TableSortButton[] sortButtons)
	{
		base.SetVisuals(background, columns);

		_sortButtons = sortButtons;
	}
	
	public override void Refresh (List<TableCellData> data, string bgSpriteName, Color color)
	{
		base.Refresh(data, bgSpriteName, color);
		
		int index = 0;
		foreach(TableCellData cellData in data)
		{
			// Cells beyond the number of sort buttons are ignored, and buttons beyond the cell
			// count keep their previous state.
			if(index >= _sortButtons.Length)
				break;
			
			_sortButtons[index].BoardID = cellData.BoardID;
			_sortButtons[index].SortField = cellData.RankType;

			if(cellData.ActiveSort)
			{
				_sortButtons[index].Select();
			}
			else
			{	
				_sortButtons[index].Deselect();
			}
			
			_sortButtons[index].gameObject.SetActive(cellData.Sortable);
			
			index++;
		}
	}

	/// <summary>
	/// Header columns get no extra offset for icons during ResizeWith.
	/// </summary>
	protected override float AdjustForIcon(tk2dTextMesh text)
	{
		return 0f;
	}
}
