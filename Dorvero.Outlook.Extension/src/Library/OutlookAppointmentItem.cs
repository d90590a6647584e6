/*
 * Wraps an Outlook appointment so callers read and write it through properties that pass straight
 * to the COM item. The full constructor and Update set every field in the same order and then
 * Save, so changes reach the store in one call. Start is set before End because the End setter
 * compares against Start and may switch the item to all-day instead. Vaild gates Delete and the
 * Reference setter, so deleted, null or private items are left untouched.
 */
using System;

namespace Dorvero.Outlook.Extension.Library
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Wraps an Outlook appointment and keeps the document reference in a user property named
    /// DorveroDocumentRef.
    /// </summary>
    public class OutlookAppointmentItem
    {
        private Outlook.AppointmentItem AppointmentItem { get; set; }
        /// <summary>
        /// Set after Delete succeeds, so the wrapper reports the item as invalid from then on.
        /// </summary>
        private bool Deleted { get; set; } = false;
        public OutlookAppointmentItem(Outlook.AppointmentItem appointmentItem)
        {
            AppointmentItem = appointmentItem;
        }
        public OutlookAppointmentItem(Outlook.AppointmentItem appointmentItem, string subject, string body, string location, bool allDayEvent, DateTime start, DateTime end, string importance,string documentId,string categorieName)
        {
            AppointmentItem = appointmentItem;
            Subject = subject;
            Body = body;
            Location = location;
            AllDayEvent = allDayEvent;
            Start = start;
            End = end;
            // Importance arrives as text '1', '2' or '3'; anything else becomes normal.
            Importance = GetImportance(importance);
            Reference = documentId;
            CategorieName = categorieName;
            Save();
        }
        public void Update(string subject, string body, string location, bool allDayEvent, DateTime start, DateTime end, string importance, string documentId, string categorieName)
        {
            Subject = subject;
            Body = body;
            Location = location;
            AllDayEvent = allDayEvent;
            Start = start;
            End = end;
            Importance = GetImportance(importance);
            Reference = documentId;
            CategorieName = categorieName;
            Save();
        }
        public Outlook.OlImportance Importance
        {
            get { return AppointmentItem.Importance; }
            private set { AppointmentItem.Importance = value; }
        }
        public Outlook.OlMeetingStatus MeetingStatus
        {
            get { return AppointmentItem.MeetingStatus; }
            private set { AppointmentItem.MeetingStatus = value; }
        }
        public Outlook.OlSensitivity Sensitivity
        {
            get { return AppointmentItem.Sensitivity; }
            private set{ AppointmentItem.Sensitivity = value;}
        }
        public bool AllDayEvent
        {
            get { return AppointmentItem.AllDayEvent; }
            private set { AppointmentItem.AllDayEvent = value; }
        }
        public DateTime Start
        {
            get { return AppointmentItem.Start; }
            private set { AppointmentItem.Start = value; }
        }
        /// <summary>
        /// For all-day items the end is Start plus Duration minus one minute, e.g. a 1440-minute
        /// day starting at midnight ends at 23:59 that day. A zero duration yields
        /// DateTime.MinValue.
        /// </summary>
        public DateTime End
        { 
            get {
                if (AllDayEvent)
                {
                    if (AppointmentItem.Duration > 0)
                        return Start.AddMinutes(AppointmentItem.Duration - 1);
                    else
                        return DateTime.MinValue;
                }
                else
                {
                    // For other items, an end at minute 59 before 23:00 is rounded up, so 10:59
                    // reads as 11:00; 23:59 stays as it is.
                    if (
                        (AppointmentItem.AllDayEvent && AppointmentItem.End.Minute == 0 && AppointmentItem.End.Second == 0)
                    ) return AppointmentItem.End.AddMinutes(-1);
                    else if (
                        (AppointmentItem.End.Hour < 23 && AppointmentItem.End.Minute == 59)
                    ) return AppointmentItem.End.AddMinutes(1);
                    else return AppointmentItem.End;
                }            
            }
            private set 
            {
                // DateTime.MinValue or an end before Start marks the item all-day and leaves End
                // unchanged, matching the MinValue the getter returns for a zero duration.
                if (value == DateTime.MinValue || value < Start) AllDayEvent = true;
                else AppointmentItem.End = value; 
            }
        }
        public string Location
        {
            get { return AppointmentItem.Location; }
            set { AppointmentItem.Location = value; }
        }
        public string Body
        {
            get { return AppointmentItem.Body; }
            private set { AppointmentItem.Body = value; }
        }
        public string Subject
        {
            get { return AppointmentItem.Subject; }
            private set { AppointmentItem.Subject = value; }
        }
        public DateTime LastModification { get { return AppointmentItem.LastModificationTime; } }
        public string EntryID { 
            get {
                try
                {
                    // Any exception while reading EntryID from the COM item produces an empty
                    // string.
                    return AppointmentItem != null ? AppointmentItem?.EntryID : string.Empty;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// False once deleted, when no item is wrapped, or when the item's sensitivity is private.
        /// </summary>
        public bool Vaild { 
            get
            {
                if (Deleted) return false;
                else if (AppointmentItem == null) return false;
                else if (AppointmentItem.Sensitivity == Outlook.OlSensitivity.olPrivate) return false;
                else return true;
            }
        }
        public void Delete()
        {
            if (!Vaild) return;
                
            AppointmentItem.Delete();
            Deleted = true;
        }
        public void Save()
        {         
            AppointmentItem.Save();
        }
        public string Reference { 
            get {
                try
                {
                    // Any failure, such as the property not existing, gives an empty string.
                    return AppointmentItem.ItemProperties["DorveroDocumentRef"].Value;
                }
                catch (Exception)
                {
                    return string.Empty;
                }

            }
            set
            {
                if (!Vaild) return;
                
                // Writes first and adds the text user property only when that write throws, so
                // DorveroDocumentRef is created on first use.
                try
                {
                    AppointmentItem.ItemProperties["DorveroDocumentRef"].Value = value;

                }
                catch
                {
                    AppointmentItem.ItemProperties.Add("DorveroDocumentRef",Outlook.OlUserPropertyType.olText,Type.Missing, Type.Missing);
                    AppointmentItem.ItemProperties["DorveroDocumentRef"].Value = value;
                }
                
            } 
        }
        public string CategorieName
        {
            get { return AppointmentItem.Categories; }
            set { AppointmentItem.Categories = value; }
        }
        /// <summary>
        /// Display words for the importance, with None for any other value.
        /// </summary>
        public string DialogImportance
        {
            get
            {
                if (Importance == Outlook.OlImportance.olImportanceHigh) return "High";
                else if (Importance == Outlook.OlImportance.olImportanceNormal) return "Normal";
                else if (Importance == Outlook.OlImportance.olImportanceLow) return "Low";
                else return "None";
            }
        }
        /// <summary>
        /// Inverse of GetImportance: high, normal and low give '1', '2' and '3'; anything else
        /// gives '0'.
        /// </summary>
        public string DorveroImportance {
            get
            {
                if (Importance == Outlook.OlImportance.olImportanceHigh) return "1";
                else if (Importance == Outlook.OlImportance.olImportanceNormal) return "2";
                else if (Importance == Outlook.OlImportance.olImportanceLow) return "3";
                else return "0";
            }
        }

        /// <summary>
        /// A stored string of its own, not tied to the appointment's Location.
        /// </summary>
        public string SetLocation { get; set; }
        public Outlook.OlImportance GetImportance(string importance)
        {
            if(string.IsNullOrEmpty(importance)) return Outlook.OlImportance.olImportanceNormal;
            // Unparsable text becomes 0 through GetIntValue and, like any number outside 1 to 3,
            // maps to normal.
            switch (GetIntValue(importance, 0))
            {
                case 1:
                    return Outlook.OlImportance.olImportanceHigh;
                case 2:
                    return Outlook.OlImportance.olImportanceNormal;
                case 3:
                    return Outlook.OlImportance.olImportanceLow;
            }
            return Outlook.OlImportance.olImportanceNormal;
        }
        public int GetIntValue(string s, int defaultValue = 0)
        {
            int i;
            // TryParse sets i to 0 on failure, so the default is assigned explicitly.
            if (!Int32.TryParse(s, out i))
            {
                i = defaultValue;
            }
            return i;
        }
    }
}
