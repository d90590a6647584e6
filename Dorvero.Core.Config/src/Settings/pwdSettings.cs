/*
 * Stores the user's connection, document handling, extraction and synchronization options in
 * private fields behind properties, and moves them to and from an XML file through XmlSerializer.
 * Field initializers carry the defaults, and each property's DefaultValue attribute repeats the
 * same value for the property grid and for XmlSerializer, which omits a value equal to it when
 * saving. Load falls back to a fresh instance on any error, while Save lets errors reach the
 * caller, so reading never fails but writing can. Only public read/write properties take part in
 * the file; the internal ones live in memory only.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Dorvero.Core.Config.Settings
{
    /// <summary>
    /// XmlSerializer needs a parameterless constructor. The implicit one here creates an instance
    /// holding every field default listed below.
    /// </summary>
    public class pwdSettings
    {
        /// <summary>
        /// Each initializer must agree with the DefaultValue on its property. Save leaves out a
        /// value equal to the DefaultValue, and Load then keeps the initializer. For example, if
        /// autoRename started false while AutoRename kept DefaultValue(true), a saved true would be
        /// omitted and would come back as false.
        /// </summary>
        private string dorveroWorkingDirectory = @"c:\meragui";
        private bool autoUpdateEmne = true;
        private bool autoRename = true;
        private bool userUpdateEmne = false;
        private bool vidersendEmail = false;
        private bool extractionPDF = false;
        private bool extractionTXT = false;
        private bool extractionDOC = false;
        private bool extractionXLS = false;
        private bool extractionZIP = false;
        private bool extractionRAR = false;
        private bool extractionXML = false;
        private bool extractionALL = false;
        private bool outlookAutoUpdate = false;
        private bool SlaveDontUpdateDORVERO = false;
        private bool logSw = false;
        private bool syncAtStartUp = false;
        /// <summary>
        /// These initializers match DefaultValue(-1) and DefaultValue(5), so a file holding those
        /// values has no SyncInterval or SyncTidDif element.
        /// </summary>
        private int syncInterval = -1;
        private int tidDif = 5;

        /// <summary>
        /// The empty-string initializer means neither a fresh instance nor a failed Load yields
        /// null here. That value equals the DefaultValue, so Save leaves it out.
        /// </summary>
        [Description("The Dorvero Login Compary."), Category("Dorvero Settings"), DefaultValue("")]
        public string DorveroCompary { get; set; } = string.Empty;

        /// <summary>
        /// This property is internal, so XmlSerializer neither writes nor reads it. After Load it
        /// always holds the initializer value, and only code in this assembly can set it for the
        /// running session.
        /// </summary>
        [Description("The Dorvero Login Username."), Category("Dorvero Settings"), DefaultValue("")]
        internal string DorveroUsername { get; set; } = string.Empty;

        /// <summary>
        /// PasswordPropertyText asks a property grid to mask the text. Like DorveroUsername, this
        /// property is internal, so it stays out of the XML file that Save writes.
        /// </summary>
        [Description("The Dorvero Login Password."), Category("Dorvero Settings"), DefaultValue(""), PasswordPropertyText(true)]
        internal string DorveroPassword { get; set; } = string.Empty;

        [Description("The Dorvero Domain."), Category("Dorvero Settings"), DefaultValue("")]
        public string DorveroDomain { get; set; } = string.Empty;

        /// <summary>
        /// The setter stores any string, including null, without checking that the directory
        /// exists. Save writes the raw value and omits it when it is null.
        /// </summary>
        [Description("Dorvero Working Directory."), Category("Dorvero Settings"), DefaultValue(@"c:\meragui")]
        public string DorveroWorkingDirectory 
        { 
            get
            {
                return dorveroWorkingDirectory;
            } 
            set
            {
                dorveroWorkingDirectory = value;
            }
        }

        //Document Settings

        [Category("Document Settings"), DefaultValue(true)]
        public bool AutoUpdateEmne
        {
            get
            {
                return autoUpdateEmne;
            }
            set
            {
                autoUpdateEmne = value;
            }
        }
        /// <summary>
        /// AutoRename and AutoUpdateEmne are the only Document Settings entries that are on by
        /// default. A file saved with both still true lacks their elements, and Load restores them
        /// as true from the initializers.
        /// </summary>
        [Category("Document Settings"), DefaultValue(true)]
        public bool AutoRename
        {
            get
            {
                return autoRename;
            }
            set
            {
                autoRename = value;
            }
        }
        [Category("Document Settings"), DefaultValue(false)]
        public bool UserUpdateEmne
        {
            get
            {
                return userUpdateEmne;
            }
            set
            {
                userUpdateEmne = value;
            }
        }
        [Category("Document Settings"), DefaultValue(false)]
        public bool VidersendEmail
        {
            get
            {
                return vidersendEmail;
            }
            set
            {
                vidersendEmail = value;
            }
        }

        /// <summary>
        /// Each extraction flag is stored on its own. ExtractionALL is a separate field and is not
        /// combined with the per-type flags anywhere in this class.
        /// </summary>
        [Category("Document Extraction"), DefaultValue(false)]
        public bool ExtractionPDF
        {
            get
            {
                return extractionPDF;
            }
            set
            {
                extractionPDF = value;
            }
        }
        [Category("Document Extraction"), DefaultValue(false)]
        public bool ExtractionTXT
        {
            get
            {
                return extractionTXT;
            }
            set
            {
                extractionTXT = value;
            }
        }
        [Category("Document Extraction"), DefaultValue(false)]
        public bool ExtractionDOC
        {
            get
            {
                return extractionDOC;
            }
            set
            {
                extractionDOC = value;
            }
        }
        [Category("Document Extraction"), DefaultValue(false)]
        public bool ExtractionXLS
        {
            get
            {
                return extractionXLS;
            }
            set
            {
                extractionXLS = value;
            }
        }
        [Category("Document Extraction"), DefaultValue(false)]
        public bool ExtractionZIP
        {
            get
            {
                return extractionZIP;
            }
            set
            {
                extractionZIP = value;
            }
        }
        [Category("Document Extraction"), DefaultValue(false)]
        public bool ExtractionRAR
        {
            get
            {
                return extractionRAR;
            }
            set
            {
                extractionRAR = value;
            }
        }
        [Category("Document Extraction"), DefaultValue(false)]
        public bool ExtractionXML
        {
            get
            {
                return extractionXML;
            }
            set
            {
                extractionXML = value;
            }
        }
        [Category("Document Extraction"), DefaultValue(false)]
        public bool ExtractionALL
        {
            get
            {
                return extractionALL;
            }
            set
            {
                extractionALL = value;
            }
        }

        //Program Settings
        [Description("User Confim whith order there is the news one."), Category("Program Settings"), DefaultValue(false)]
        public bool OutlookAutoUpdate
        {
            get
            {
                return outlookAutoUpdate;
            }
            set
            {
                outlookAutoUpdate = value;
            }
        }
        /// <summary>
        /// SlaveStatus, LogSwitch and SyncAtStartUp are internal, so their values are never saved,
        /// and every Load returns them as false from the field initializers.
        /// </summary>
        [Description("User Set the Outlook to be a slaves, it will only get data form dorvero not set it in dorvero."), Category("Program Settings"), DefaultValue(false)]
        internal bool SlaveStatus 
        {
            get
            {
                return SlaveDontUpdateDORVERO;
            }
            set
            {
                SlaveDontUpdateDORVERO = value;
            }
        }

        //Server Settings
        [Description("Log Switch."), Category("Server Settings"), DefaultValue(false)]
        internal bool LogSwitch { 
            get
            {
                return logSw;
            } 
            set
            {
                logSw = value;
            }
        }

        //client Settings
        [Description("Auto Sync."), Category("client Settings"), DefaultValue(false)]
        internal bool SyncAtStartUp
        {
            get
            {
                return syncAtStartUp;
            }
            set
            {
                syncAtStartUp = value;
            }
        }

        /// <summary>
        /// There is no range check: any int, including the -1 default, is stored as is. Only values
        /// other than -1 produce a SyncInterval element in the file.
        /// </summary>
        [Description("Tid Interval i min."), Category("client Settings"), DefaultValue(-1)]
        public int SyncInterval
        {
            get
            {
                return syncInterval;
            }
            set
            {
                syncInterval = value;
            }
        }

        /// <summary>
        /// The backing field is tidDif, but the XML element takes the property name SyncTidDif.
        /// </summary>
        [Description("Tid Dif i sec."), Category("client Settings"), DefaultValue(5)]
        public int SyncTidDif
        {
            get
            {
                return tidDif;
            }
            set
            {
                tidDif = value;
            }
        }

        //Load og save
        public static pwdSettings Load(string filename)
        {
            // Any failure, such as a missing file, malformed XML or a wrong root element, is
            // caught and replaced by a new instance. Callers then get the defaults, for example
            // SyncInterval -1 and SyncTidDif 5, with no sign that the file was not read.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(pwdSettings));

                using (StreamReader reader = new StreamReader(filename))
                {
                    return serializer.Deserialize(reader) as pwdSettings;
                }
            }
            catch (Exception)
            {
                // A value set on the failed path never reaches the file unless the caller later
                // calls Save, and that Save would overwrite the old file with defaults.
                return new pwdSettings();
            }
        }

        /// <summary>
        /// Serializes the current public property values to filename, creating the file or
        /// replacing its contents.
        /// </summary>
        public void Save(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(pwdSettings));

            // Write and serialisation errors are passed on to the caller. The file may still be
            // left truncated.
            try
            {
                using (StreamWriter writer = new StreamWriter(filename))
                {
                    // Passing this writes the instance itself. Values equal to their DefaultValue
                    // and null strings are left out of the output.
                    serializer.Serialize(writer, this);
                }
            }
            catch (Exception)
            { throw; }
        }
    }
}
