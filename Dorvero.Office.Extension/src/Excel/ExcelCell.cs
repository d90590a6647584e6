using System;
using System.Drawing;


namespace Dorvero.Office.Extension.Excel
{
    /// <summary>
    /// Excel cell
    /// </summary>
    public class ExcelCell : IExcelCell
    {
        #region variables

        private string _link;
        #endregion

        public ExcelCell(ExcelCellCollection owner, int x, int y) :
            this(owner, new Point(x, y))
        {
        }

        public int FontColor { get; internal set; } = -1;

        /// <summary>
        /// Excel cell constructor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="postion"></param>
        public ExcelCell(ExcelCellCollection owner, Point postion)
        {
            Owner = owner;
            Postion = postion;
        }

        /// <summary>
        /// Owner collection
        /// </summary>
        public ExcelCellCollection Owner { get; }

        /// <summary>
        /// Position
        /// </summary>
        public Point Postion { get; }

        /// <summary>
        /// Text
        /// </summary>
        public string Text { get; internal set; }

        /// <summary>
        /// Font style
        /// </summary>
        public string FontStyle { get; internal set; }
  
        /// <summary>
        /// Code
        /// </summary>
        public int Code { get; internal set; }
        /// <summary>
        /// Format
        /// </summary>
        public string Format { get; internal set; }
        /// <summary>
        /// Note
        /// </summary>
        public string Note { get; internal set; }
        /// <summary>
        /// Link
        /// </summary>
        public string Link { 
            get
            {
                if (string.IsNullOrEmpty(_link))
                {
                    return string.Empty;
                }

                if (_link.Length < 4)
                {
                    return "http://" + _link;
                }


                if (_link.Substring(0, 4) == "http")
                {
                    return _link;
                }

                return "http://" + _link; 
            }
            internal set
            {
                _link = value;
            }
        }

        /// <summary>
        /// Background color
        /// </summary>
        public int BackGroundColor { get; internal set; }

        /// <summary>
        /// Vertical Alignment
        /// </summary>
        public int VerticalAlignment { get; internal set; }
        /// <summary>
        /// Horizontal Alignment
        /// </summary>
        public int HorizontalAlignment { get; internal set; }

        /// <summary>
        /// Height
        /// </summary>
        public double Height { get; internal set; }
        /// <summary>
        /// Width
        /// </summary>
        public double Width { get; internal set; }

        /// <summary>
        /// Borders
        /// </summary>
        public Borders Border { get; internal set; }

        /// <summary>
        /// Cell type
        /// </summary>
        public CellType Type { get; internal set; }

        /// <summary>
        /// Excell name
        /// </summary>
        /// <example>A1</example>
        public string Name
        {
            get
            {
                return Owner.ExcelRow.LogicExcel.CellName(Postion);
            }
        }
        /// <summary>
        /// Print informaiton
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name+" "+Text;
        }

    }
}
