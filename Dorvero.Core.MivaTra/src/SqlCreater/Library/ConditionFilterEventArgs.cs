/*
 * Small holders for data passed with condition filter events, each set once in its constructor and
 * read-only outside. ConditionFilterEventArgs is the only one derived from EventArgs, and
 * ConditionFilterCollection raises it when a filter is added or removed. The other two carry just
 * a ConditionMode or a string.
 */
using System;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    public class ConditionFilterConditionModeEventsArgs
    {
        // ------------------------------
        // -- Public Properites        --
        // ------------------------------


        #region Public Properites Code


        public ConditionMode Mode { get; private set; }


        #endregion


        // ------------------------------
        // -- Public Constructor       --
        // ------------------------------


        #region Public Constructor Code


        public ConditionFilterConditionModeEventsArgs(ConditionMode mode)
        {
            this.Mode = mode;
        }


        #endregion
    }

    public class ConditionFilterEventArgs : EventArgs
    {
        #region Public Properties Code

        /// <summary>
        /// This is the filter instance that was added to or removed from the collection.
        /// </summary>
        public ConditionFilter Item { get; private set; }

        #endregion

        #region Public Constructor Code

        public ConditionFilterEventArgs(ConditionFilter item)
        {
            this.Item = item;
        }

        #endregion
    }

    /// <summary>
    /// Holds only the string given to its constructor.
    /// </summary>
    public class ConditionFilterTextEventArgs
    {
        // ------------------------------
        // -- Public Properites        --
        // ------------------------------


        #region Public Properites Code


        public String Value { get; private set; }


        #endregion


        // ------------------------------
        // -- Public Constructor       --
        // ------------------------------


        #region Public Constructor Code


        public ConditionFilterTextEventArgs(String value)
        {
            this.Value = value;
        }


        #endregion
    }
}
