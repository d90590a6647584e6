/*
 * A FilterLine is one value or one range inside a ConditionFilter: FromValue, ToValue and an
 * Interval flag that tells BuildSql whether to write a lower and an upper bound comparison or a
 * single one. FilterLineCollection is the list each ConditionFilter owns, and its Add and Remove
 * raise ItemAdded and ItemRemoved. Those methods hide the List members with new instead of
 * overriding them. As a result the events fire only when the call is made through a
 * FilterLineCollection reference, and Insert, Clear or RemoveAt never raise them.
 */
using System;
using System.Collections.Generic;


namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    public class FilterLine
    {
        // ------------------------------
        // -- Private Variables        --
        // ------------------------------

        private ConditionFilter _conditionFilter;
        /// <summary>
        /// Holds the single value or the lower bound; SetValuesInList may give it a "?" prefix for
        /// a match comparison.
        /// </summary>
        private String _fromValue;
        /// <summary>
        /// Holds the upper bound of a range and stays empty for single values.
        /// </summary>
        private String _toValue;
        private Boolean _interval;


        // ------------------------------
        // -- Public Constructor       --
        // ------------------------------

        #region Public Constructor Code

        public FilterLine(ConditionFilter filter)
            : this(filter, false, String.Empty, String.Empty)
        { }

        public FilterLine(ConditionFilter filter, Boolean interval)
            : this(filter, interval, String.Empty, String.Empty)
        { }

        public FilterLine(ConditionFilter filter, String fromValue)
            : this(filter, false, fromValue, String.Empty)
        { }

        /// <summary>
        /// Interval is derived here: ("10", "20") gives true, while ("10", "") or ("", "20") gives
        /// false.
        /// </summary>
        public FilterLine(ConditionFilter filter, String fromValue, String toValue)
            : this(filter, !String.IsNullOrEmpty(fromValue) && !String.IsNullOrEmpty(toValue), fromValue, toValue)
        { }

        #endregion


        // ------------------------------
        // -- Public Properites        --
        // ------------------------------


        #region Public Properites Code

        /// <summary>
        /// This is a Unique Id for this item
        /// </summary>
        public Guid Guid { get; private set; } = Guid.NewGuid();

        #endregion


        // ------------------------------
        // -- Public Constructor       --
        // ------------------------------


        #region Public Constructor Code


        public FilterLine(ConditionFilter filter, Boolean interval, String fromValue, String toValue)
        {
            this._conditionFilter = filter;
            // Values are stored as given. BuildSql reads their Length with no null check, so they
            // must not be null by the time it runs.
            this._fromValue = fromValue;
            this._toValue = toValue;
            this._interval = interval;
        }


        #endregion


        // ------------------------------
        // -- Public Poperties         --
        // ------------------------------


        #region Public Property Code


        public ConditionFilter ConditionFilter { get { return this._conditionFilter; } }

        /// <summary>
        /// Setters return early on an equal value, and no change event is raised in either case.
        /// </summary>
        public Boolean Interval { get { return this._interval; } set { if (this._interval == value) return; this._interval = value; } }
        public String FromValue
        {
            get { return this._fromValue; }
            set
            {
                if (this._fromValue == value) return;
                this._fromValue = value;
            }
        }
        public String ToValue
        {
            get { return this._toValue; }
            set
            {
                if (this._toValue == value) return;
                this._toValue = value;
            }
        }


        #endregion
    }

    public class FilterLineCollection : List<FilterLine>
    {
        // ------------------------------
        // -- Private Variables        --
        // ------------------------------


        private ConditionFilter _condition;


        // ------------------------------
        // -- Public Constructor       --
        // ------------------------------


        #region Public Constructor Code

        public FilterLineCollection(ConditionFilter condition) : base()
        {
            // Every collection is tied to one ConditionFilter, and null is rejected here.
            this._condition = condition ?? throw new ArgumentNullException("ConditionFilter");
        }

        #endregion


        // ------------------------------
        // -- Events                   --
        // ------------------------------


        #region Events Code


        public event EventHandler<FilterLineEventArgs> ItemAdded;

        protected virtual void OnItemAdded(FilterLine item)
        {
            this.ItemAdded?.Invoke(this, new FilterLineEventArgs(item));
        }

        public event EventHandler<FilterLineEventArgs> ItemRemoved;

        protected virtual void OnItemRemoved(FilterLine item)
        {
            this.ItemRemoved?.Invoke(this, new FilterLineEventArgs(item));
        }


        #endregion


        // ------------------------------
        // -- Public Properites        --
        // ------------------------------


        #region Public Properites Code


        public ConditionFilter Condition { get { return this._condition; } }


        #endregion


        // ------------------------------
        // -- Public Methodes          --
        // ------------------------------


        #region Public Methodes Code

        /// <summary>
        /// Add And SubItem
        /// </summary>
        /// <param name="item"></param>
        public new void Add(FilterLine item)
        {
            base.Add(item);
            // The event fires after the line is in the list, so handlers already see it counted.
            this.OnItemAdded(item);
        }

        /// <summary>
        /// Remove an SubItem
        /// </summary>
        /// <param name="item"></param>
        public new void Remove(FilterLine item)
        {
            // List.Remove returns false for a line that is not in the list, and then no event is
            // raised.
            if (base.Remove(item))
                this.OnItemRemoved(item);
        }


        #endregion
    }
}
