/*
 * Holds one page's header, id, title and page-level prices, which GreenPageCollection fills while
 * parsing, and restores the selected options either from a settings form in the owning parameter
 * set or from a code string. Key joins the Input of each row's selected option in row order,
 * BreakDown reads such a string back by prefix matching, and SetupKey puts the page Id in front of
 * Key. When a settings form exists, BreakDown ignores the text and loads from the form instead.
 */
using System;
using System.Linq;
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.GreenPage.Library;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using Dorvero.Core.Debugging;

namespace Dorvero.Core.MivaTra.GreenPage
{
    public class LogicGreenPage
    {
        private DisplayMode _mode;

        public string Header { get; internal set; } = string.Empty;
        public string Id { get; internal set; } = string.Empty;
        public string Title { get; internal set; } = string.Empty;


        public LogicGreenPage(DorveroParameter.LogicDorveroParameter owner)
        {
            this.Owner = owner ?? throw new ArgumentNullException("LogicDorveroParameter");
            Items = new GreenPageCollection(this);
        }

        public event EventHandler<DisplayModeEventArgs> DisplayModeChange;
        protected virtual void OnDisplayModeChange(DisplayMode mode)
        {
            DisplayModeChange?.Invoke(this, new DisplayModeEventArgs(mode));
        }


        public int BasePris { get; internal set; }
        public int CoverageGoundPris { get; internal set; }

        public GreenPageCollection Items { get; }
        public DorveroParameter.LogicDorveroParameter Owner { get; }

        public string SetupKey => this.Id + this.Key;
        /// <summary>
        /// Rows without a selection add nothing, so the key length depends on which rows have a
        /// selection.
        /// </summary>
        public string Key
        {
            get
            {
                string key = string.Empty;

                foreach (var item in Items)
                {
                    key += item.SelectedOption?.Input;
                }
                return key;
            }
        }

        /// <summary>
        /// Returns the first parameter unit whose form number is one of the two given, or null when
        /// the owner has none.
        /// </summary>
        public ParameterUint SettingsForm
        {
            get
            {
                return this.Owner.Uint.Find(x => x.Form.Number == 1021 || x.Form.Number == 1132);
            }
        }
        public bool HasSettingsForm { get => SettingsForm != null; }

        /// <summary>
        /// Raises DisplayModeChange on every assignment, including one that repeats the current
        /// mode.
        /// </summary>
        public DisplayMode Mode
        {
            get => _mode;
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                }
                OnDisplayModeChange(value);
            }
        }

        /// <summary>
        /// Reads five blocks of form fields, each indexed by position i from its start offset in
        /// startArray; it is called only when SettingsForm is not null.
        /// </summary>
        private void LoadSetting()
        {
            int[] startArray = new int[]
            {
                13,
                78,
                143,
                208,
                273
            };

            // Entry i of block 0 holds an option index for row i, and at most 64 rows are read. A
            // blank or non-numeric value leaves the selection unchanged, while an index with no
            // matching option sets the selection to null.
            for (int i = 0; i < 64; i++)
            {
                if (i >= Items.Count) break;
                GreenPageItem item = Items[i];
                string option = SettingsForm.Fields[startArray[0] + i].Value;
                if (!string.IsNullOrEmpty(option))
                {
                    int idx = Functions.GetIntValue(SettingsForm.Fields[startArray[0] + i].Value, -1);
                    if (idx >= 0) item.SelectedOption = item.Options.Find(x => x.Index == idx);

                }
            }
            // Entry i of block 1 holds a 1-based row number, which is made 0-based here, so a
            // blank value or 0 becomes -1 and is skipped; for example, "2" targets Items[1]. For
            // that row's selected option, non-blank entries of blocks 3, 4 and 2 set Amount,
            // TextDefault and EnhedValue.
            for (int i = 0; i < 64; i++)
            {
                int idx = Functions.GetIntValue(SettingsForm.Fields[startArray[1] + i].Value, 0);
                if (idx >= 0) idx--;

                if (idx >= 0 && idx < Items.Count)
                {
                    if ((!string.IsNullOrEmpty(SettingsForm.Fields[startArray[3] + i].Value)) && Items[idx].SelectedOption != null) Items[idx].SelectedOption.Amount = SettingsForm.Fields[startArray[3] + i].Value;
                    if ((!string.IsNullOrEmpty(SettingsForm.Fields[startArray[4] + i].Value)) && Items[idx].SelectedOption != null) Items[idx].SelectedOption.TextDefault = SettingsForm.Fields[startArray[4] + i].Value;
                    if ((!string.IsNullOrEmpty(SettingsForm.Fields[startArray[2] + i].Value)) && Items[idx].SelectedOption != null) Items[idx].SelectedOption.EnhedValue = SettingsForm.Fields[startArray[2] + i].Value;
                }
            }
        }
        /// <summary>
        /// Matches greedily by prefix: for each row in order, the first option whose Input matches
        /// the text at the current position is selected, and the position advances by its length. A
        /// row with no match keeps its selection, the next row tries the same position, and an
        /// option with an empty Input matches without advancing. For example, rows with inputs
        /// "1","2" and "X","Y" and the text "2Y" select "2" and then "Y".
        /// </summary>
        public void BreakDown(string text)
        {
            if (HasSettingsForm)
            {
                LoadSetting();

                return;
            }
            if (string.IsNullOrEmpty(text)) return;
            int position = 0;
            foreach (var gr in Items)
            {
                if (position >= text.Length) return;
                foreach (var item in gr.Options)
                {
                    if (position >= text.Length) break;
                    if (text.Length - position < item.Input.Length) break;
                    if (text.Substring(position, item.Input.Length) == item.Input)
                    {
                        gr.SelectedOption = item;
                        position += item.Input.Length;
                        break;
                    }
                }
            }
        }
    }
}
