/*
 * Filters a list of calendar entries by deletion state, date, update time and pending-update flag.
 * Each property builds a new list on every call. `FilterItems` is built by taking the non-deleted
 * entries, ordering them by `Start` and removing duplicates. Date queries and `AktivCount` are
 * built on top of `FilterItems`.
 */
namespace Dorvero.Core.MivaTra.Library
{
    using Calendar.Library;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ItemCollection : List<CalendarItem>
    {
        /// <summary>
        /// All three keys must match; the first match in list order wins, or null if none.
        /// </summary>
        public CalendarItem ItemByEntry(string ai, string entryId, int lineId)
        {
            return Find(si => si.EntryID.Equals(entryId) && si.AI.Equals(ai) && si.LineID.Equals(lineId));
        }

        /// <summary>
        /// Takes non-deleted entries that either start on the given day and have `Start` differing
        /// from `End`, or started on an earlier day and end on that day or later. An entry whose
        /// start equals its end is left out even on its own day.
        /// </summary>
        public List<CalendarItem> ByDate(DateTime dateTime)
        {
            return FilterItems.FindAll(i => i.Deleted.Equals(false) && (i.Start.Date.Equals(dateTime.Date) && i.Start != i.End || (i.Start.Date < dateTime.Date && i.End.Date >= dateTime.Date)));
        }

        public List<CalendarItem> Items
        {
            get { return FindAll(i => i.Deleted.Equals(false)); }
        }

        public List<CalendarItem> UpdatedBefore(DateTime time)
        {
            return Items.FindAll(x => x.LastUpdated < time);
        }

        /// <summary>
        /// Unlike `Items`, this includes deleted entries, and `ResetUpdateFlags` also clears flags
        /// on deleted entries.
        /// </summary>
        public IEnumerable<CalendarItem> UpdatedItems
        {
            get { return FindAll(x => x.UpdateRequired.Equals(true)); }
        }

        public void ResetUpdateFlags()
        {
            foreach (var item in this)
                item.UpdateRequired = false;
        }

        public List<CalendarItem> AktivItems
        {
            get { return Items.OrderBy(x => x.Start).ToList(); }
        }

        public List<CalendarItem> FilterItems
        {
            // Duplicate removal relies on `CalendarItem`'s own equality, and the first occurrence
            // in `Start` order is kept.
            get { return AktivItems.Distinct().ToList(); }
        }

        public int AktivCount
        {
            get { return FilterItems.Count(); }
        }
    }
}
