/*
 * Stand-in for Outlook's appointment item and recurrence pattern (Microsoft.Office.Interop.Outlook):
 * part of the in-memory Outlook. An appointment is kept in the Calendar folder as <EntryID>.txt, one
 * "Name=value" line per field (line breaks escaped), its user properties as "Property.<name>=type:value"
 * and a series as "Recurrence=<Daily|Weekly|Monthly|Yearly> <interval> [<last day>]" followed by
 * " -<start>" for each deleted occurrence. An occurrence shares its series' EntryID; saving it saves the series' fields
 * (not its times), deleting it removes only that occurrence.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void WriteEventHandler(ref bool Cancel);

    public class AppointmentItem
    {
        private static readonly string[] Fields = { "Subject", "Body", "Location", "Categories", "Start", "End", "AllDayEvent", "Importance", "MeetingStatus", "Sensitivity" };
        private readonly Folder folder;
        private DateTime start;
        private bool allDayEvent;
        private AppointmentItem series;
        private UserProperties properties = new UserProperties();

        internal AppointmentItem(Folder folder)
        {
            this.folder = folder;
            start = DateTime.Today.AddHours(DateTime.Now.Hour + 1);
            End = start.AddMinutes(30);
        }

        public string EntryID { get; private set; }
        public string Subject { get; set; } = string.Empty;
        public string Body { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        public string Categories { get; set; }

        /// <summary>An all-day appointment runs from midnight to midnight.</summary>
        public bool AllDayEvent
        {
            get { return allDayEvent; }
            set
            {
                allDayEvent = value;
                if (!value)
                    return;
                start = start.Date;
                End = End.Date <= start ? start.AddDays(1) : End.TimeOfDay == TimeSpan.Zero ? End : End.Date.AddDays(1);
            }
        }

        public OlImportance Importance { get; set; } = OlImportance.olImportanceNormal;
        public OlMeetingStatus MeetingStatus { get; set; }
        public OlSensitivity Sensitivity { get; set; }
        public DateTime LastModificationTime { get; private set; }
        public ItemProperties ItemProperties => properties;

        /// <summary>Moving the start moves the end with it, keeping the duration.</summary>
        public DateTime Start
        {
            get { return start; }
            set { End = value + (End - start); start = value; }
        }

        public DateTime End { get; set; }
        /// <summary>
        /// Duration can only be read here, while Outlook also lets it be set, which moves End.
        /// </summary>
        public int Duration => (int)(End - Start).TotalMinutes;

        internal RecurrencePattern Pattern { get; private set; }
        public bool IsRecurring => Pattern != null;

        public RecurrencePattern GetRecurrencePattern() => Pattern ?? (Pattern = new RecurrencePattern(this, "Daily", 1, null));

        /// <summary>Raised by Save before the item is written; Cancel keeps it unsaved.</summary>
        public event WriteEventHandler Write;

        public void Save()
        {
            bool cancel = false;
            Write?.Invoke(ref cancel);
            if (cancel)
                return;
            // Saving an occurrence here copies every field except Start and End onto the series
            // and saves the series, so a changed time is dropped and other changes reach every
            // occurrence; Outlook instead keeps a changed occurrence as an exception for that
            // occurrence alone.
            if (series != null)
            {
                foreach (string field in Fields.Where(f => f != "Start" && f != "End"))
                    typeof(AppointmentItem).GetProperty(field).SetValue(series, typeof(AppointmentItem).GetProperty(field).GetValue(this));
                series.Save();
                return;
            }
            if (EntryID == null)
                EntryID = Folder.NewEntryId();
            LastModificationTime = DateTime.Now;
            folder.Keep(this);
            List<string> lines = Fields.Select(f => f + "=" + Escape(Text(typeof(AppointmentItem).GetProperty(f).GetValue(this)))).ToList();
            lines.Add("LastModificationTime=" + Text(LastModificationTime));
            if (Pattern != null)
                lines.Add("Recurrence=" + Pattern);
            lines.AddRange(properties.Export().Select(p => "Property." + p.Key + "=" + Escape(p.Value)));
            File.WriteAllLines(folder.FileOf(EntryID), lines);
        }

        public void Delete()
        {
            if (series != null)
            {
                series.Pattern.Deleted.Add(start);
                series.Save();
                return;
            }
            folder.Drop(this, EntryID);
        }

        internal AppointmentItem Occurrence(DateTime occurrenceStart)
        {
            AppointmentItem occurrence = (AppointmentItem)MemberwiseClone();
            occurrence.series = this;
            occurrence.start = occurrenceStart;
            occurrence.End = occurrenceStart + (End - start);
            return occurrence;
        }

        internal static AppointmentItem Load(Folder folder, string file)
        {
            AppointmentItem item = new AppointmentItem(folder) { EntryID = Path.GetFileNameWithoutExtension(file), LastModificationTime = File.GetLastWriteTime(file) };
            foreach (string line in File.ReadAllLines(file))
            {
                int equals = line.IndexOf('=');
                if (equals < 0)
                    continue;
                string name = line.Substring(0, equals);
                string value = Unescape(line.Substring(equals + 1));
                if (name.StartsWith("Property."))
                    item.properties.Import(name.Substring("Property.".Length), value);
                else if (name == "Recurrence")
                    item.Pattern = RecurrencePattern.Parse(item, value);
                else if (name == "LastModificationTime")
                    item.LastModificationTime = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                else if (Fields.Contains(name))
                {
                    System.Reflection.PropertyInfo property = typeof(AppointmentItem).GetProperty(name);
                    Type type = property.PropertyType;
                    property.SetValue(item, type.IsEnum ? Enum.Parse(type, value)
                        : type == typeof(DateTime) ? DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                        : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
                }
            }
            return item;
        }

        private static string Text(object value) =>
            value is DateTime date ? date.ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);

        private static string Escape(string text) => (text ?? string.Empty).Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");

        private static string Unescape(string text) =>
            Regex.Replace(text, @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value);
    }

    public class RecurrencePattern
    {
        private readonly AppointmentItem series;
        private readonly string unit;
        private readonly int interval;
        private readonly DateTime? lastDay;
        internal readonly List<DateTime> Deleted = new List<DateTime>();

        internal RecurrencePattern(AppointmentItem series, string unit, int interval, DateTime? lastDay)
        {
            this.series = series;
            this.unit = unit;
            this.interval = interval;
            this.lastDay = lastDay;
        }

        /// <summary>The occurrence that starts at exactly StartDate; throws when the series has none.</summary>
        public AppointmentItem GetOccurrence(DateTime StartDate)
        {
            AppointmentItem occurrence = Occurrences(StartDate).FirstOrDefault(o => o.Start == StartDate);
            if (occurrence == null)
                throw new System.Runtime.InteropServices.COMException("The series has no occurrence at " + StartDate + ".");
            return occurrence;
        }

        /// <summary>The occurrences from the series' start up to until (inclusive) or the series' last day.</summary>
        internal IEnumerable<AppointmentItem> Occurrences(DateTime? until)
        {
            if (until == null && lastDay == null)
                yield break;
            for (int n = 0; ; n++)
            {
                DateTime start = Step(series.Start, n * interval);
                if ((until != null && start > until) || (lastDay != null && start.Date > lastDay))
                    yield break;
                if (!Deleted.Contains(start))
                    yield return series.Occurrence(start);
            }
        }

        private DateTime Step(DateTime from, int count)
        {
            switch (unit)
            {
                case "Weekly": return from.AddDays(7 * count);
                case "Monthly": return from.AddMonths(count);
                case "Yearly": return from.AddYears(count);
                default: return from.AddDays(count);
            }
        }

        public override string ToString() =>
            unit + " " + interval + " " + (lastDay?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? string.Empty) +
            string.Concat(Deleted.Select(d => " -" + d.ToString("o", CultureInfo.InvariantCulture)));

        internal static RecurrencePattern Parse(AppointmentItem series, string text)
        {
            string[] parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            DateTime? lastDay = parts.Length > 2 && !parts[2].StartsWith("-") ? DateTime.Parse(parts[2], CultureInfo.InvariantCulture) : (DateTime?)null;
            RecurrencePattern pattern = new RecurrencePattern(series, parts[0], int.Parse(parts[1]), lastDay);
            pattern.Deleted.AddRange(parts.Where(p => p.StartsWith("-")).Select(p => DateTime.Parse(p.Substring(1), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)));
            return pattern;
        }
    }
}
