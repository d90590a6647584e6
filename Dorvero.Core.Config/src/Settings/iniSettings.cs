/*
 * Stores the Dorvero ini directory and round-trips it to an XML file with XmlSerializer. Unlike
 * ProfileConfig, Load catches nothing, so a missing or malformed file throws to the caller.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Dorvero.Core.Config.Settings
{
    public class iniSettings
    {
        /// <summary>
        /// Starts as empty to match DefaultValue, so XmlSerializer omits an unchanged value and
        /// reading it back gives the empty string again.
        /// </summary>
        private string dorveroIniDirectory = "";

        [Description("Dorvero Ini Directory.")]
        [Category("Dorvero Settings")]
        [DefaultValue("")]
        public string DorveroIniDirectory
        {
            get
            {
                return dorveroIniDirectory;
            }
            set
            {
                dorveroIniDirectory = value;
            }
        }

        public static iniSettings Load(string filename)
        {
            XmlSerializer xs = new XmlSerializer(typeof(iniSettings));
            using (StreamReader rd = new StreamReader(filename))
            {
                return xs.Deserialize(rd) as iniSettings;
            }
        }

        public void Save(string filename)
        {
            XmlSerializer xs = new XmlSerializer(typeof(iniSettings));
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
