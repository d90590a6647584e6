/*
 * Holds a profile's login and sync settings and stores them as an XML file through XmlSerializer.
 * Load never throws and falls back to a default instance, while Save lets any write error reach
 * the caller.
 */
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Dorvero.Core.Config.Settings
{
    public class ProfileConfig
    {
        [Description("The Dorvero Login Username.")]
        [Category("Profile Settings")]
        [DefaultValue("")]
        public string DorveroUsername { get; set; } = string.Empty;

        [Description("The Dorvero Login Password.")]
        [Category("Profile Settings")]
        [DefaultValue("")]
        [PasswordPropertyText(true)]
        public string DorveroPassword { get; set; } = string.Empty;

        [Description("User Set the Outlook to be a slaves, it will only get data form dorvero not set it in dorvero.")]
        [Category("Profile Settings")]
        [DefaultValue(false)]
        public bool SlaveStatus { get; set; } = false;

        [Description("Log Switch.")]
        [Category("Profile Settings")]
        [DefaultValue(false)]
        public bool LogSwitch { get; set; } = false;

        [Description("Auto Sync.")]
        [Category("Profile Settings")]
        [DefaultValue(false)]
        public bool SyncAtStartUp { get; set; } = false;

        [Description("Tid Interval i min.")]
        [Category("Profile Settings")]
        [DefaultValue(-1)]
        public int SyncInterval { get; set; } = -1;

        public static ProfileConfig Load(string filename)
        {
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(ProfileConfig));
                using (StreamReader rd = new StreamReader(filename))
                {
                    return xs.Deserialize(rd) as ProfileConfig;
                }
            }
            catch (System.Exception)
            {
                // Any failure, such as a missing file or malformed XML, gives all defaults, so a
                // caller cannot tell a failed load from a new profile.
                return new ProfileConfig();
            }
        }

        public void Save(string filename)
        {
            // The serializer is built outside the try block, so an error while creating it also
            // reaches the caller.
            XmlSerializer xs = new XmlSerializer(typeof(ProfileConfig));
            try
            {
                using (StreamWriter wr = new StreamWriter(filename))
                {
                    xs.Serialize(wr, this);
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }
}
