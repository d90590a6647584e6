/*
 * Wraps an Outlook AppointmentItem so callers read and write its fields through properties that go
 * straight to the COM object. The long constructor and the Update overloads assign every field in
 * a fixed order and then Save. The reference id is kept in a user property named
 * DorveroDocumentRef. UpdateKey hashes the fields into a hex string so two states of an
 * appointment can be compared. Vaild decides whether the reference may be written and whether
 * Delete acts.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Dorvero.Office.Extension.Outlook.Library
{
    public class OutlookAppointmentItem
    {
        private AppointmentItem AppointmentItem { get; set; }
        /// <summary>
        /// Set only by Delete, so later reference writes and deletes are refused.
        /// </summary>
        private bool Deleted { get; set; } = false;

        /// <summary>
        /// Wraps an existing item without changing or saving it.
        /// </summary>
        public OutlookAppointmentItem(AppointmentItem appointmentItem)
        {
            this.AppointmentItem = appointmentItem;
        }

        /// <summary>
        /// Writes all values to the COM item and saves it at once. Importance arrives as text and
        /// is mapped by GetImportance.
        /// </summary>
        public OutlookAppointmentItem(AppointmentItem appointmentItem,
                                      string subject,
                                      string body,
                                      string location,
                                      bool allDayEvent,
                                      DateTime start,
                                      DateTime end,
                                      string importance,
                                      string documentId,
                                      string categorieName)
        {
            AppointmentItem = appointmentItem;
            Subject = subject;
            Body = body;
            Location = location;
            AllDayEvent = allDayEvent;
            // Start must be assigned before End, because the End setter compares the new value
            // with Start.
            Start = start;
            End = end;
            Importance = GetImportance(importance);
            Reference = documentId;
            CategorieName = categorieName;
            Save();
        }

        public OlImportance Importance
        {
            get { return AppointmentItem.Importance; }
            private set { AppointmentItem.Importance = value; }
        }

        public OlMeetingStatus MeetingStatus
        {
            get { return AppointmentItem.MeetingStatus; }
            private set { AppointmentItem.MeetingStatus = value; }
        }

        public OlSensitivity Sensitivity
        {
            get { return AppointmentItem.Sensitivity; }
            private set { AppointmentItem.Sensitivity = value; }
        }

        public bool AllDayEvent
        {
            get
            {
                return AppointmentItem.AllDayEvent;
            }
            private set { AppointmentItem.AllDayEvent = value; }
        }

        public DateTime Start
        {
            get { return AppointmentItem.Start; }
            private set { AppointmentItem.Start = value; }
        }

        public DateTime End
        {
            get
            {
                // For an all-day event the end is the last minute of the span. A one-day event
                // starting at midnight with Duration 1440 ends at 23:59 that day. A zero duration
                // yields DateTime.MinValue.
                if (AllDayEvent)
                {
                    if (AppointmentItem.Duration > 0)
                        return Start.AddMinutes(AppointmentItem.Duration - 1);
                    else
                        return DateTime.MinValue;
                }

                // Otherwise an end at minute 59 of any hour before 23 is moved up one minute, so
                // 14:59 becomes 15:00; 23:59 is left as is.
                if (AppointmentItem.End.Hour < 23 && AppointmentItem.End.Minute == 59)
                    return AppointmentItem.End.AddMinutes(1.00);
                return AppointmentItem.End;
            }
            private set
            {
                // Instead of writing End, the item is switched to all-day. Passing the getter's
                // MinValue result back through Update therefore keeps an event all-day.
                if (value == DateTime.MinValue || value < Start)
                    AllDayEvent = true;
                else
                    AppointmentItem.End = value;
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

        public DateTime LastModification
        {
            get { return AppointmentItem.LastModificationTime; }
        }

        public string EntryID
        {
            get
            {
                try
                {
                    // A null item, or any exception from the COM call, yields an empty string.
                    return AppointmentItem != null ? AppointmentItem?.EntryID : string.Empty;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Private appointments are treated like deleted or missing ones: Reference is not written
        /// and Delete does nothing.
        /// </summary>
        public bool Vaild
        {
            get
            {
                if (Deleted)
                    return false;
                if (AppointmentItem == null)
                    return false;
                if (AppointmentItem.Sensitivity == OlSensitivity.olPrivate)
                    return false;
                return true;
            }
        }


        public string Reference
        {
            get
            {
                try
                {
                    // If the user property is absent the lookup fails, and an empty string is
                    // returned.
                    return AppointmentItem.ItemProperties["DorveroDocumentRef"].Value;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
            set
            {
                if (!Vaild)
                    return;
                try
                {
                    // The first write to an item without the property fails, so the catch creates
                    // it as a text property and writes again.
                    AppointmentItem.ItemProperties["DorveroDocumentRef"].Value = value;
                }
                catch
                {
                    AppointmentItem.ItemProperties.Add("DorveroDocumentRef", OlUserPropertyType.olText, Type.Missing, Type.Missing);
                    AppointmentItem.ItemProperties["DorveroDocumentRef"].Value = value;
                }
            }
        }

        public string CategorieName
        {
            get { return AppointmentItem.Categories; }
            set { AppointmentItem.Categories = value; }
        }

        public string DialogImportance
        {
            get
            {
                if (Importance == OlImportance.olImportanceHigh)
                    return "High";
                else if (Importance == OlImportance.olImportanceNormal)
                    return "Normal";
                else if (Importance == OlImportance.olImportanceLow)
                    return "Low";
                return "None";
            }
        }

        /// <summary>
        /// Inverse of GetImportance: high, normal and low become "1", "2" and "3", and any other
        /// level becomes "0".
        /// </summary>
        public string DorveroImportance
        {
            get
            {
                if (Importance == OlImportance.olImportanceHigh)
                    return "1";
                else if (Importance == OlImportance.olImportanceNormal)
                    return "2";
                else if (Importance == OlImportance.olImportanceLow)
                    return "3";
                return "0";
            }
        }

        /// <summary>
        /// Concatenates the field values, with times in UTC, encodes them as ASCII and hashes them
        /// with MD5. A change to any listed field changes the key.
        /// </summary>
        public string UpdateKey
        {
            get
            {

                var WrD = $"{Subject}" +
                          $"{Start.ToUniversalTime()}" +
                          $"{End.ToUniversalTime()}" +
                          $"{Body}" +
                          $"{Importance}" +
                          $"{MeetingStatus}" +
                          $"{Location}" +
                          $"{Reference}" +
                          $"{CategorieName}" +
                          $"{DorveroImportance}";

                byte[] data = System.Text.Encoding.ASCII.GetBytes(WrD);
                using (var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
                    data = md5.ComputeHash(data);
                System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
                for (int i = 0; i < data.Length; i++)
                {
                    // X2 renders each of the 16 hash bytes as two uppercase hex digits, giving a
                    // 32-character key.
                    sBuilder.Append(data[i].ToString("X2"));
                }
                return sBuilder.ToString();
            }
        }

        /// <summary>
        /// String importance goes through GetImportance, so empty or unknown text becomes normal
        /// importance.
        /// </summary>
        public void Update(string subject,
                                    string body,
                                    string location,
                                    bool allDayEvent,
                                    DateTime start,
                                    DateTime end,
                                    string importance,
                                    string documentId,
                                    string categorieName)
        {
            Update(subject, body, location, allDayEvent, start, end, GetImportance(importance), documentId, categorieName);
        }

        public void Update(string subject,
                                    string body,
                                    string location,
                                    bool allDayEvent,
                                    DateTime start,
                                    DateTime end,
                                    OlImportance importance,
                                    string documentId,
                                    string categorieName)
        {
            Subject = subject;
            Body = body;
            Location = location;
            AllDayEvent = allDayEvent;
            Start = start;
            // Start was set just above, so the End setter's comparison uses the new start.
            End = end;
            Importance = importance;
            Reference = documentId;
            CategorieName = categorieName;
            Save();
        }

        /// <summary>
        /// Keeps every current field, replaces only the reference, and saves.
        /// </summary>
        public void Update(string documentId)
        {
            Update(Subject, Body, Location, AllDayEvent, Start, End, Importance, documentId, CategorieName);
        }

        /// <summary>
        /// Writes the current values back and saves. Because End goes through its getter, an end at
        /// hh:59 (before 23:00) is stored one minute later.
        /// </summary>
        public void Update()
        {
            Update(Subject, Body, Location, AllDayEvent, Start, End, Importance, Reference, CategorieName);
        }

        /// <summary>
        /// Acts at most once; an already deleted, missing or private item is ignored.
        /// </summary>
        public void Delete()
        {
            if (!Vaild)
                return;

            AppointmentItem.Delete();
            Deleted = true;
        }

        public void Save()
        {
            AppointmentItem.Save();
        }

        /// <summary>
        /// Maps "1" to high, "2" to normal and "3" to low. Null, empty, non-numeric text and any
        /// other number all give normal.
        /// </summary>
        public OlImportance GetImportance(string importance)
        {
            if (string.IsNullOrEmpty(importance))
                return OlImportance.olImportanceNormal;
            switch (GetIntValue(importance, 0))
            {
                case 1:
                    return OlImportance.olImportanceHigh;
                case 2:
                    return OlImportance.olImportanceNormal;
                case 3:
                    return OlImportance.olImportanceLow;
                default:
                    return OlImportance.olImportanceNormal;
            }
        }

        public int GetIntValue(string s, int defaultValue = 0)
        {
            if (!int.TryParse(s, out int i))
                i = defaultValue;
            return i;
        }
    }
}
