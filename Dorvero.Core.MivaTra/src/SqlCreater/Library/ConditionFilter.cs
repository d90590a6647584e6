using System;
using System.Collections.Generic;
using System.Linq;

using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    /// <summary>
    /// All conditions on one field word; each FilterLine is one value or range, combined with OR
    /// when included and AND when excluded.
    /// </summary>
    public class ConditionFilter
    {
        // ------------------------------
        // -- Private Varibles         --
        // ------------------------------


        private Guid _guid = Guid.NewGuid();
        private LogicSqlCreater _sqlCreater;
        private String _word;
        private Int32 _type;
        private ConditionMode _mode;
        private FilterLineCollection _filterLines;

        public Boolean _inStat;

        private Int32 _tableId;


        // ------------------------------
        // -- Public Constructor       --
        // ------------------------------


        #region Public Constructor Code


        public ConditionFilter(LogicSqlCreater sqlCreater, String word, ConditionMode mode, Int32 type)
        {
            this._sqlCreater = sqlCreater;
            this._word = word;
            this._mode = mode;
            this._type = type;
            this._filterLines = new FilterLineCollection(this);
            // -1 means no table has been resolved yet.
            this._tableId = -1;

            this.Node = new TagList();
        }


        #endregion


        // ------------------------------
        // -- Public Poperties         --
        // ------------------------------


        #region Public Property Code


        public SqlItem SqlItem { get; set; }

        /// <summary>
        /// Unique item identyfier and guid
        /// </summary>
        public Guid Guid { get { return this._guid; } }

        /// <summary>
        /// the creater parent
        /// </summary>
        public LogicSqlCreater SqlCreater { get { return this._sqlCreater; } }

        /// <summary>
        /// Node tag
        /// </summary>
        public TagList Node { get; set; }

        /// <summary>
        /// main key
        /// </summary>
        public Int32 TabelId { get { return this._tableId; } set { _tableId = value; } }

        /// <summary>
        /// main sql key word
        /// </summary>
        public String Word
        {
            get { return this._word; }
            set
            {
                if (this._word == value) return;
                this._word = value;
            }
        }

        /// <summary>
        /// the type of filter
        /// </summary>
        public Int32 Type
        {
            get { return this._type; }
            set
            {
                if (this._type == value) return;
                this._type = value;
            }
        }

        /// <summary>
        /// the filt type
        /// </summary>
        public ConditionMode ConditionMode
        {
            get { return this._mode; }
            set
            {
                if (this._mode == value) return;
                this._mode = value;
            }
        }

        /// <summary>
        /// the SubItems values
        /// </summary>
        public FilterLineCollection FilterLines { get { return this._filterLines; } }

        public Boolean InStat { get { return this._inStat; } set { this._inStat = value; } }


        #endregion
    }


    /// <summary>
    /// Ordered filter list; order decides grouping in BuildSql.
    /// </summary>
    public class ConditionFilterCollection : List<ConditionFilter>
    {
        // ------------------------------
        // -- Events           --
        // ------------------------------

        #region Events Code

        public event EventHandler<ConditionFilterEventArgs> ItemAdded;

        protected virtual void OnItemAdded(ConditionFilter item)
        {
            this.ItemAdded?.Invoke(this, new ConditionFilterEventArgs(item));
        }

        public event EventHandler<ConditionFilterEventArgs> ItemRemoved;

        protected virtual void OnItemRemoved(ConditionFilter item)
        {
            this.ItemRemoved?.Invoke(this, new ConditionFilterEventArgs(item));
        }

        #endregion

        // ------------------------------
        // -- Public Constructor       --
        // ------------------------------

        #region Public Constructor Code

        public ConditionFilterCollection(LogicSqlCreater sqlCreater) : base()
        {
            this.SqlCreater = sqlCreater ?? throw new ArgumentNullException("LogicSqlCreater");
        }

        #endregion


        // ------------------------------
        // -- Public Properties        --
        // ------------------------------


        #region Public Properties Code

        /// <summary>
        /// Checks if there is room for more data...
        /// </summary>
        public Boolean IsRoom
        {
            get
            {
                Int32 znn = 0;

                foreach (ConditionFilter item in this)
                {
                    znn += item.FilterLines.Count;
                }

                // Counts filter lines, not filters, against Values.MaxFilter.
                return znn < Values.MaxFilter;
            }
        }

        public LogicSqlCreater SqlCreater { get; private set; }


        #endregion


        // ------------------------------
        // -- Public Methodes          --
        // ------------------------------

        #region Public Methodes Code

        /// <summary>
        /// Add dorveroLvItem base and setup the SubItems
        /// </summary>
        /// <returns></returns>
        public ConditionFilter Add(String key)
        {
            return this.Add(key, 0);
        }

        /// <summary>
        /// Add dorveroLvItem base and setup the SubItems
        /// </summary>
        /// <returns></returns>
        public ConditionFilter Add(String key, Int32 tabelId)
        {
            // New filters start as Include with type 2 and no lines.
            ConditionFilter item = new ConditionFilter(this.SqlCreater, key, ConditionMode.Include, 2)
            {
                TabelId = tabelId
            };
            

            // The room check runs before adding, so the list never grows past the limit.
            if (!this.IsRoom) throw new ItemLimitException(item.ToString());

            base.Add(item);
            this.OnItemAdded(item);
            return item;
        }


        /// <summary>
        /// Add dorveroLvItem after and setup the SubItems
        /// </summary>
        /// <returns></returns>
        public ConditionFilter Add(ConditionFilter item, String key)
        {
            return this.Add(item, key, 0);
        }

        /// <summary>
        /// Add dorveroLvItem after and setup the SubItems
        /// </summary>
        /// <returns></returns>
        public ConditionFilter Add(ConditionFilter item, String key, Int32 tabelId)
        {
            Int32 index = this.IndexOf(item);
            // When the anchor item is not in the list, it appends at the end instead.
            if (index < 0) return this.Add(key, tabelId);

            ConditionFilter newFilter = new ConditionFilter(this.SqlCreater, key, ConditionMode.Include, 2)
            {
                TabelId = tabelId
            };

            if (!this.IsRoom) throw new ItemLimitException(newFilter.ToString());


            // Inserted filters get one blank line so they can be edited at once.
            newFilter.FilterLines.Add(new FilterLine(newFilter));
            
            this.Insert(index + 1, newFilter);
            this.OnItemAdded(newFilter);
            return newFilter;
        }

        /// <summary>
        /// Remove and ConditionFilter
        /// </summary>
        public new void Remove(ConditionFilter item)
        {
            if (base.Remove(item))
                this.OnItemRemoved(item);
        }

        /// <summary>
        /// Compare the last item to the selected item
        /// Add to list if word are diffrent
        /// </summary>
        /// <param name="key"></param>
        public ConditionFilter CompareKeyToLastKey(String key)
        {
            // Throws on an empty list; callers add the first filter directly.
            if (this.Last().Word.Equals(key)) return this.Last();
            else return this.Add(key);
        }

        /// <summary>
        /// Remove blank spaces
        /// </summary>
        /// <param name="aktiv"></param>
        public void Trim(FilterLine aktiv)
        {
            for (Int32 i = 0; i < this.Count; i++)
            {
                // ==> Find all
                List<FilterLine> empty = this[i].FilterLines.FindAll(x => String.IsNullOrEmpty(x.FromValue) && String.IsNullOrEmpty(x.ToValue) && x != this[i].FilterLines.Last() && x != aktiv);

                for (Int32 x = 0; x < empty.Count; x++)
                {
                    this[i].FilterLines.Remove(empty[x]);
                }
            }
        }

        /// <summary>
        /// Add a ConditionFilter if Last Is empty
        /// </summary>
        public void AddBlankEndItems()
        {
            for (Int32 i = 0; i < this.Count; i++)
            {
                // Null when a filter has no lines.
                FilterLine last = this[i].FilterLines.LastOrDefault();

                // ==> Skip if are empty
                if (last != null && String.IsNullOrEmpty(last.FromValue) && String.IsNullOrEmpty(last.ToValue)) continue;

                FilterLine item = new FilterLine(this[i]);

                // Only filters with no lines or whose last line holds a value get a new blank line, subject to the
                // limit.
                if (!this.IsRoom) throw new ItemLimitException(item.ToString());

                this[i].FilterLines.Add(item);
            }
        }


        #endregion
    }
}
