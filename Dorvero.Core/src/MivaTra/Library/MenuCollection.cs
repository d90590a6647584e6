/*
 * Holds the menu entries for a `LogicMivaTra` source and answers lookups by transaction code,
 * layout and control values. The central method is `GetMenuByCtrl`. It matches entries against a
 * control's class, table, group and section, where `int.MinValue` acts as a wildcard. In lookup
 * mode the matches start disabled, and only those whose condition the source returns are enabled.
 * `GetMenuItems` and `GetMenuItemByField` build or pick the control and delegate to it.
 * `BaseMenuItem` finds an entry by code or layout and can build a detached one when none exists.
 */
namespace Dorvero.Core.MivaTra.Library
{
    using Constants;
    using Config;
    using DorveroParameter.Library;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class MenuCollection : List<ParameterMenuItem>
    {
        public MenuCollection(LogicMivaTra mivaTra, List<ParameterMenuItem> collection)
        {

            _mivaTra = mivaTra ?? throw new ArgumentNullException(nameof(LogicMivaTra));
            AddRange(collection);
        }

        private LogicConfig ConfigLogic { get; } = LogicConfig.GetInstance();

        public event EventHandler<ParameterMenuItemEventArgs> LastUsedItemUpdated;
        /// <summary>
        /// Raises the LastUsedItemUpdated Event.
        /// </summary>
        /// <param name="item">Gets the last used item.</param>
        protected virtual void OnLastUsedItemUpdated(ParameterMenuItem item)
        {
            LastUsedItemUpdated?.Invoke(this, new ParameterMenuItemEventArgs(item));
        }

        private LogicMivaTra _mivaTra;
        public LogicMivaTra MivaTra
        {
            get { return _mivaTra; }
        }
        
        private ParameterMenuItem _lastUsedItem;
        /// <summary>
        /// The event fires only when the new value differs from the current one, so setting the
        /// same item again raises nothing.
        /// </summary>
        public ParameterMenuItem LastUsedItem
        {
            get { return _lastUsedItem; }
            set
            {
                if (_lastUsedItem != value)
                {
                    _lastUsedItem = value;
                    OnLastUsedItemUpdated(_lastUsedItem);
                }
            }
        }

        /// <summary>
        /// Only entries with a non-blank `Tran` and a `C` of at least 33 are used by
        /// `GetMenuByCtrl`. Layout and code lookups search the whole list.
        /// </summary>
        public List<ParameterMenuItem> Items
        {
            get { return FindAll(x => !string.IsNullOrWhiteSpace(x.Tran) && x.C >= 33); }
        }

        /// <summary>
        /// An "SB01" entry's layout takes precedence. Otherwise the fallback depends on the
        /// switches, and `PLAN` is checked last, so it wins over `ROCE` when both are non-zero.
        /// </summary>
        public string SchedulingBoardLoadFormId
        {
            get
            {
                ParameterMenuItem mi = BaseMenuItem("SB01");
                if (mi != null)
                    return Functions.ConvertFormId(mi.Layout);

                string formId = "d607";

                if (ConfigLogic.switches.ROCE != 0)
                    formId = "d608";

                if (ConfigLogic.switches.PLAN != 0)
                    formId = "D607";

                return formId;
            }
        }

        public bool IsSchedulingBoardEnabled
        {
            get { return LayoutLocated(SchedulingBoardLoadFormId); }
        }

        public bool LayoutLocated(string layout)
        {
            if (Find(x => x.Layout.Equals(Functions.ConvertFormId(layout))) != null)
                return true;

            return false;
        }

        public bool TranLocated(string tran)
        {
            if (Find(x => x.Tran.Equals(tran)) != null)
                return true;

            return false;
        }

        /// <summary>
        /// Each control value is read as an integer, with `int.MinValue` as the fallback, and that
        /// value means "no constraint". For the class, though, only an entry's missing class is a
        /// wildcard; a missing control class does not match an entry that has a class.
        /// </summary>
        public List<ParameterMenuItem> GetMenuByCtrl(string value, pCtrl ctrl, bool lookUp)
        {
            List<ParameterMenuItem> mTmp = new List<ParameterMenuItem>();

            int intClass = Functions.GetIntValue(ctrl.Class, int.MinValue);
            int intGroup = Functions.GetIntValue(ctrl.Group, int.MinValue);
            int intTable = Functions.GetIntValue(ctrl.Table, int.MinValue);
            int intSec = Functions.GetIntValue(ctrl.Sec, int.MinValue);

            foreach (var t in Items)
            {
                if (t.Layout == 0 || t.C == 0)
                    continue;

                int inttmpClass = Functions.GetIntValue(t.Class, int.MinValue);
                if (inttmpClass != intClass && inttmpClass != int.MinValue)
                    continue;

                int inttmpTable = Functions.GetIntValue(t.Table, int.MinValue);
                // Table values 1 and 11 are treated as equivalent in either direction before
                // comparing.
                if (intTable == 1 && inttmpTable == 11)
                    inttmpTable = 1;

                if (intTable == 11 && inttmpTable == 1)
                    inttmpTable = 11;

                if (inttmpTable != intTable && intTable != int.MinValue && inttmpTable != int.MinValue)
                    continue;

                // When group 1 and 11 were equated, `vztable` is set and the section comparison
                // below is skipped.
                bool vztable = false;
                int inttmpGroup = Functions.GetIntValue(t.Group, int.MinValue);
                if (intGroup == 1 && inttmpGroup == 11)
                {
                    inttmpGroup = 1;
                    vztable = true;
                }
                if (intGroup == 11 && inttmpGroup == 1)
                {
                    inttmpGroup = 11;
                    vztable = true;
                }

                if (inttmpGroup != intGroup && intGroup != int.MinValue && inttmpGroup != int.MinValue)
                    continue;

                if (!vztable)
                {
                    int inttmpSec = Functions.GetIntValue(t.Sec, int.MinValue);
                    if (inttmpSec != intSec && inttmpSec != int.MinValue && intSec != int.MinValue)
                        continue;
                }

                mTmp.Add(new ParameterMenuItem(t));
                if (!lookUp)
                    continue;

                // In lookup mode each match starts disabled. Because `Enabled` was just set to
                // false, `Visible` comes out false exactly when `Group` is blank.
                mTmp.Last().Enabled = false;
                mTmp.Last().Visible = mTmp.Last().Enabled.Equals(false) && string.IsNullOrWhiteSpace(mTmp.Last().Group) ? false : true;
            }

            if (mTmp.Count() == 0 || !lookUp)
                return mTmp;

            // For each condition the source returns, only the first match with that `Condition` is
            // enabled.
            foreach (pCond pc in MivaTra.GetMenuCondtions(value, ctrl.Value, mTmp).CondValue)
            {
                ParameterMenuItem ci = mTmp.Find(x => x.Condition.Equals(pc.Condition));
                if (ci != null)
                    ci.Enabled = true;
            }

            return mTmp;
        }

        public ParameterMenuItem BaseMenuItem(string tran)
        {
            return BaseMenuItem(tran, string.Empty);
        }

        public ParameterMenuItem BaseMenuItem(int tran)
        {
            return BaseMenuItem(tran, string.Empty);
        }

        /// <summary>
        /// The layout is tried first. Failing that, it is converted to a transaction code and
        /// searched by code. With an empty title, a miss returns null.
        /// </summary>
        public ParameterMenuItem BaseMenuItem(int layout, string title)
        {
            var item = Find(x => x.Layout.Equals(layout));
            if (item != null)
                return item;

            return BaseMenuItem(Functions.ConvertFormId(layout), title);
        }

        /// <summary>
        /// The code comparison ignores case. On a miss with a non-empty title, a new upper-cased
        /// entry flagged `AutoGen` is returned but not added to the collection.
        /// </summary>
        public ParameterMenuItem BaseMenuItem(string tran, string title)
        {
            var item = Find(x => x.Tran.ToUpper().Equals(tran.ToUpper()));
            if (item != null || string.IsNullOrEmpty(title))
                return item;

            item = new ParameterMenuItem
            {
                Tran = tran.ToUpper(),
                Layout = Functions.ConvertFormId(tran.ToUpper()),
                Label = title,
                Par = 6,
                AutoGen = true
            };
            return item;
        }

        public List<ParameterMenuItem> GetMenuItems(string keyWord, string ctrl)
        {
            return GetMenuItems(keyWord, ctrl, false);
        }

        public List<ParameterMenuItem> GetMenuItems(string keyWord, string ctrl, bool lookUp)
        {
            // The control string is split on commas to build the `pCtrl`.
            return GetMenuByCtrl(keyWord, new pCtrl(ctrl.Split(',')), lookUp);
        }

        /// <summary>
        /// `KeyFunction` and `AltParam` are 1-based indexes into `ctrl`; e.g. `KeyFunction` 2 reads
        /// `ctrl[1]`. A `KeyFunction` of 0 returns null rather than an empty list.
        /// </summary>
        public List<ParameterMenuItem> GetMenuItemByField(ParameterField field, List<pCtrl> ctrl, bool lookUp = false)
        {
            if (field.KeyFunction == 0)
                return null;

            var retMenu = GetMenuByCtrl(field.DorveroKeyValue, ctrl[field.KeyFunction - 1], lookUp);
            // When `Altenative` is 1, matches for the alternative control are appended unless an
            // entry with the same `Condition` is already present.
            if (field.Altenative == 1)
            {
                foreach (var mTmp in GetMenuByCtrl(field.DorveroValue, ctrl[field.AltParam - 1], lookUp))
                {
                    if (retMenu.Find(x => x.Condition.Equals(mTmp.Condition)) == null)
                        retMenu.Add(mTmp);
                }
            }

            return retMenu;
        }
    }
}
