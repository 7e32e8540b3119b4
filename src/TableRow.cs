/*
 * Drives one table row built from a background sprite and an array of text meshes, which
 * SetVisuals must supply first. Refresh hides every column, sets the background, then re-enables
 * and fills one column per cell in order. ResizeWith lays the columns out left to right from
 * measured widths.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class TableRow
{
	protected tk2dSlicedSprite _background;
	
	protected tk2dTextMesh[] _columns;

	public tk2dTextMesh[] Columns
	{
		get
		{
			return _columns;
		}
	}

	private void ToggleColumns(bool active)
	{
		for(int i = 0; i < _columns.Length; i++)
		{
			_columns[i].gameObject.SetActive(active);
		}
	}
	
	public virtual void SetVisuals(tk2dSlicedSprite background, tk2dTextMesh[] columns)
	{
		_background = background;

		_columns = columns;
	}
	
	public virtual void Refresh(List<TableCellData> data, string bgSpriteName, Color color)
	{
		// Hiding all columns first leaves any column without a matching cell hidden.
		ToggleColumns(false);
		
		// Set Background

		if(string.IsNullOrEmpty(bgSpriteName))
		{
			// With no sprite name the background becomes fully transparent, not deactivated, and
			// the color argument is ignored.
			_background.color = new Color(1f, 1f, 1f, 0f);
		}
		else
		{
			Managers.Sprite.SwapSprite(_background, TSprite.UI, bgSpriteName);

			_background.color = color;
		}
	
		// Set Column values

		int index = 0;
		foreach(TableCellData cellData in data)
		{
			if(index >= _columns.Length)
				break;
			
			_columns[index].gameObject.SetActive(true);
			_columns[index].maxChars = cellData.MaxChars;

			// Apply number format if numeric
			int value;
			// Whole numbers get group separators from the current culture, e.g. "1234567" becomes
			// "1,234,567"; values that fail to parse, such as "12.5" or null, are shown as they
			// are.
			if(int.TryParse(cellData.CellValue, out value))
			{
				_columns[index].text = value.ToString("#,##0");
			}
			else
			{
				_columns[index].text = cellData.CellValue;
			}

			index++;
		}
	}

	public virtual void Hide()
	{
		_background.gameObject.SetActive(false);
	}

	public virtual void Show()
	{
		_background.gameObject.SetActive(true);
	}

	public virtual void ResizeWith(List<float> maxWidthPerColumn, int columnSpacing)
	{
		const int MARGIN = 5;

		if(_columns.Length == 0 || maxWidthPerColumn.Count == 0)
			return;

		// The first column is placed at x = 5, keeping its y and z, and passed through
		// ToWholeVector.
		_columns[0].transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(MARGIN, _columns[0].transform.localPosition.y, _columns[0].transform.localPosition.z));
		
		// Each later column starts after the previous column's measured width plus spacing. For
		// example, widths 40 and 60 with spacing 10 put column 1 at 55 and column 2 at 125, before
		// any icon adjustment.
		float x = _columns[0].transform.localPosition.x + maxWidthPerColumn[0] + columnSpacing;
		float y = _columns[0].transform.localPosition.y;
		
		for(int i = 1; i < _columns.Length; i++)
		{
			if(i >= maxWidthPerColumn.Count)
				break;

			// Each column is pushed right by its icon adjustment, and every column takes the first
			// column's y.
			x += AdjustForIcon(_columns[i]);

			Vector3 originalLocalPos = _columns[i].transform.localPosition;
			_columns[i].transform.localPosition = 
				Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(x, y, originalLocalPos.z));
			x = _columns[i].transform.localPosition.x + maxWidthPerColumn[i] + columnSpacing;
		}
	}

	/// <summary>
	/// Returns twice the bounds width of a tk2dSprite found on the column or its children, or 0
	/// when there is none.
	/// </summary>
	protected virtual float AdjustForIcon(tk2dTextMesh text)
	{
		tk2dSprite icon = text.GetComponentInChildren<tk2dSprite>();
		if(icon != null)
		{
			return icon.GetBounds().size.x*2f;;
		}
		return 0f;
	}
}
