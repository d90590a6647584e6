/*
 * Read-only view of one cell: its position, text and name.
 */
namespace Dorvero.Office.Extension.Excel
{
    using System.Drawing;

    public interface IExcelCell
    {
        Point Postion { get; }
        string Text { get; }
        string Name { get; }

    }
}
