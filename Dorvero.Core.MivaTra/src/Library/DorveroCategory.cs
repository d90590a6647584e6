/*
 * Models display categories, each holding a normalized title, a pCtrl built from a control string,
 * and a list of items keyed by Code. DorveroCategoryCollection rejects categories with a repeated
 * title. On each accepted add, it subscribes to the category's item collection, so item added and
 * updated events from any category are re-raised from one place with the item collection still as
 * sender. GetHeaders flattens the categories into strings that pair each title with its control.
 */
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;

namespace Dorvero.Core.MivaTra.Library {
    public class DorveroCategory {
        private string _title;
        private pCtrl _ctrl;

        private DorveroCategoryGroupCollection _categoryGroups;

        public DorveroCategory(string title, string ctrl) {
            // Keeps the first character as given and lowercases the rest, turning underscores into
            // spaces and trimming trailing whitespace, so "OPEN_ITEMS " becomes "Open items"; an
            // empty title throws IndexOutOfRangeException at title[0].
            _title = $"{title[0]}{title.Substring(1).ToLower().Replace('_', ' ').TrimEnd()}";
            _ctrl = new pCtrl(ctrl);
            _categoryGroups = new DorveroCategoryGroupCollection();
        }
        public string Title {
            get { return _title; }
        }
        public pCtrl Ctrl {
            get { return _ctrl; }
        }
        public DorveroCategoryGroupCollection CategoryGroups {
            get { return _categoryGroups; }
        }
        public override string ToString() {
            return Title;
        }
    }

    public class DorveroCategoryCollection : System.Collections.Generic.List<DorveroCategory> {
        public event EventHandler<CategoryAddedEventArgs> CategoryAdded;
        public event EventHandler<DorveroCategoryItemEventArgs> DorveroCategoryItemAdded;
        public event EventHandler<DorveroCategoryItemEventArgs> DorveroCategoryItemUpdated;

        protected virtual void OnCategoryAdded(CategoryAddedEventArgs e) {
            CategoryAdded?.Invoke(this, e);
        }

        protected virtual void OnDorveroCategoryItemAdded(object s, DorveroCategoryItemEventArgs e) {
            DorveroCategoryItemAdded?.Invoke(s, e);
        }

        protected virtual void OnDorveroCategoryItemUpdated(object s, DorveroCategoryItemEventArgs e) {
            DorveroCategoryItemUpdated?.Invoke(s, e);
        }

        /// <summary>
        /// Title comparison is exact and case-sensitive, and a repeat is dropped with no event and
        /// no subscription. Because this method hides List.Add with new, AddRange, Insert and calls
        /// through a List&lt;DorveroCategory&gt; reference bypass both the check and the event
        /// wiring.
        /// </summary>
        public new void Add(DorveroCategory item) {
            if (Find(x => x.Title.Equals(item.Title)) != null) { return; }
            item.CategoryGroups.DorveroCategoryItemAdded += CategoryGroups_DorveroCategoryItemAdded;
            item.CategoryGroups.DorveroCategoryItemUpdated += CategoryGroups_DorveroCategoryItemUpdated;
            base.Add(item);
            OnCategoryAdded(new CategoryAddedEventArgs(item));
        }

        private void CategoryGroups_DorveroCategoryItemUpdated(object sender, DorveroCategoryItemEventArgs e) {
            OnDorveroCategoryItemUpdated(sender, e);
        }

        private void CategoryGroups_DorveroCategoryItemAdded(object sender, DorveroCategoryItemEventArgs e) {
            OnDorveroCategoryItemAdded(sender, e);
        }
        /// <summary>
        /// Produces one string per category in list order; an empty collection yields an empty
        /// array.
        /// </summary>
        public string[] GetHeaders() {
            string[] result = new string[Count];
            for (int i = 0; i < result.Length; i++) {
                // Title and control are joined with character code 4, the same separator
                // DorveroCategoryItem splits on.
                result[i] = $"{this[i].Title}{Convert.ToChar(4).ToString()}{this[i].Ctrl.ToString()}";
            }
            return result;
        }
    }

    public class DorveroCategoryGroupCollection : System.Collections.Generic.List<DorveroCategoryItem> {
        public event EventHandler<DorveroCategoryItemEventArgs> DorveroCategoryItemAdded;
        public event EventHandler<DorveroCategoryItemEventArgs> DorveroCategoryItemUpdated;

        protected virtual void OnDorveroCategoryItemAdded(DorveroCategoryItem item) {
            DorveroCategoryItemAdded?.Invoke(this, new DorveroCategoryItemEventArgs(item));
        }

        protected virtual void OnDorveroCategoryItemUpdated(DorveroCategoryItem item) {
            DorveroCategoryItemUpdated?.Invoke(this, new DorveroCategoryItemEventArgs(item));
        }
        /// <summary>
        /// Upserts by Code: a matching item is overwritten in place through Update, so references
        /// already held to it see the new values. The updated event then carries the incoming item
        /// rather than the stored one.
        /// </summary>
        public new void Add(DorveroCategoryItem item) {
            DorveroCategoryItem categoryItem = Find(x => x.Code.Equals(item.Code));
            if (categoryItem != null) {
                categoryItem.Update(item);
                OnDorveroCategoryItemUpdated(item);
                return;
            }
            base.Add(item);
            OnDorveroCategoryItemAdded(item);
        }
    }
}
