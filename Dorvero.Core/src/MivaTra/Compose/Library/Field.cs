/*
 * Formats one field of a composed message in one of two forms, chosen by which constructor ran: a
 * position form built from a row and column, or a memory form built from an address, two lengths
 * and an index.
 */
using System;

namespace Dorvero.Core.MivaTra.Compose.Library
{
    public class Field
    {
        #region Constructor
        public Field(int y, int x, string value)
        {
            this.Y = y;
            this.X = x;
            this.Value = value;
        }

        public Field(int memAdresse, int interLength, int extLength, int indexSw, string value)
        {
            this.MemAdresse = memAdresse;
            this.InterLength = interLength;
            this.ExtLength = extLength;
            this.IndexSw = indexSw;
            this.Value = value;
            this.GetPut = true;
        }
        #endregion Constructor

        #region Property
        private string Value { get; set; }
        private bool GetPut { get; set; }
        private int MemAdresse { get; set; }
        private int InterLength { get; set; }
        private int ExtLength { get; set; }
        private int IndexSw { get; set; }
        private int X { get; set; } = -1;
        private int Y { get; set; } = -1;
        #endregion Property

        #region Public Method
        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            // Lists X before Y, the reverse of Item, and memory fields show -1 for both: Field(3,
            // 10, "AB") gives "(10,3) AB".
            return string.Format("({0},{1}) {2}", this.X, this.Y, this.Value);
        }

        /// <summary>
        /// Position fields give "(y,x)value" and memory fields "(,,address,inter,ext,index)value",
        /// each followed by a NUL character: Field(3, 10, "AB") yields "(3,10)AB" plus NUL, and
        /// Field(100, 5, 8, 1, "X") yields "(,,100,5,8,1)X" plus NUL.
        /// </summary>
        public string Item
        {
            get
            {
                if (this.GetPut == true)
                {
                    return string.Format("(,,{0},{1},{2},{3}){4}", this.MemAdresse,
                        this.InterLength, this.ExtLength, this.IndexSw, this.Value) +
                        Convert.ToChar(0);
                }
                else
                {
                    return string.Format("({0},{1}){2}", this.Y, this.X, this.Value) +
                        Convert.ToChar(0);
                }
            }
        }
        #endregion Public Method
    }
}
