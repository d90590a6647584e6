/*
 * Holds the building blocks that LogicCompose assembles a request line from. ComposeType supplies
 * the action markers, and Ctrl renders one control key. Field renders one field entry ending in a
 * NUL character. LogicCompose joins Ctrl values with commas into one /ctrl= segment and appends
 * each Field's Item for form, get and put actions.
 */
using System;

namespace Dorvero.Core.MivaTra.Compose.Library
{
    /// <summary>
    /// LogicCompose.Line compares Header.Action against these same strings written as literals, so
    /// an edit here must be mirrored there.
    /// </summary>
    public static class ComposeType
    {
        public static string Enq = "/enq?=";
        public static string Form = "/form=";
        public static string Help = "/help=";
        public static string Get = "/get =";
        public static string Put = "/put =";
        public static string Xls = "/xls?=";
    }

    public class Ctrl
    {
        public string Table { get; private set; }
        public string Group { get; private set; }
        public string Class { get; private set; }
        public string Sec { get; private set; }
        public string Value {
            get {                
                // Example: new Ctrl(1, 2, 3, 4) gives K(1,2,3,4); the string constructor inserts
                // its arguments unchanged.
                return string.Format("K({0},{1},{2},{3})", Table, Group, Class, Sec);
            }
        }

        public Ctrl(int table, int group, int clas, int sec)
        {
            Table = table.ToString();
            Group = group.ToString();
            Class = clas.ToString();
            Sec = sec.ToString();
        }

        public Ctrl(string table, string group, string clas, string sec)
        {
            Table = table;
            Group = group;
            Class = clas;
            Sec = sec;
        }
    }

    public class Field
    {
        private string Value { get; set; } = null;
        private int X { get; set; } = -1;
        private int Y { get; set; } = -1;
        /// <summary>
        /// Set only by the five-argument constructor, and it selects which of the two layouts Item
        /// produces.
        /// </summary>
        private bool GetPut { get; set; } = false;
        private int MemAdresse { get; set; }
        private int InterLength { get; set; }
        private int ExtLength { get; set; }
        private int IndexSw { get; set; }

        public Field(int y, int x, string value)
        {
            Y = y;
            X = x;
            Value = value;
        }
        public Field(int memAdresse, int interLength, int extLength, int indexSw, string value)
        {            
            MemAdresse = memAdresse;
            InterLength = interLength;
            ExtLength = extLength;
            IndexSw = indexSw;
            Value = value;
            GetPut = true;
        }

        public string Item {
            get {
                // Memory layout: Field(7, 2, 4, 0, "x") gives (,,7,2,4,0)x followed by a NUL, and
                // that NUL separates this entry from the next segment in the line.
                if (GetPut) return string.Format("(,,{0},{1},{2},{3}){4}{5}", MemAdresse, InterLength, ExtLength, IndexSw, Value, Convert.ToChar(0));
                // Positional layout puts Y before X: Field(5, 10, "abc") gives (5,10)abc followed
                // by a NUL.
                return string.Format("({0},{1}){2}{3}", Y, X, Value, Convert.ToChar(0));
            }            
        }

        public override string ToString()
        {
            // Unlike Item, this prints X before Y and adds no NUL.
            return string.Format("({0},{1}) {2}", X, Y, Value);
        }
    }
}
