/*
 * Plain data holder for one table cell: the board and rank type it belongs to, whether its column
 * is sortable or the active sort, its display text, icon, width and character limit.
 */
using UnityEngine;

public class TableCellData
{
    public TableCellData ()
    {
    }

    public string BoardID { get; set; }

    public bool Sortable { get; set; }

    public bool ActiveSort { get; set; }

    public string RankType { get; set; }
    
    public string ColumnName { get; set; }

    public string CellValue { get; set; }

    public string Icon { get; set; }

    public float Width { get; set; }

    public int MaxChars { get; set; }

    /// <summary>
    /// Icon is not included in the formatted string.
    /// </summary>
    public override string ToString ()
    {
        return string.Format ("[TableCellData: BoardID={0}, Sortable={1}, ActiveSort={2}, RankType={3}, ColumnName={4}, CellValue={5}, Width={6}, MaxChars={7}]", BoardID, Sortable, ActiveSort, RankType, ColumnName, CellValue, Width, MaxChars);
    }
}
