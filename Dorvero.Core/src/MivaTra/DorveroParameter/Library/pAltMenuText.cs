using Dorvero.Core.Constants;
using System;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// Represents a text from the AltMenu
    /// </summary>
    public class pAltMenuText
    {
        #region Variables

        /// <summary>
        /// The page position within the dorvero value string
        /// </summary>
        private int Page;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Initializes a new AltMenu Item Text
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="iPage">The page position within the dorvero value string.</param>
        public pAltMenuText(string value, int iPage)
        {
            Value = value; Page = iPage;
            ParentPage = iPage;
            if (value == "null" || string.IsNullOrEmpty(value))
            {
                return;
            }
            var start = value[0];
            if (start == '0')
            {
                Text = value.Substring(1);
            }
            else if(start == '1')
            {
                id = Functions.GetIntValue(value.Substring(1), 0);
            }
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the text value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }

        public string Text
        {
            get;
            private set;
        }

        public int ParentPage
        {
            get;
            private set;
        }

        public int id
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the Text type as an integer.
        /// </summary>
        /// <value>The type.</value>
        public int Type { get { return Functions.GetIntValue(Value.Substring(0, 1), 0); } }

        /// <summary>
        /// Gets the transaction (without function key).
        /// </summary>
        /// <value>The tran.</value>
        public string Tran
        { get { if (Value.Length < 5) { return string.Empty; } return Value.Substring(1, 4); } }

        /// <summary>
        /// Gets the quick tran.
        /// </summary>
        /// <value>The quick tran.</value>
        public string QuickTran
        { get { return Tran + Key; } }

        /// <summary>
        /// Gets the function key.
        /// </summary>
        /// <value>The key.</value>
        public string Key
        {
            get
            {
                string[] data = Value.Split(Convert.ToChar(Page));
                if (data.Count() > 1 && data[0].Length >= 5)
                {
                    return data[0].Substring(5);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get
            {
                string[] data = Value.Split(Convert.ToChar(Page));
                if (data.Count() > 1)
                {
                    return data[1];
                }
                else if (Value.Length > 5)
                {
                    return Value.Substring(5);
                }
                return Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="pAltMenuText"/> has options.
        /// </summary>
        /// <value><c>true</c> if this instance has options; otherwise, <c>false</c>.</value>
        public bool HasOption
        { get { return !string.IsNullOrEmpty(Value); } }
        #endregion Properties
    }
}
