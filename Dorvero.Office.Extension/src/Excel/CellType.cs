/*
 * Tells a row from a column; Row is the zero default.
 */
namespace Dorvero.Office.Extension.Excel
{
    public enum CellType
    {
        Row,
        Column
    }
}
