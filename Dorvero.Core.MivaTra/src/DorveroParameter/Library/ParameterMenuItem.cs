/*
 * Describes one menu entry parsed from a tab-separated line. Twelve positional columns fill Tran,
 * C, Layout, Label, Split, Class, Group, Table, Sec, Par, Nip and Condition, and extra columns are
 * ignored. A copy constructor duplicates those columns and Visible. Text, which ToString also
 * returns, prefixes the label with the bracketed Tran when the LogicConfig MENU switch is
 * non-zero.
 */
using Dorvero.Core.Config;
using Dorvero.Core.Constants;
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ParameterMenuItem
    {
        public string Tran { get; set; }
        public char C { get; set; }
        public int Layout { get; set; }
        public string Label { get; set; }
        public int Split { get; set; }
        public string Class { get; set; }
        public string Group { get; set; }
        public string Table { get; set; }
        public string Sec { get; set; }
        public int Par { get; set; }
        public int Nip { get; set; }
        public int Condition { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        /// <summary>
        /// Neither the copy constructor nor the parsing constructor sets Enabled, and the copy
        /// constructor does not carry this flag, so a copy starts with both false.
        /// </summary>
        private bool _autoGen;

        LogicConfig Config { get; } = LogicConfig.GetInstance();

        /// <summary>
        /// Leaves strings null and Visible and Enabled false, so Text returns an empty string.
        /// </summary>
        public ParameterMenuItem()
        {
        }

        public ParameterMenuItem(string p)
        {
            string[] values = p.Split('\t');
            int j = 0;
            foreach (string item in values)
            {
                switch (j)
                {
                    case 0: Tran = item; break;
                    // An empty column gives the NUL character.
                    case 1: C = item.Length > 0 ? item[0] : Convert.ToChar(0); break;
                    case 2: Layout = Functions.GetIntValue(item, 0); break;
                    case 3: Label = item; break;
                    case 4: Split = Functions.GetIntValue(item, 0); break;
                    // Columns 5 to 8 are trimmed, while Tran and Label keep their surrounding
                    // whitespace.
                    case 5: Class = item.Trim(); break;
                    case 6: Group = item.Trim(); break;
                    case 7: Table = item.Trim(); break;
                    case 8: Sec = item.Trim(); break;
                    case 9: Par = Functions.GetIntValue(item, 0); break;
                    case 10: Nip = Functions.GetIntValue(item, 0); break;
                    case 11: Condition = Functions.GetIntValue(item, 0); break;
                }
                j++;
            }
            // Visible is true whatever the columns hold, while Enabled stays false.
            Visible = true;
            _autoGen = false;
        }

        public ParameterMenuItem(ParameterMenuItem item)
        {
            Tran = item.Tran;
            C = item.C;
            Layout = item.Layout;
            Label = item.Label;
            Split = item.Split;
            Class = item.Class;
            Group = item.Group;
            Table = item.Table;
            Sec = item.Sec;
            Par = item.Par;
            Nip = item.Nip;
            Condition = item.Condition;
            Visible = item.Visible;
        }

        #region Properties

        public string Ctrl
        {
            get
            {
                // E.g. Table T1, Group G, Class C and Sec S give "K(T1,G,C,S)". Null parts format
                // as empty.
                return string.Format("K({0},{1},{2},{3})", Table, Group, Class, Sec);
            }
        }

        public string Text
        {
            get
            {
                // E.g. Tran "ORDR" and Label "Orders" give "[ORDR] Orders" while the switch is on.
                // A blank Tran gives the label alone.
                if (this.Config.switches.MENU != 0 && !string.IsNullOrWhiteSpace(Tran))
                {
                    return "[" + Tran + "] " + Label;
                }
                return Label ?? "";
            }
        }

        public bool AutoGen { get => _autoGen; set => _autoGen = value; }

        #endregion Properties

        public override string ToString()
        {
            return Text;
        }
    }
}
