/*
 * Holders for data passed with filter line events; each class keeps one value given to its
 * constructor and exposes it through a private setter. FilterLineCollection sends
 * FilterLineEventArgs when a line is added or removed. The interval and value classes carry a
 * Boolean flag or a string. None of them derives from EventArgs.
 */
using System;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    public class FilterLineEventArgs
    {
        // ------------------------------
        // -- Public Properites        --
        // ------------------------------


        #region Public Properites Code


        public FilterLine Item { get; private set; }


        #endregion


        // ------------------------------
        // -- Public Constructor       --
        // ------------------------------


        #region Public Constructor Code


        public FilterLineEventArgs(FilterLine item)
        {
            // This is the line instance itself, so handlers can read or change its values and
            // reach its owning ConditionFilter.
            this.Item = item;
        }


        #endregion
    }

    public class FilterLineIntervalEventArgs
    {
        // ------------------------------
        // -- Public Properites        --
        // ------------------------------


        #region Public Properites Code


        public Boolean State { get; private set; }


        #endregion


        // ------------------------------
        // -- Public Constructor       --
        // ------------------------------


        #region Public Constructor Code


        public FilterLineIntervalEventArgs(Boolean state)
        {
            this.State = state;
        }


        #endregion
    }

    public class FilterLineValueEventArgs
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


        public FilterLineValueEventArgs(String value)
        {
            this.Value = value;
        }


        #endregion
    }
}
