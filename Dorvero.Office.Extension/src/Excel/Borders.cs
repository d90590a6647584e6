/*
 * Border sides as powers of two, so All = 1+2+4+8 = 15.
 */
namespace Dorvero.Office.Extension.Excel
{
    public enum Borders
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Buttom = 8,
        All = 15
    }
}
