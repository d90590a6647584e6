/*
 * Holds calendar groups, with no two sharing the same HeaderId and Code, and tracks one selected
 * group whose position is reported in Code order.
 */
using Dorvero.Core.MivaTra.Calendar.Library;
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.MivaTra.Collection
{
    public class GroupCollection : List<CalendarGroup>
    {
        private CalendarGroup _selected;
        public CalendarGroup Selected
        {
            get
            {
                // With nothing selected, the first group by Code becomes the selection; on an
                // empty collection First throws InvalidOperationException.
                if (_selected == null) _selected = Groups.First();
                return _selected;
            }
            set => _selected = value;
        }
        public int SelectedIndex
        {
            get
            {
                // The index is taken in the Code-sorted copy, not the underlying list, and is -1
                // when Selected was set to a group not in it.
                return Groups.IndexOf(Selected);
            }
        }
        public List<CalendarGroup> Groups
        {
            get
            {
                // Builds a new sorted list on every read.
                return this.OrderBy(x => x.Code).ToList();
            }
        }
        /// <summary>
        /// Hides List.Add, so calls through a List&lt;CalendarGroup&gt; reference skip this check.
        /// A duplicate returns false and leaves the list unchanged.
        /// </summary>
        public new bool Add(CalendarGroup group)
        {
            var find = Find(g => g.HeaderId.Equals(group.HeaderId) && g.Code.Equals(group.Code));
            if (find != null)
                return false;

            base.Add(group);
            return true;
        }
    }
}
