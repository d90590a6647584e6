/*
 * Wraps the menu entries loaded through LogicMivaTra and selects those that fit a control.
 * GetMenuByCtrl compares parsed class, group, table and section numbers. In lookup mode it returns
 * matches disabled, then enables those whose Condition appears among the conditions LogicMivaTra
 * returns for them. GetMenuItems and GetMenuItemByField feed it pCtrl values, the BaseMenuItem
 * overloads look entries up by Tran or Layout, and LastUsedItem raises LastUsedItemUpdated
 * whenever it changes.
 */
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using static Dorvero.Core.Constants.Functions;

namespace Dorvero.Core.MivaTra.Library {
    public class MenuCollection : List<ParameterMenuItem> {
        private LogicMivaTra _mivaTra;
        private ParameterMenuItem _lastUsedItem;

        public event EventHandler<ParameterMenuItemEventArgs> LastUsedItemUpdated;

        protected virtual void OnLastUsedItemUpdated(ParameterMenuItem item) {
            LastUsedItemUpdated?.Invoke(this, new ParameterMenuItemEventArgs(item));
        }
        public MenuCollection(LogicMivaTra mivaTra, List<ParameterMenuItem> collection) {
            // A null LogicMivaTra throws ArgumentNullException; the given entries are appended as
            // they are, with no duplicate check.
            _mivaTra = mivaTra ?? throw new ArgumentNullException("LogicMivaTra");
            AddRange(collection);
        }

        public LogicMivaTra MivaTra {
            get {
                return _mivaTra;
            }
        }
        public ParameterMenuItem LastUsedItem {
            get {
                return _lastUsedItem;
            }
            set {
                // The event fires only when the value changes, so assigning the same item twice
                // raises it once.
                if (_lastUsedItem != value) {
                    _lastUsedItem = value;
                    OnLastUsedItemUpdated(_lastUsedItem);
                }
            }
        }
        public List<ParameterMenuItem> Items {
            // Only entries with a non-blank Tran and a C value of at least '!' take part in menu
            // matching.
            get { return FindAll(x => string.IsNullOrWhiteSpace(x.Tran) == false && x.C >= '!'); }
        }
        public bool TranLocated(string tran) {
            // Matching here is exact and case-sensitive, unlike the upper-cased comparison in
            // BaseMenuItem.
            ParameterMenuItem item = Find(x => x.Tran != null && x.Tran.Equals(tran));
            if (item != null) { return true; }
            return false;
        }
        public List<ParameterMenuItem> GetMenuByCtrl(string value, pCtrl ctrl, bool lookUp) { 
            List<ParameterMenuItem> result = new List<ParameterMenuItem>();
            // int.MinValue is the fallback passed to GetIntValue. Below, a group, table or section
            // at that value on either side is not compared, but class always is.
            int ctrlClass = GetIntValue(ctrl.Class, int.MinValue);
            int ctrlGroup = GetIntValue(ctrl.Group, int.MinValue);
            int ctrlTable = GetIntValue(ctrl.Table, int.MinValue);
            int ctrlSec = GetIntValue(ctrl.Sec, int.MinValue);
            foreach (ParameterMenuItem itmp in Items) {
                if (itmp.Layout == 0) { continue; }
                if (itmp.C == 0) { continue; }
                int itmpClass = GetIntValue(itmp.Class, int.MinValue);
                if (itmpClass != ctrlClass) { continue; }
                int itmpGroup = GetIntValue(itmp.Group, int.MinValue);
                // Groups 1 and 11 count as the same, so a ctrl group of 1 matches an item in group
                // 11.
                if (ctrlGroup == 1 && itmpGroup == 11) { itmpGroup = 1; }
                if (ctrlGroup == 11 && itmpGroup == 1) { itmpGroup = 11; }
                if (itmpGroup != ctrlGroup && ctrlGroup != int.MinValue && itmpGroup != int.MinValue) { continue; }
                bool isGrpSel = false;
                int itmpTable = GetIntValue(itmp.Table, int.MinValue);
                // Tables 1 and 11 likewise match each other, and such a match skips the section
                // test.
                if (ctrlTable == 1 && itmpTable == 11) { itmpTable = 1; isGrpSel = true; }
                if (ctrlTable == 11 && itmpTable == 1) { itmpTable = 11; isGrpSel = true; }
                if (itmpTable != ctrlTable && ctrlTable != int.MinValue && itmpTable != int.MinValue) { continue; }
                if (!isGrpSel) {
                    int itmpSec = GetIntValue(itmp.Sec, int.MinValue);
                    if (itmpSec != ctrlSec && itmpSec != int.MinValue && ctrlSec != int.MinValue) { continue; }
                }
                result.Add(new ParameterMenuItem(itmp));
                if (lookUp) {
                    result.Last().Enabled = false;
                    // Enabled was just set to false, so Visible ends up true only when the item's
                    // Group is not blank, and the later enabling step leaves Visible unchanged.
                    result.Last().Visible = !(result.Last().Enabled.Equals(false) && string.IsNullOrWhiteSpace(result.Last().Group));
                }
            }
            // Without lookup, or with no match, LogicMivaTra is never called.
            if (result.Count() == 0 || !lookUp) {
                return result;
            }
            LogicDorveroParameter dorveroParameter = MivaTra.GetMenuCondtions(value, ctrl.Value, result);
            foreach (pCond pc in dorveroParameter.CondValue) {
                // For each returned condition, only the first result with a matching Condition is
                // enabled.
                ParameterMenuItem item = result.Find(x => x.Condition.Equals(pc.Condition));
                if (item != null) {
                    item.Enabled = true;
                }
            }
            return result;
        }
        public ParameterMenuItem BaseMenuItem(string tran) {
            return BaseMenuItem(tran, string.Empty);
        }
        public ParameterMenuItem BaseMenuItem(int tran) {
            return BaseMenuItem(tran, string.Empty);
        }
        public ParameterMenuItem BaseMenuItem(int layout, string title) {
            // A Layout match wins; otherwise it retries with ConvertFormId(layout) and the same
            // title.
            ParameterMenuItem result = Find(x => x.Layout.Equals(layout));
            if (result != null) { return result; }
            return BaseMenuItem(ConvertFormId(layout), title);
        }
        public ParameterMenuItem BaseMenuItem(string tran, string title) {
            ParameterMenuItem result = Find(x => x.Tran != null && x.Tran.ToUpper().Equals(tran.ToUpper()));
            // Matching ignores case. With no match and an empty title it returns null; otherwise
            // it builds an AutoGen item that is returned but not added to the collection.
            if (result != null || string.IsNullOrEmpty(title)) { return result; }
            result = new ParameterMenuItem {
                Tran = tran.ToUpper(),
                Layout = ConvertFormId(tran.ToUpper()),
                Label = title,
                Par = 6,
                AutoGen = true
            };
            return result;
        }
        public List<ParameterMenuItem> GetMenuItems(string keyWord, string ctrl) {
            return GetMenuItems(keyWord, ctrl, false);
        }
        public List<ParameterMenuItem> GetMenuItems(string keyWord, string ctrl, bool lookUp) {
            // The control string is split on commas before pCtrl receives it.
            return GetMenuByCtrl(keyWord, new pCtrl(ctrl.Split(',')), lookUp);
        }
        public List<ParameterMenuItem> GetMenuItemByField(ParameterField field, List<pCtrl> ctrl, bool lookUp = false) {
            // KeyFunction and AltParam are 1-based indexes into ctrl, so KeyFunction 2 uses
            // ctrl[1]; a KeyFunction of 0 returns null rather than an empty list.
            if (field.KeyFunction == 0) { return null; }
            List<ParameterMenuItem> result = GetMenuByCtrl(field.KeyValue, ctrl[field.KeyFunction - 1], lookUp);
            // Alternative items are merged only when the key lookup found something, and any whose
            // Condition is already present are skipped.
            if (field.Altenative == 1 && result.Count > 0) {
                List<ParameterMenuItem> items = GetMenuByCtrl(field.Value, ctrl[field.AltParam - 1], lookUp);
                foreach (ParameterMenuItem mTmp in items) {
                    ParameterMenuItem tmp = result.Find(x => x.Condition.Equals(mTmp.Condition));
                    if (tmp != null) { continue; }
                    result.Add(mTmp);
                }
            }
            return result;
        }
    }
}
