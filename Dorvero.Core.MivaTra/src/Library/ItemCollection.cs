/*
 * Holds calendar items, deleted ones included, and exposes filtered views that are rebuilt on each
 * access. Items drops deleted entries, AktivItems sorts them by Start, and FilterItems removes
 * duplicates by CalendarItem equality.
 */
using Dorvero.Core.MivaTra.Calendar.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.MivaTra.Library {
    public class ItemCollection : List<CalendarItem> {
        public CalendarItem ItemByEntry(string ai, string entryId, int lineId) {
            return Find(ci => ci.EntryID.Equals(entryId) && ci.AI.Equals(ai) && ci.LineID.Equals(lineId));
        }
        public List<CalendarItem> ByDate(DateTime dateTime) {
            // Matches an item that starts on the day with Start unequal to End, or one that
            // started on an earlier day and ends on or after this one. An item whose Start equals
            // its End is therefore excluded even on its own day.
            List<CalendarItem> result = FilterItems.FindAll(i => i.Deleted.Equals(false) && (i.Start.Date.Equals(dateTime.Date) && i.Start != i.End || (i.Start.Date < dateTime.Date && i.End.Date >= dateTime.Date)));
            return result;
        }

        public List<CalendarItem> Items {
            get { return FindAll(i => i.Deleted.Equals(false)); }
        }

        public List<CalendarItem> UpdatedBefore(DateTime time) {
            return Items.FindAll(x => x.LastUpdated < time);
        }
        public IEnumerable<CalendarItem> UpdatedItems {
            get { return FindAll(x => x.UpdateRequired.Equals(true)); }
        }
        public void ResetUpdateFlags() {
            foreach (CalendarItem item in this) {
                item.UpdateRequired = true;
            }
        }
        public List<CalendarItem> AktivItems {
            get { return Items.OrderBy(x => x.Start).ToList(); }
        }
        public List<CalendarItem> FilterItems {
            get { return AktivItems.Distinct().ToList(); }
        }
        public int AktivCount {
            get { return FilterItems.Count(); }
        }
    }
}
