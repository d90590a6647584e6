/*
 * Holds one form button's label, tip, action and link, parsed from a delimited record or given
 * directly, and tracks whether it is enabled, visible and where it is placed. Changes made through
 * the Enable setter, SetDisplayIndex and SetVisible raise the matching event only when the value
 * really changes. UpdateData and Reset write state without going through those setters.
 */
using Dorvero.Core.Constants;
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ParameterButton
    {
        public event EventHandler<EnableStateChangeEventArgs> EnableStateChange;
        protected virtual void OnEnableStateChange(bool state)
        {
            EnableStateChange?.Invoke(this, new EnableStateChangeEventArgs(state));
        }
        public event EventHandler<DisplayIndexChangeEventArgs> DisplayIndexChange;
        protected virtual void OnDisplayIndexChange(int index)
        {
            DisplayIndexChange?.Invoke(this, new DisplayIndexChangeEventArgs(index));
        }
        public event EventHandler<VisibleStateChangeEventArgs> VisibleStateChange;
        protected virtual void OnVisibleStateChange(bool visible)
        {
            VisibleStateChange?.Invoke(this, new VisibleStateChangeEventArgs(visible));
        }

        private bool _enable;
        public object Obj { get; set; }
        /// <summary>
        /// Splits the record on the character with code 4. At least four fields must be present, or
        /// the array constructor throws.
        /// </summary>
        public ParameterButton(string p) : this(p.Split(Convert.ToChar(4)))
        {
        }

        /// <summary>
        /// Field 1 is the tip, and each code-5 character in it becomes a line break before
        /// conversion. Field 2 is the action, taken raw, and field 3 is the enable id. The web link
        /// is always empty on this path.
        /// </summary>
        public ParameterButton(string[] values) : this(
                Dorvero.Core.Constants.Functions.ConvertDorveroString(values[0]),
                Dorvero.Core.Constants.Functions.ConvertDorveroString(values[1].Replace(Convert.ToChar(5).ToString(), Environment.NewLine)),
                values[2],
                Functions.GetIntValue(values[3], 0),
                String.Empty)
        {

        }

        public ParameterButton(string label, string tip, string action, int enable, string link)
        {
            Label = label;
            Tip = tip;
            Action = action;
            EnableId = enable;
            // EnableId 0 or 2 starts the button enabled; any other id, such as 1 or 3, starts it
            // disabled.
            if (EnableId == 0 || EnableId == 2)
                _enable = true;
            else
                _enable = false;
            // Keeps the enable state as first loaded, so later calls to the Enable setter never
            // alter it.
            LoadedEnableState = _enable;
            WebLink = link;
            CallAction = true;
            Visible = true;
        }

        public ParameterButton(string label, string action) : this(label, string.Empty, action, 0, string.Empty)
        {

        }
        public string Label { get; private set; }
        public string Tip { get; private set; }
        public string Action { get; private set; }
        public int EnableId { get; private set; }
        public bool CallAction { get; private set; }
        /// <summary>
        /// "lookupId;objectid;mebountdKey"
        /// </summary>
        public string WebLink { get; private set; }

        public bool Visible { get; private set; }

        public int DisplayIndex { get; private set; }

        public bool LoadedEnableState { get; }
        public bool Enable
        {
            get => _enable;
            set
            {
                // Setting the same value returns early, so EnableStateChange fires only on a real
                // flip.
                if (_enable == value)
                    return;
                _enable = value;
                OnEnableStateChange(value);
            }
        }
        internal void SetDisplayIndex(int i)
        {
            if (DisplayIndex == i)
                return;
            DisplayIndex = i;
            OnDisplayIndexChange(i);
        }

        internal void SetVisible(bool visible)
        {
            if (Visible == visible)
                return;
            Visible = visible;
            OnVisibleStateChange(Visible);
        }

        /// <summary>
        /// Enable goes through its setter, so EnableStateChange can fire here. Visible and
        /// DisplayIndex are assigned directly and raise no event.
        /// </summary>
        internal void UpdateData(ParameterButton item)
        {
            Label = item.Label;
            Tip = item.Tip;
            Action = item.Action;
            EnableId = item.EnableId;
            Enable = item.Enable;
            CallAction = item.CallAction;
            WebLink = item.WebLink;
            Visible = item.Visible;
            DisplayIndex = item.DisplayIndex;
        }

        /// <summary>
        /// Writes the fields directly, so no VisibleStateChange or DisplayIndexChange event is
        /// raised.
        /// </summary>
        internal void Reset()
        {
            Visible = false;
            DisplayIndex = 0;
        }
    }
}
