/*
 * Keeps per-user preferences (host server name and port, how far back and ahead to read calendar
 * data, the update wait, logging and recurrence switches) and saves them to or loads them from an
 * XML file with XmlSerializer. Load and Save each build a serializer for this type, so every
 * public read/write property becomes an element. HostServer is derived on demand from the name and
 * port rather than stored. Any failure while reading falls back to a default instance, and
 * failures while writing are swallowed.
 */
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Dorvero.Core.Config.Settings
{
    public class UserSettings
    {
        public UserSettings()
        {
        }

        // Update-process waits this number of seconds to get the latest update from the Outlook Calendar
        private int outlookTrashhold = 30;

        /// <summary>
        /// XmlSerializer leaves out a property whose value equals its DefaultValue, and on load a
        /// missing element keeps the field initializer, so 30 written as nothing comes back as 30.
        /// </summary>
        [Browsable(false)]
        [Description("Update trash-hold value is in seconds.")]
        [Category("Program Settings")]
        [DefaultValue(30)]
        public int OutlookTrashhold
        {
            get { return outlookTrashhold; }
            set { outlookTrashhold = value; }
        }

        // Get the servername from setting
        [Description("The Host Server Name.")]
        [Category("Server Settings")]
        [DefaultValue("")]
        public string DorveroServerName { get; set; }

        // Get the Port Number from the setting file
        [Description("The Host Server Port.")]
        [Category("Server Settings")]
        [DefaultValue(0)]
        public int DorveroServerPort { get; set; }

        // Days before now to read calendar data from
        private int outlookBefore = 30;

        [Browsable(false)]
        [Description("The Days before now where we need to get data from.")]
        [Category("Outlook Calendar")]
        [DefaultValue(30)]
        public int OutlookDaysBefore
        {
            get { return outlookBefore; }
            set { outlookBefore = value; }
        }

        // Days after now to read calendar data from
        private int ourlookAfter = 720;

        [Browsable(false)]
        [Description("The Days After now where we need to get data from.")]
        [Category("Outlook Calendar")]
        [DefaultValue(720)]
        public int OutlookDaysAfter
        {
            get { return ourlookAfter; }
            set { ourlookAfter = value; }
        }

        // Log Switch
        private bool logSw = false;

        [Description("Log Switch.")]
        [Category("Server Settings")]
        [DefaultValue(false)]
        public bool LogSwitch
        {
            get { return logSw; }
            set { logSw = value; }
        }

        // Include Recurrences Documents
        private bool includeRecurrences = false;

        [Description("Include Recurrences Documents")]
        [Category("Server Settings")]
        [DefaultValue(false)]
        public bool IncludeRecurrences
        {
            get { return includeRecurrences; }
            set { includeRecurrences = value; }
        }

        /// <summary>
        /// Get-only, so XmlSerializer does not write it; each read builds a new HostServer from the
        /// current name and port.
        /// </summary>
        public HostServer HostServer
        { get { return new HostServer(DorveroServerName, DorveroServerPort); } }

        /// <summary>
        /// Never throws and never returns a half-read result: a missing or unreadable file and
        /// malformed XML both end in a fresh instance with the initializer defaults.
        /// </summary>
        public static UserSettings Load(string filename)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(UserSettings));
                using (StreamReader r = new StreamReader(filename))
                {
                    try
                    {
                        return serializer.Deserialize(r) as UserSettings;
                    }
                    catch (Exception)
                    {
                        // Deserialization errors land here, while errors opening the reader land
                        // in the outer handler; both give the same default result.
                        return new UserSettings();
                    }
                }
            }
            catch (Exception)
            {
                return new UserSettings();
            }
        }

        /// <summary>
        /// StreamWriter replaces any existing file; every exception is swallowed, so the caller
        /// gets no sign that the save failed.
        /// </summary>
        public void Save(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(UserSettings));
            try
            {
                using (StreamWriter w = new StreamWriter(filename))
                {
                    serializer.Serialize(w, this);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
