/*
 * Holds the application's user settings and persists them as XML in AppSettings.xml under the
 * settings folder. Load reads that file through XmlSerializer and falls back to a fresh instance
 * with the initializer values when the file does not exist; Save writes the current instance back
 * to the same path. Each property pairs an initializer with a matching DefaultValue attribute, and
 * the two must stay equal: XmlSerializer leaves out members whose value equals their DefaultValue,
 * so a later Load sees only the initializer for those members.
 */
using Dorvero.Core.Constants;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Dorvero.Core.Config
{
    public class AppSettings
    {
        [Description("Font Name")]
        [Category("WindowsApp Settings")]
        [DefaultValue("Tahoma")]
        public string FontName { get; set; } = "Tahoma";

        [Description("Font Size")]
        [Category("WindowsApp Settings")]
        [DefaultValue(10F)]
        public float FontSize { get; set; } = 10F;

        [Description("MasterDataScreen Width MAX%")]
        [Category("WindowsApp Settings")]
        [DefaultValue((float).96)]
        public float LoadWidth { get; set; } = (float).96;

        [Description("MasterDataScreen Height MAX%")]
        [Category("WindowsApp Settings")]
        [DefaultValue((float)0.82)]
        public float LoadHeight { get; set; } = (float)0.82;

        [Description("TextBox Height")]
        [Category("WindowsApp Settings")]
        [DefaultValue(0)]
        public int TextBoxHeight { get; set; } = 0;

        [Description("ActualSize Y On Saved")]
        [Category("WindowsApp Settings")]
        [DefaultValue(24)]
        public int ActualSize_Y { get; set; } = 24;

        [Description("TextBox ScaleFont")]
        [Category("WindowsApp Settings")]
        [DefaultValue(false)]
        public bool ScaleFont { get; set; } = false;

        [Description("Dorvero Inifile")]
        [Category("App Settings")]
        [DefaultValue("")]
        public string ConfigFile { get; set; } = string.Empty;

        [Description("Show Server")]
        [Category("App Settings")]
        [DefaultValue(true)]
        public bool ServerShowed { get; set; } = true;

        [Description("Working Directory")]
        [Category("App Settings")]
        [DefaultValue("")]
        public string WorkingDirectory { get; set; } = string.Empty;

        [Description("Log")]
        [Category("App Settings")]
        [DefaultValue(false)]
        public bool Log { get; set; } = false;

        [Description("Interface Designs")]
        [Category("App Settings")]
        [DefaultValue(InterfaceDesignsState.OwnerDocumentInterface)]
        public InterfaceDesignsState InterfaceDesigns { get; set; } = InterfaceDesignsState.OwnerDocumentInterface;

        [Description("Initial Directory")]
        [Category("App Settings")]
        [DefaultValue("")]
        public string InitialDirectory { get; set; } = string.Empty;

        /// <summary>
        /// Recomputed on every access from Folder.SettingsPath, so a change to that path moves
        /// where both Load and Save look.
        /// </summary>
        public static FileInfo AppSettingsFile => new FileInfo(Path.Combine(Folder.SettingsPath.FullName, "AppSettings.xml"));

        public static AppSettings Load()
        {
            XmlSerializer xs = new XmlSerializer(typeof(AppSettings));
            
            // Only a missing file is treated as a first run that yields defaults; other IO or XML
            // errors reach the caller.
            try
            {
                using (StreamReader rd = new StreamReader(AppSettingsFile.FullName))
                {             
                    return xs.Deserialize(rd) as AppSettings;
                }

            }
            catch (FileNotFoundException)
            {
                return new AppSettings();
            }
        }

        public void Save()
        {
            XmlSerializer xs = new XmlSerializer(typeof(AppSettings));
            // Every exception raised while opening or serializing is caught and ignored, so the
            // caller gets no indication whether the file was written.
            try
            {
                // StreamWriter replaces any existing file content rather than merging with it.
                using (StreamWriter wr = new StreamWriter(AppSettingsFile.FullName))
                {
                    xs.Serialize(wr, this);
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
