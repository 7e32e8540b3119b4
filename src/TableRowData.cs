/*
 * Holds the cells of one table row; ContainsCellValue reports whether any cell's text exactly
 * equals the given value.
 */
using System.Collections.Generic;

public class TableRowData
{
    public TableRowData ()
    {
    }

    public List<TableCellData> CellData { get; set; }

    public bool ContainsCellValue(string value) {
        foreach(TableCellData cellData in CellData) {
            if(cellData.CellValue == value)
                return true;
        }
        return false;
    }
}
