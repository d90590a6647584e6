/*
 * Stand-in for the part of Microsoft Excel's object model (Microsoft.Office.Interop.Excel) that the
 * first commit's own declarations in Dorvero.Office.Extension name but do not hold. LogicExcel
 * breaks its data file down without Excel, so no Excel is rebuilt.
 */
namespace Microsoft.Office.Interop.Excel
{
    public interface Workbook
    {
    }
}
