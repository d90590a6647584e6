/*
 * Keeps calendar groups and refuses a second group with equal HeaderId and Code. Selected falls
 * back to the group with the lowest Code and keeps it from then on. SelectedIndex counts positions
 * in a freshly sorted copy ordered by Code, so it is -1 when Selected is not in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorvero.Core.MivaTra.Calendar.Library;

namespace Dorvero.Core.MivaTra.Collection
{
    public class GroupCollection : List<CalendarGroup>
    {
        private CalendarGroup _selected;

        public CalendarGroup Selected
        {
            get
            {
                if (_selected == null)
                {
                    _selected = Groups.FirstOrDefault();
                }
                return _selected;
            }
            set
            {
                _selected = value;
            }
        }

        public int SelectedIndex => Groups.IndexOf(Selected);

        public List<CalendarGroup> Groups => this.OrderBy(x => x.Code).ToList();

        /// <summary>
        /// This hides List.Add rather than overriding it, so the duplicate check and the false
        /// return apply only through a GroupCollection reference; inherited AddRange and Insert
        /// skip the check.
        /// </summary>
        public new bool Add(CalendarGroup group)
        {
            var findgroup = Find(g => g.HeaderId.Equals(group.HeaderId) && g.Code.Equals(group.Code));
            if (findgroup != null) return false;

            base.Add(group);
            return true;
        }
    }
}
