/*
 * Translates table numbers 0 to 9 into the letters A to J and back, so LogicSqlCreater can read a
 * prefix such as "B.NAME" as table 1 and write table 1 back as "B.". Each collection builds the
 * same ten fixed entries in its constructor.
 */
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    public class CharIndexTable
    {
        private Int32 _index;
        private String _char;

        public CharIndexTable(Int32 index, String @char)
        {
            this._index = index;
            this._char = @char;
        }

        public Int32 Index { get{ return this._index; } }
        public String Char { get{ return this._char; } }
    }

    public class CharIndexTableCollection : List<CharIndexTable>
    {
        // ------------------------------
        // -- Public Constructor       --
        // ------------------------------


        #region Public Constructor Code


        public CharIndexTableCollection()
        {
            this.Add(new CharIndexTable(0, "A"));
            this.Add(new CharIndexTable(1, "B"));
            this.Add(new CharIndexTable(2, "C"));
            this.Add(new CharIndexTable(3, "D"));
            this.Add(new CharIndexTable(4, "E"));
            this.Add(new CharIndexTable(5, "F"));
            this.Add(new CharIndexTable(6, "G"));
            this.Add(new CharIndexTable(7, "H"));
            this.Add(new CharIndexTable(8, "I"));
            this.Add(new CharIndexTable(9, "J"));
        }


        #endregion


        // ------------------------------
        // -- Public Custom Methodes   --
        // ------------------------------


        #region Public Custom Methodes Code


        public String GetItem(Int32 index)
        {
            // Find returns the first match or null, so a number outside 0 to 9, such as 12, yields
            // "X".
            CharIndexTable charIndex = this.Find(x => x.Index == index);
            return charIndex != null ? charIndex.Char : "X";
        }

        public Int32 GetItem(String @char)
        {
            // The match is case-sensitive, so "b" is not found and gives -1, as does any letter
            // after J.
            CharIndexTable charIndex = this.Find(x => x.Char == @char);
            return charIndex != null ? charIndex.Index : -1;
        }


        #endregion
    }
}
