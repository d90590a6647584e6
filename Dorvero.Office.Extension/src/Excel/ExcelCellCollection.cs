/*
 * Builds the cells of one row from text descriptions. Each Add call parses one cell description
 * and creates an ExcelCell at column X and the owning row's Y. It fills the cell's properties and
 * appends it to this list. Quote trimming and cell naming go through the row's LogicExcel.
 * IsColumn and IsRow report whether any cell was parsed from plain text or from a coded or empty
 * description.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Office.Extension.Excel
{
    /// <summary>
    /// Collection of ExcelCell
    /// </summary>
    public class ExcelCellCollection : List<ExcelCell>
    {
        /// <summary>
        /// Collection of ExcelCell
        /// </summary>
        /// <param name="excelRow"></param>
        public ExcelCellCollection(ExcelRow excelRow)
        {
            ExcelRow = excelRow;    

        }

        /// <summary>
        /// Excel Row
        /// </summary>
        public ExcelRow ExcelRow { get; }

        /// <summary>
        /// Is any of the cells in the collection a column
        /// </summary>
        public bool IsColumn
        {
            get
            {
                // Find returns null when no cell matches, so an empty collection gives false here
                // and in IsRow.
                return this.Find(delegate
                        (ExcelCell x)
                    { return x.Type == CellType.Column; }) != null;
            }
        }


        /// <summary>
        /// Is any the cells in the collection a row
        /// </summary>
        public bool IsRow
        {
            get
            {
                return this.Find(delegate
                        (ExcelCell x)
                    { return x.Type == CellType.Row; }) != null;
            }
        }


        /// <summary>
        /// Add cell to collection based on its description
        /// </summary>
        /// <param name="X"></param>
        /// <param name="line"></param>
        public void Add(int X,string line)
        {

            // These defaults stay in place when the description carries no code for a property: no
            // border, format "@", no link or note, and background -1.
            Borders border = Borders.None;
            string format = "@";
            string link=string.Empty;
            int fontstyle = 0;
            string note = string.Empty;
            int backgoundcolor = -1;
            string text = string.Empty;
            CellType cellType = CellType.Row;
            // The cell gets this collection as owner, so its Name later resolves through
            // ExcelRow.LogicExcel.
            ExcelCell cell = new ExcelCell(this, X, this.ExcelRow.Y);


            // Only rows after row 0 take this branch for an empty description, which yields an
            // empty Row-type cell.
            if (this.ExcelRow.Y > 0 && line.Length == 0)
            {
                text = string.Empty;
                cellType = CellType.Row;

            }
            else if (line[0]==(char)4 )
            {
                String[] lineParts = line.Split('\u0004');

                // Integer division drops an incomplete trailing triple.
                for (int lineNr = 0; lineNr < lineParts.Length / 3; lineNr++)
                {
                    int code = ToInt(lineParts[1 + lineNr * 3], 0);
                    string valueString = lineParts[2 + lineNr * 3];

                    // Code 1 resets the font style each time it appears. Values 1 to 4 set
                    // background 6 to 9, value 9 sets font style 1, and other values leave the
                    // background unchanged.
                    if (code == 1)
                    {
                        fontstyle = 0;
                        if (ToInt(valueString, 0) == 1)
                            backgoundcolor = 6;
                        if (ToInt(valueString, 0) == 2)
                            backgoundcolor = 7;
                        if (ToInt(valueString, 0) == 3)
                            backgoundcolor = 8;
                        if (ToInt(valueString, 0) == 4)
                            backgoundcolor = 9;

                        if (ToInt(valueString, 0) == 9)
                            fontstyle = 1;
                    }
                    if (code == 2)
                        link = valueString;
                    if (code == 3)
                        note = this.ExcelRow.LogicExcel.TrimStartAndEnd(valueString, '\"').Replace(@"&#10","\n");
                    if (code == 4)
                    {
                        border = Borders.None;
                        // The code 4 value must have at least four characters. Each '1' adds Left,
                        // Top, Right or Buttom in that order, so "1010" gives Left|Right.
                        if (valueString[0] == '1')
                            border = border | Borders.Left;
                        if (valueString[1] == '1')
                            border = border | Borders.Top;
                        if (valueString[2] == '1')
                            border = border | Borders.Right;
                        if (valueString[3] == '1')
                            border = border | Borders.Buttom;
                    }
                    if (code == 5)
                        format = valueString;
                }
                text = this.ExcelRow.LogicExcel.TrimStartAndEnd(lineParts.Last(), '\"');


                cellType = CellType.Row;
            }
            else
            {
                // Without the marker, the whole line minus surrounding quotes is the text, and the
                // cell counts as a Column.
                text = this.ExcelRow.LogicExcel.TrimStartAndEnd(line, '\"');
                cellType = CellType.Column;
            }


            cell.Format = format;
            cell.Note = note;
            cell.Link = link;
            // The font style becomes "0" or "1" followed by eight zeros.
            cell.FontStyle = string.Format("{0}00000000", fontstyle);
            cell.BackGroundColor = backgoundcolor;
            cell.Text = text;
            cell.Type = cellType;
            cell.VerticalAlignment = -1;
            cell.HorizontalAlignment = -1;
            cell.Height = 15;


            
            int numberOfChars = cell.Text.IndexOf('\u0013') <= 0 ? cell.Text.Length : cell.Text.IndexOf('\u0013');
            cell.Width = (numberOfChars+5) * 0.124;
            cell.Border = border;
            this.Add(cell);



        }

        /// <summary>
        /// Unparsable input returns defaultValue, so a non-numeric code matches no branch.
        /// </summary>
        private int ToInt(string s, int defaultValue = 0)
        {

            int i;

            if (!int.TryParse(s, out i))
            {
                i = defaultValue;

            }

            return i;

        }

    }
}
