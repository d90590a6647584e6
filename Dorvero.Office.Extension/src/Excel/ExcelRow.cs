namespace Dorvero.Office.Extension.Excel
{
    /// <summary>
    /// Excel Row
    /// </summary>
    public class ExcelRow 
    {

        public ExcelRow(LogicExcel logicExcel, int y)
        {
            Cells = new ExcelCellCollection(this);
            LogicExcel = logicExcel;
            Y = y;      
        }

        /// <summary>
        /// Collections of Cells
        /// </summary>
        public ExcelCellCollection Cells { get; }

        /// <summary>
        /// LogicExcel
        /// </summary>
        public LogicExcel LogicExcel { get; }

        /// <summary>
        /// Row number
        /// </summary>
        public int Y { get; }
    }
}
