/*
 * Holds one calendar entry, filled from a split record by Update, with equality and hashing based
 * on AI and EntryID only. Update compares each incoming field with the current value and sets
 * UpdateRequired on any change. LogicCalendar.AddItem raises an event while that flag is set and
 * then clears it. Update also empties the category groups, which the caller refills from the same
 * record.
 */
using System;
using System.Linq;
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.Library;

namespace Dorvero.Core.MivaTra.Calendar.Library {
    public class CalendarItem {

        private DorveroCategoryGroupCollection _categorysGroup;
        private DateTime _lastUpdated;
        public string EntryID { get; set; }
        public string AI { get; set; }
        public DateTime Start { get; set; } = DateTime.MinValue;
        public DateTime End { get; set; } = DateTime.MinValue;
        public bool FullDayEvent { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public PermissionType Permission { get; set; }
        public int LineID { get; set; }
        public bool Deleted { get; set; } = false;
        public object QuickItem { get; set; } = null;
        /// <summary>
        /// Starts true so a new item is reported once.
        /// </summary>
        public bool UpdateRequired { get; set; } = true;

        public CalendarItem(string ai, string entryID, string[] felts, DateTime time) {
            _categorysGroup = new DorveroCategoryGroupCollection();
            AI = ai;
            EntryID = entryID;
            Update(felts);
            _lastUpdated = time;
        }

        public override bool Equals(Object obj) {
            return  ((CalendarItem)obj).EntryID == this.EntryID && 
                    ((CalendarItem)obj).AI == this.AI;
        }

        public override int GetHashCode() {
            return (AI + EntryID).GetHashCode();
        }

        public DateTime LastUpdated => _lastUpdated;
            
        public DorveroCategoryGroupCollection CategoryGroups => _categorysGroup;

        /// <summary>
        /// Uses fields 1 and 2 for start date and time, 3 and 4 for end, 5 for subject and 10 for
        /// message, plus 11 for permission and 12 for line id when present; fewer than 11 fields
        /// throw.
        /// </summary>
        public void Update(string[] felts) {

            // An empty start date marks the item deleted and keeps the previous Start.
            if (!string.IsNullOrEmpty(felts[1])) {
                DateTime start = Functions.ConvertDorveroDateTime(felts[1], felts[2], true);
                if (!Start.Equals(start) || Deleted.Equals(true))
                    UpdateRequired = true;
                
                Start = start;
                Deleted = false;
            } else {
                Deleted = true;
                UpdateRequired = true;
            }

            // An empty end date takes the start date; this writes into the caller's array.
            if (string.IsNullOrEmpty(felts[3]))
                felts[3] = felts[1];

            DateTime end = Functions.ConvertDorveroDateTime(felts[3], felts[4], true);

            if (!End.Equals(end))
                UpdateRequired = true;

            End = end;
            FullDayEvent = false;
            TimeSpan timeSpan = End.Subtract(Start);
            // Full day only when Start is at hour 0 and End equals Start exactly; 00:00 to 01:00
            // is not.
            if (Start.Hour == 0 && timeSpan.TotalSeconds == 0)
                FullDayEvent = true;

            // A change counts only when an earlier value existed, so filling an empty subject or
            // message sets nothing by itself.
            if (!string.IsNullOrEmpty(Subject) && !Subject.Equals(felts[5]))
                UpdateRequired = true;

            Subject = felts[5];

            if (!string.IsNullOrEmpty(Message) && !Message.Equals(felts[10].TrimEnd()))
                UpdateRequired = true;

            Message = felts[10].TrimEnd();

            int permission = 0;
            if (felts.Count() > 11) permission = Functions.GetIntValue(felts[11], 0);

            // Server values 1 to 4 map to User through Private; 0 or a missing field also gives
            // User.
            if (!Permission.Equals((PermissionType)(permission > 0 ? permission - 1 : permission)))
                UpdateRequired = true;

            Permission = (PermissionType)(permission > 0 ? permission - 1 : permission);

            int lineId = 0;
            if (felts.Count() > 12) lineId = Functions.GetIntValue(felts[12], 0);

            if (!LineID.Equals(lineId))
                UpdateRequired = true;

            LineID = lineId;
            
            CategoryGroups.RemoveRange(0, CategoryGroups.Count);
            CategoryGroups.Clear();
        }

        public string ToToolTipString(DateTime date) {
            return date.ToString("dd. MMM - yyyy HH:mm");
        }

        /// <summary>
        /// Hidden when deleted. Otherwise shown on the start date when the span is not zero, and on
        /// every date from Start to End. E.g. 10:00 on day 3 to 09:00 on day 5 shows on days 3, 4
        /// and 5.
        /// </summary>
        public bool IsVisibleOnDate(DateTime dateTime){
            return  !Deleted.Equals(true) && 
                    (Start.Date.Equals(dateTime.Date) && Start != End || 
                    Start.Date <= dateTime.Date && End.Date >= dateTime.Date);
        }

        public void SetLastUpdated(DateTime time){
            _lastUpdated = time;
        }
    }

}
