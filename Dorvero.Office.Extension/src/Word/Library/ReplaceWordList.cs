/*
 * Holds the placeholder/value pairs read from the data file. From wraps the column name in square
 * brackets, the form searched for in the layout, and the collection's Key returns the first
 * DIVERSE_DOK value, or null if it is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Dorvero.Office.Extension.Word.Library
{
    public class ReplaceWordList
    {
        string _from;

        public string From { get { return "[" + _from + "]"; } }
        public string To { get; private set; }
        public int Index { get; private set; }
        public ReplaceWordList(string from, string to, int index)
        {
            _from = from;
            // One pair of enclosing quotes is removed: "a;b" becomes a;b, and a lone quote becomes
            // empty.
            if (to.Length >= 2 && to[0] == '\"' && to[to.Length - 1] == '\"')
            {
                To = to.Substring(1, to.Length - 2);
            }
            else if (to.Length > 0 && to.Length < 2 && to[0] == '\"')
            {
                To = string.Empty;
            }
            else
            {
                To = to;
            }
            Index = index;
        }
    }

    public class ReplaceWordListCollection : List<ReplaceWordList>
    {
        public string Key
        {
            get
            {
                if (Count <= 0) { return null; }
                var item = Find(x => x.From.Equals("[DIVERSE_DOK]"));
                return item == null ? null : item.To;
            }
        }
    }
}
