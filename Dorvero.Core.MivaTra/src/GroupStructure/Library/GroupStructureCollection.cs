/*
 * Models a tree of group entries as a flat list in which each entry records its own depth. An
 * entry is either built from values or parsed from one text line. In that line, leading tab
 * characters give the depth and the rest is tab-separated columns. Ctrl exposes only the part of
 * the stored control text between parentheses.
 */
using System;
using System.Collections.Generic;
using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.GroupStructure.Library
{
    public class GroupStructureCollection : List<GroupStructureItem>
    {
        public GroupStructureCollection()
        { }
    }

    public class GroupStructureItem
    {
        private int _deep;
        private String _title, _ctrl, _key;
        private int _iconId;
        private bool _selected;

        /// <summary>
        /// Take two tabs, then "Sales", character code 4, "Open(42)", then the tab-separated
        /// columns "K7", "3" and "1". The result is depth 2, title "Sales", control "Open(42)", key
        /// "K7", icon 3 and selected. Missing columns keep their defaults and extra columns are
        /// ignored.
        /// </summary>
        public GroupStructureItem(String line)
        {
            int i = 0;
            for (i = 0; i < line.Length; i++)
            {
                if (line[i]!='\t')
                {
                    break;
                }
                _deep++;
            }

            // Line breaks are removed before the remainder is split on tab characters (code 9).
            String[] args = line.Substring(i).Replace(Environment.NewLine, "").Split(Convert.ToChar(9));
            for (i = 0; i < args.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        // The first column holds the title and the control text separated by
                        // character code 4. Without that separator only the title is set.
                        String[] entry = args[i].Split(Convert.ToChar(4));
                        for (int x = 0; x < entry.Length; x++)
                        {
                            switch (x)
                            {
                                case 0:
                                    _title = entry[x];
                                    break;
                                case 1:
                                    _ctrl = entry[x];
                                    break;
                            }
                        }
                        break;
                    case 1:
                        _key = args[i];
                        break;
                    case 2:
                        _iconId = Functions.GetIntValue(args[i], 0);
                        break;
                    case 3:
                        // Only the value 1 counts as selected; any other number or unparsable text
                        // gives false.
                        _selected = (Functions.GetIntValue(args[i], 0) == 1 ? true : false);
                        break;
                }
            }
        }

        public GroupStructureItem(int deep, String title, String ctrl, String key, int iconId, bool selected)
        {
            _deep = deep;
            _title = title;
            _ctrl = ctrl;
            _key = key;
            _iconId = iconId;
            _selected = selected;
        }

        public int Deep
        {
            get => _deep;
        }

        public String Title
        {
            get => _title;
        }

        public String Ctrl
        {
            get
            {
                // This returns the text between the first '(' and the next ')'. With no '(' the
                // start is 0, and with no ')' the result runs to the end: "Open(42)" and "Open(42"
                // both give "42", and "Open" gives "Open".
                int i = _ctrl.IndexOf('(')+1;
                int e = (_ctrl.IndexOf(')', i) < 0 ? _ctrl.Length : _ctrl.IndexOf(')', i));
                return _ctrl.Substring(i, e-i);
            }
        }

        public String Key
        {
            get => _key;
        }

        public int IconId
        {
            get => _iconId;
        }

        public bool Selected
        {
            get => _selected;
        }
    }
}
