/*
 * Holds rows built from tab-separated text lines and flattens them into a two-dimensional object
 * grid. Add splits a line on tabs and numbers its cells from 1. DataTable sizes the grid by row
 * count and widest row, then places each cell by its position.
 */
namespace Dorvero.Office.Extension.Excel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ExcelRowCollction : System.Collections.Generic.List<ExcelRow>
    {
        public ExcelRowCollction(LogicExcel logicExcel)
        {
            this.LogicExcel = logicExcel;
        }

        public LogicExcel LogicExcel { get; }

        /// <summary>
        /// Cell count of the widest row; 0 when the collection is empty, which gives a zero-width
        /// grid.
        /// </summary>
        public int MaxCells => this.Count == 0 ? 0 : this.OrderByDescending(x => x.Cells.Count).First().Cells.Count;

        public object[,] DataTable
        {
            get
            {
                var result = new object[this.Count, this.MaxCells];
                foreach (var item in this)
                {
                    foreach (ExcelCell cell in item.Cells)
                    {
                        // Positions are 1-based, so a cell at X=3, Y=2 lands in result[1,2].
                        result[cell.Postion.Y - 1, cell.Postion.X - 1] = cell.Text;
                    }
                }
                return result;
            }
        }

        public void Add(int index, string p)
        {
            var split = p.Split('\t');
            var row = new ExcelRow(this.LogicExcel,index);
            for (var i = 0; i < split.Length; i++)
            {
                var str = split[i];
                row.Cells.Add(i + 1, str);
            }
            base.Add(row);
        }

        private void Columns()
        {
            this.Find(x => x.Cells.IsColumn);
        }


    }
}
