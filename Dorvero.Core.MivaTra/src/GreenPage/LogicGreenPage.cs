/*
 * Holds the option selections of one green page and rebuilds them from a settings form found among
 * the owner's units or, failing that, from a compact key string. Items is a collection created
 * with this page as its owner. Key concatenates the Input code of each item's selected option, and
 * BreakDown parses such a string by matching those codes in item order. SetupKey prefixes that key
 * with Id. Setting Mode notifies DisplayModeChange subscribers.
 */
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.GreenPage.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using System;
using Dorvero.Core.MivaTra.DorveroParameter.Library;

using System.Linq;

namespace Dorvero.Core.MivaTra.GreenPage
{
    public class LogicGreenPage
    {
        public string Header { get; internal set; } = string.Empty;
        public string Id { get; internal set; } = string.Empty;
        public string Title { get; internal set; } = string.Empty;
        public int BasePris { get; internal set; } = 0;
        public int CoverageGoundPris { get; internal set; } = 0;

        public event EventHandler<DisplayModeEventArgs> DisplayModeChange;
        private DisplayMode _mode = DisplayMode.Kalkule;

        public LogicGreenPage(LogicDorveroParameter owner)
        {
            // A null owner is refused because SettingsForm and HasSettingsForm read Owner.Uint on
            // every access.
            Owner = owner ?? throw new ArgumentNullException("LogicDorveroParameter");
            Items = new GreenPageCollection(this);
        }

        protected virtual void OnDisplayModeChange(DisplayMode mode)
        {
            DisplayModeChange?.Invoke(this, new DisplayModeEventArgs(mode));
        }

        public GreenPageCollection Items {
            get;
        }

        public LogicDorveroParameter Owner
        {
            get;
        }

        public string SetupKey
        {
            get
            {
                return Id + Key;
            }
        }

        public string Key
        {
            get
            {
                string key = string.Empty;
                // Items without a selected option contribute nothing, so the selections "A", none
                // and "12" give "A12".
                foreach (GreenPageItem item in Items)
                {
                    key += item.SelectedOption?.Input;
                }

                return key;
            }
        }

        /// <summary>
        /// Livescreen Active Unit
        /// </summary>
        public ParameterUint SettingsForm
        {
            // This searches the owner's units again on every access and returns the first unit
            // whose form number is 1021 or 1132, or null when none matches.
            get => Owner.Uint.Find(x => (x.Form.Number == 1021 || x.Form.Number == 1132));
        }

        public bool HasSettingsForm
        {
            get => SettingsForm != null;
        }

        public DisplayMode Mode
        {
            get => _mode;
            set
            {
                if (!_mode.Equals(value)) _mode = value;
                // This runs on every assignment, so subscribers are notified even when the mode
                // did not change.
                OnDisplayModeChange(value);
            }
        }        

        /// <summary>
        /// Copies selections from the settings form. Call it only when HasSettingsForm is true,
        /// because SettingsForm is dereferenced without a null check.
        /// </summary>
        private void LoadSetting()
        {
            // These are the start offsets of five 64-field blocks, 65 apart: option index per
            // item, cover item number, cover value, default-text item number and default text.
            // Slot i of a block is its offset plus i, so block 1, slot 2 is field 80.
            int[] c = new int[] { 13, 78, 143, 208, 273 };
            for (int i = 0; i < 64; i++)
            {
                // In the first block slot i belongs to Items[i], so the loop stops at the end of
                // the collection.
                if (i >= Items.Count) break;
                var pl = Items[i];
                //option
                if (!string.IsNullOrEmpty(SettingsForm.Fields[c[0] + (int)i].Value))
                {                    
                    // An unparsable value gives -1 and is skipped. Otherwise the option whose
                    // Index equals the value is selected; Find yields null when no option matches,
                    // which clears the selection.
                    int optIndex = Functions.GetIntValue(SettingsForm.Fields[c[0] + (int)i].Value, -1);
                    if (optIndex >= 0)
                    {
                        pl.SelectedOption = pl.Options.Find(x => x.Index == optIndex);
                    }                    
                }
            }
            // In these blocks the slot does not name the item. Each slot pairs a 1-based item
            // number with a value: slot 0 holding item number "3" and value "500" sets the Amount
            // of Items[2]'s selected option to "500".
            for (int i = 0; i < 64; i++)
            {
                //cover amount
                if (!string.IsNullOrEmpty(SettingsForm.Fields[c[1] + (int)i].Value))
                {
                    int ifieldIndex = Functions.GetIntValue(SettingsForm.Fields[c[1] + (int)i].Value, 0);
                    // This converts the 1-based number to an index. Zero or unparsable text
                    // becomes -1, which fails the range test below, and so does a number above
                    // Items.Count.
                    if (ifieldIndex >= 0) ifieldIndex -= 1;
                    if (ifieldIndex >= 0 && ifieldIndex < Items.Count && Items[ifieldIndex].SelectedOption != null) Items[ifieldIndex].SelectedOption.Amount = SettingsForm.Fields[c[2] + (int)i].Value;
                }
                //default text
                if (!string.IsNullOrEmpty(SettingsForm.Fields[c[3] + (int)i].Value))
                {
                    // This uses the same 1-based item-number scheme, taking the fourth and fifth
                    // blocks for the default text.
                    int ifieldIndex = Functions.GetIntValue(SettingsForm.Fields[c[3] + (int)i].Value, 0);
                    if (ifieldIndex >= 0) ifieldIndex -= 1;
                    if (ifieldIndex >= 0 && ifieldIndex < Items.Count && Items[ifieldIndex].SelectedOption != null) Items[ifieldIndex].SelectedOption.TextDefault = SettingsForm.Fields[c[4] + (int)i].Value;
                }
                //amount unit
                if (!string.IsNullOrEmpty(SettingsForm.Fields[c[1] + (int)i].Value))
                {
                    // This reads the cover-number and cover-value blocks again and stores that
                    // same value in EnhedValue.
                    int ifieldIndex = Functions.GetIntValue(SettingsForm.Fields[c[1] + (int)i].Value, 0);
                    if (ifieldIndex >= 0) ifieldIndex -= 1;
                    if (ifieldIndex >= 0 && ifieldIndex < Items.Count && Items[ifieldIndex].SelectedOption != null) Items[ifieldIndex].SelectedOption.EnhedValue = SettingsForm.Fields[c[2] + (int)i].Value;
                }
            }
        }

        /// <summary>
        /// When a settings form exists, text is ignored entirely.
        /// </summary>
        public void BreakDown(string text)
        {
            if (HasSettingsForm)
            {
                LoadSetting();
            }
            else
            {
                // Null or empty text leaves all current selections unchanged.
                if (string.IsNullOrEmpty(text)) return;

                int i = 0;
                foreach (GreenPageItem item in Items)
                {
                    if (i >= text.Length) break;

                    // Options are tried in list order, and the first whose Input matches at
                    // position i wins. For text "B12", with item 1 options "A","B" and item 2
                    // options "1","12", item 1 gets "B", item 2 gets "1" because it is listed
                    // first, and "2" is left for item 3.
                    foreach (GreenPageOptionItem option in item.Options)
                    {
                        if (i >= text.Length) break;
                        // The length check keeps Substring inside text. When no option matches,
                        // the item keeps its previous selection and i stays put, so the next item
                        // is tried at the same position.
                        if (text.Length - i >= option.Input.Length && text.Substring(i, option.Input.Length) == option.Input)
                        {
                            item.SelectedOption = option;
                            i += option.Input.Length;
                            break;
                        }
                    }
                }
            }
        }
    }
}
