using Dorvero.Core.Constants;
using System;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// Represents a Request Action Button
    /// </summary>
    public class ParameterButton
    {
        #region Variables

        /// <summary>
        /// The enable state on the button
        /// </summary>
        private bool _enable;
        #endregion

        #region Constructor

        /// <summary>
        /// INitializes a new Parameter Button Item.
        /// </summary>
        /// <param name="p">The dorvero encoded button string. End of the line and the beginning of the line <br /> must not be encoded.</param>
        public ParameterButton(string p) : this(p.Split(Convert.ToChar(4)))
        { }

        /// <summary>
        /// Initializes a new Parameter Button Item from the dorvero encoded string split by the specified separator.
        /// </summary>
        /// <param name="values">The values.</param>
        public ParameterButton(string[] values) : this(Functions.ConvertDorveroString(values[0]), Functions.ConvertDorveroString(values[1].Replace(Convert.ToChar(5).ToString(), Environment.NewLine)), values[2], Functions.GetIntValue(values[3], 0), string.Empty)
        { }

        /// <summary>
        /// Initializes a new Parameter Button Item.
        /// </summary>
        /// <param name="label">The button's label.</param>
        /// <param name="tip">The ToolTip text of the button.</param>
        /// <param name="action">The surface action for the button <br /> for example: V51V / V52V / PS04 </param>
        /// <param name="enable">
        /// Shows wether the button shall be shown as:
        /// <ul>
        /// <li> 0 = Enable </li>
        /// <li> 3 = Disable </li>
        /// </ul>
        /// </param>
        /// <param name="link">Additional Web Link addressable to the button.</param>
        public ParameterButton(string label, string tip, string action, int enable, string link)
        {
            this.Label = label;
            this.Tip = tip;
            this.Action = action;
            this.EnableId = enable;
            if (this.EnableId == 0 || this.EnableId == 2) { this._enable = true; } else { this._enable = false; }
            LoadedEnableState = this._enable;
            this.WebLink = link;
            this.CallAction = true;
            this.Visible = true;
        }

        /// <summary>
        /// Initializes a new Parameter Button Item.
        /// </summary>
        /// <param name="label">The button's label.</param>
        /// <param name="action">The surface action for the button <br /> for example: V51V / V52V / PS04 </param>
        public ParameterButton(string label, string action) : this(label, string.Empty, action, 0, string.Empty)
        { }

        #endregion

        #region Events

        #region EnableStateChange

        /// <summary>
        /// Indicates that the state of the button has changed
        /// </summary>
        public event EventHandler<EnableStateChangeEventArgs> EnableStateChange;

        /// <summary>
        /// Raises the <see cref="EnableStateChange"/> event.
        /// </summary>
        /// <param name="state">The state.</param>
        protected virtual void OnEnableStateChange(bool state)
        {
            EnableStateChange?.Invoke(this, new EnableStateChangeEventArgs(state));
        }
        #endregion

        #region DisplayIndexChange

        /// <summary>
        /// Indicates that the display index of the button has changed
        /// </summary>
        public event EventHandler<DisplayIndexChangeEventArgs> DisplayIndexChange;

        /// <summary>
        /// Raises the <see cref="DisplayIndexChange"/> event.
        /// </summary>
        /// <param name="index">The index.</param>
        protected virtual void OnDisplayIndexChange(int index)
        {
            DisplayIndexChange?.Invoke(this, new DisplayIndexChangeEventArgs(index));
        }
        #endregion

        #region VisibleStateChange

        /// <summary>
        /// Indicates that the state of the visible state has changed
        /// </summary>
        public event EventHandler<VisibleStateChangeEventArgs> VisibleStateChange;

        /// <summary>
        /// Raises the <see cref="VisibleStateChange"/> event.
        /// </summary>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        protected virtual void OnVisibleStateChange(bool visible)
        {
            VisibleStateChange?.Invoke(this, new VisibleStateChangeEventArgs(visible));
        }
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Holds the data object
        /// </summary>
        public object Obj { get; set; }

        /// <summary>
        /// Gets the label.
        /// </summary>
        /// <value>The label.</value>
        public string Label { get; private set; }

        /// <summary>
        /// Gets the tip.
        /// </summary>
        /// <value>The tip.</value>
        public string Tip { get; private set; }

        /// <summary>
        /// Gets the surface action.
        /// </summary>
        /// <value>The action.</value>
        public string Action { get; private set; }

        /// <summary>
        /// Gets the enable id.
        /// </summary>
        /// <value>The enable id.</value>
        public int EnableId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ParameterButton"/> should trigger an action.
        /// </summary>
        /// <value><c>true</c> if call action; otherwise, <c>false</c>.</value>
        public bool CallAction { get; private set; }

        /// <summary>
        /// Gets the web link.
        /// </summary>
        /// <value>The web link.</value>
        public string WebLink { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ParameterButton"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible { get; private set; }

        /// <summary>
        /// Gets the index of the display.
        /// </summary>
        /// <value>The index of the display.</value>
        public int DisplayIndex { get; private set; }

        /// <summary>
        /// Returns the loaded state of the button
        /// </summary>
        public bool LoadedEnableState { get; }

        /// <summary>
        /// Gets the enable state of the button.
        /// </summary>
        /// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
        public bool Enable
        {
            get
            {
                return _enable;
            }
            set
            {
                if (this._enable == value)
                {
                    return;
                }

                _enable = value;
                OnEnableStateChange(value);
            }
        }
        #endregion

        #region Methods

        internal void SetDisplayIndex(int i)
        {
            if (DisplayIndex != i)
            {
                DisplayIndex = i;
                OnDisplayIndexChange(i);
            }
        }

        internal void SetVisible(bool visible)
        {
            if (Visible != visible)
            {
                Visible = visible;
                OnVisibleStateChange(Visible);
            }
        }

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

        internal void Reset()
        {
            Visible = false;
            DisplayIndex = 0;
        }
        #endregion
    }
}
