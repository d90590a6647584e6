using Dorvero.Core.Config;
using Dorvero.Core.Constants;
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// Represents a DORVERO MenuDisplay.
    /// </summary>
    public class ParameterMenuItem
    {
        #region Variables

        /// <summary>
        /// True if the menu is auto-generated or false otherwise.
        /// </summary>
        private bool _autoGen;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterMenuItem" /> class.
        /// </summary>
        public ParameterMenuItem()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterMenuItem" /> class.
        /// </summary>
        /// <param name="p">The p.</param>
        public ParameterMenuItem(string p)
        { string[] values = p.Split('\t'); int position = 0; foreach (string value in values) { switch (position) { case 0: this.Tran = value; break; case 1: this.C = value.Length > 0 ? value[0] : Convert.ToChar(0); break; case 2: this.Layout = Functions.GetIntValue(value, 0); break; case 3: this.Label = value; break; case 4: this.Split = Functions.GetIntValue(value, 0); break; case 5: this.Class = value.Trim(); break; case 6: this.Group = value.Trim(); break; case 7: this.Table = value.Trim(); break; case 8: this.Sec = value.Trim(); break; case 9: this.Par = Functions.GetIntValue(value, 0); break; case 10: this.Nip = Functions.GetIntValue(value, 0); break; case 11: this.Condition = Functions.GetIntValue(value, 0); break; } position++; } this.Visible = true; _autoGen = false; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterMenuItem" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        public ParameterMenuItem(ParameterMenuItem item)
        {
            this.Tran = item.Tran;
            this.C = item.C;
            this.Layout = item.Layout;
            this.Label = item.Label;
            this.Split = item.Split;
            this.Class = item.Class;
            this.Group = item.Group;
            this.Table = item.Table;
            this.Sec = item.Sec;
            this.Par = item.Par;
            this.Nip = item.Nip;
            this.Condition = item.Condition;
            this.Visible = item.Visible;
            this.Enabled = item.Enabled;
            _autoGen = item.AutoGen;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the Menu Transaction.
        /// </summary>
        /// <value>The tran.</value>
        public string Tran { get; set; }

        /// <summary>
        /// Gets or sets the c.
        /// </summary>
        /// <value>The c.</value>
        public char C { get; set; }

        /// <summary>
        /// Gets or sets the layout.
        /// </summary>
        /// <value>The layout.</value>
        public int Layout { get; set; }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the split.
        /// </summary>
        /// <value>The split.</value>
        public int Split { get; set; }

        /// <summary>
        /// Gets or sets the property class.
        /// </summary>
        /// <value>The class.</value>
        public string Class { get; set; }

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        /// <value>The group.</value>
        public string Group { get; set; }

        /// <summary>
        /// Gets or sets the table.
        /// </summary>
        /// <value>The table.</value>
        public string Table { get; set; }

        /// <summary>
        /// Gets or sets the sec.
        /// </summary>
        /// <value>The sec.</value>
        public string Sec { get; set; }

        /// <summary>
        /// Gets or sets the par.
        /// </summary>
        /// <value>The par.</value>
        public int Par { get; set; }

        /// <summary>
        /// Gets or sets the nip.
        /// </summary>
        /// <value>The nip.</value>
        public int Nip { get; set; }

        /// <summary>
        /// Gets or sets the condition.
        /// </summary>
        /// <value>The condition.</value>
        public int Condition { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ParameterMenuItem" /> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ParameterMenuItem" /> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible { get; set; }

        /// <summary>
        /// Gets the logic configuration.
        /// </summary>
        /// <value>The logic config.</value>
        private LogicConfig Config { get; } = LogicConfig.GetInstance();

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return Text;
        }

        public string Ctrl
        {
            get { return string.Format("K({0},{1},{2},{3})", this.Table, this.Group, this.Class, this.Sec); }
        }

        public string Text
        {
            get
            {
                if (this.Config.switches.MENU != 0 && !string.IsNullOrWhiteSpace(Tran))
                {
                    return "[" + this.Tran + "] " + this.Label;
                }
                else
                {
                    return this.Label ?? "";
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [auto generate].
        /// </summary>
        /// <value><c>true</c> if [auto generate]; otherwise, <c>false</c>.</value>
        public bool AutoGen { get { return _autoGen; } set { _autoGen = value; } }

        #endregion Methods
    }
}
