/*
 * Parses a comma-separated form header into typed fields by position: type, number, size, cursor,
 * overwrite mode, switches, language, page control and more. It derives a work area and load area
 * from the column and row counts. SetBounds can later narrow the form to a rectangle, which
 * ActualSize then reports.
 */
using Dorvero.Core.Config.Library;
using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.Library;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// 1. Type – Table 
    /// 2. Number
    /// 4. MaxY – number of rows
    /// 5. MaxX – number of columns
    /// 6. Cursor position (row,col)
    /// 7. Overwrite parameter
    /// 8. Switch – includes 0= No recieve of information from old entered fields
    /// 9. Split
    ///10. Language code
    ///11. Page control (0,1,2)
    ///12. File size
    ///13. DCA Field
    ///14. Help form Number
    ///15. Decimal symbol
    ///16. New form
    /// </summary>
    public class pForm
    {
        private Log Log { get; } = Log.GetInstance();
        public int Type { get; set; }
        public int Number { get; set; }
        public int MaxY { get; set; }
        public int MaxX { get; set; }
        public int CursorPosition { get; set; }
        public OverwriteParameter OverwriteParameter { get; set; }
        public int Switch { get; set; }
        public int Split { get; set; }
        public string Language { get; set; }
        public int Pctl { get; set; }
        public int FileSize { get; set; }
        public int DCAField { get; set; }
        public int HelpFormNumber { get; set; }
        public char Disimal { get; set; }
        public int NewForm { get; set; }
        public Point StartAt { get; set; }
        public Point EndAt { get; set; }

        /// <summary>
        /// A single instance whose X and Y the constructor fills from MaxX and MaxY.
        /// </summary>
        public Point LoadArea { get; private set; } = new Point();
        /// <summary>
        /// Positions 0 to 14 map to fields in order, and positions missing from a short array keep
        /// their defaults. Each extra position is logged and ignored.
        /// </summary>
        public pForm(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        this.Type = Functions.GetIntValue(values[i], 0);
                        break;
                    case 1:
                        this.Number = Functions.GetIntValue(values[i], 0);
                        break;
                    case 2:
                        this.MaxY = Functions.GetIntValue(values[i], 0); // row
                        this.LoadArea.Y = MaxY;
                        break;
                    case 3:
                        this.MaxX = Functions.GetIntValue(values[i], 0); // col
                        this.LoadArea.X = MaxX;
                        break;
                    case 4:
                        this.CursorPosition = Functions.GetIntValue(values[i], 0);
                        break;
                    case 5:
                        this.OverwriteParameter = (OverwriteParameter)Functions.GetIntValue(values[i], 0);
                        break;
                    case 6:
                        this.Switch = Functions.GetIntValue(values[i], 0);
                        break;
                    case 7:
                        this.Split = Functions.GetIntValue(values[i], 0);
                        break;
                    case 8:
                        this.Language = values[i];
                        break;
                    case 9:
                        this.Pctl = Functions.GetIntValue(values[i], 0);
                        break;
                    case 10:
                        this.FileSize = Functions.GetIntValue(values[i], 0);
                        break;
                    case 11:
                        this.DCAField = Functions.GetIntValue(values[i], 0);
                        break;
                    case 12:
                        this.HelpFormNumber = Functions.GetIntValue(values[i], 0);
                        break;
                    case 13:
                        this.Disimal = Functions.GetCharSet(values[i]);
                        break;
                    case 14:
                        this.NewForm = Functions.GetIntValue(values[i], 0);
                        break;
                    default:
                        Log.Message($"pForm switch({i}) is missing");
                        break;
                }
            }
            // Built after the loop, so it reflects the final MaxX (columns) and MaxY (rows).
            WorkArea = new Point(MaxX,MaxY);
        }
        public pForm(string value) : this(value.Split(','))
        {
        }

        /// <summary>
        /// Leaves WorkArea and Language unset, so DateEditType throws until Language is assigned.
        /// </summary>
        public pForm()
        {
        }

        public Point WorkArea { get; private set; }
        /// <summary>
        /// Without bounds this returns MaxX by MaxY. Rows count both ends and columns do not:
        /// SetBounds(2,3,12,7) gives 10 columns and 5 rows.
        /// </summary>
        public Point ActualSize
        {
            get
            {
                if (EndAt == null || StartAt == null)
                    return new Point(MaxX, MaxY);
                int rows = EndAt.Y + 1 - StartAt.Y;
                int cols = EndAt.X - StartAt.X;
                return new Point(cols, rows);
            }
        }
        /// <summary>
        /// Returns "D" when Language starts with 'D', otherwise "d". An empty or null Language
        /// throws.
        /// </summary>
        public string DateEditType
        {
            get
            {
                if (Language[0] == 'D')
                    return "D";
                return "d";
            }
        }
        public void SetBounds(int x0, int y0,int x1,int y1)
        {
            StartAt = new Point(x0, y0);
            EndAt = new Point(x1, y1);
        }
    }
}
