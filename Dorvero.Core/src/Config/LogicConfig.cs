/*
 * Holds the add-in's settings in one shared instance. The folder entries read from the config file
 * decide the working and user directories, and every settings file path is built from those two
 * directories. After ReadConfig fills the lists, the Load methods each create their file from the
 * first server entry when it is missing and then read it back from disk. LoadProfileConfig moves
 * credentials out of the user settings, so it must run after LoadUserConfig. The language helpers
 * pick or refresh the text file behind the interface labels.
 */
namespace Dorvero.Core.Config
{
    using Constants;
    using static Constants.Folder;
    using Constants.Library;
    using Dorvero.Core.Config.Library;
    using Dorvero.Core.Config.Settings;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Threading.Tasks;
    using Path = System.IO.Path;
    
    /// <summary>
    /// Gives access to the parsed config lists and to the user, working-folder and profile settings
    /// that are loaded from the directories those lists name.
    /// </summary>
    public class LogicConfig
    {
        public List<Dorvero.Core.Config.Library.Servers> servers = new List<Dorvero.Core.Config.Library.Servers>();
        public List<Dorvero.Core.Config.Library.Server> server = new List<Dorvero.Core.Config.Library.Server>();
        public List<Dorvero.Core.Config.Library.Tools> tools = new List<Dorvero.Core.Config.Library.Tools>();
        public List<Dorvero.Core.Config.Library.Net> net = new List<Dorvero.Core.Config.Library.Net>();
        public List<Dorvero.Core.Config.Library.Obs> obs = new List<Dorvero.Core.Config.Library.Obs>();
        public Dorvero.Core.Config.Library.Switches switches = new Dorvero.Core.Config.Library.Switches();
        public bool ThreadRuning;
        private static LogicConfig instance;

        public Dorvero.Core.Config.Library.ToolbarCollection Toolbars { get; } = new Dorvero.Core.Config.Library.ToolbarCollection();

        public Dorvero.Core.Config.Library.FileCollection Files { get; } = new Dorvero.Core.Config.Library.FileCollection();

        public iniSettings CoreConfig { get; set; }

        public pwdSettings UserConfig { get; set; }

        public UserSettings OutlookConfig { get; set; }

        public Userlabels UserTextLabels { get; set; }

        public ProfileConfig ProfileConfig { get; set; }

        public int ServerDiffInSec { get; set; }

        public string UserDomain { get; set; }

        /// <summary>
        /// Creates the shared instance on first use, so every caller reads the same lists and
        /// settings.
        /// </summary>
        public static LogicConfig GetInstance()
        {
            if (instance == null)
            {
                instance = new LogicConfig();
            }

            return instance;
        }

        /// <summary>
        /// The second server entry gives the image folder; with fewer than two entries the result
        /// is null.
        /// </summary>
        public string ImageFolder => server.Count <= 1 ? null : server[1].Path;

        public string IniFile => Path.Combine(AppDataPath.FullName, "ini.xml");

        public string WorkingFile
        {
            get
            {
                return Path.Combine(this.WorkingDirectory, "metoolbar.xml");
            }
        }

        public string UserSettingsFile
        {
            get
            {
                return Path.Combine(this.UserDirectory, "userSettings.xml");
            }
        }

        public string ProfileConfigFile
        {
            get
            {
                return Path.Combine(this.UserDirectory, "ProfileConfig.xml");
            }
        }

        /// <summary>
        /// The first folder entry overrides the default path; with no entries the default path is
        /// used.
        /// </summary>
        public string WorkingDirectory
        {
            get
            {
                string folderPath = DefaultPath.FullName;
                if (Outlook.Count >= 1)
                {
                    folderPath = Outlook[0].Value;
                }

                return folderPath;
            }
        }

        /// <summary>
        /// Only the second folder entry counts here, so with a single entry the user files go to
        /// the default path while the working file follows that entry.
        /// </summary>
        public string UserDirectory
        {
            get
            {
                string folderPath = DefaultPath.FullName;
                if (Outlook.Count >= 2)
                {
                    folderPath = Outlook[1].Value;
                }

                return folderPath;
            }
        }


        public Dorvero.Core.Config.Library.Servers LastClickedServer { get; set; }

        public List<Dorvero.Core.Config.Library.Outlook> Outlook { get; set; } = new List<Dorvero.Core.Config.Library.Outlook>();

        /// <summary>
        /// Labels come from GetLanguageFiles, so a culture with no file on disk loads the English
        /// labels.
        /// </summary>
        public void LoadSettings(string currentCulture)
        {
            this.CoreConfig = new iniSettings();
            var languageName = this.GetLanguageFiles(currentCulture);

            this.UserTextLabels = new Userlabels();
            this.UserTextLabels =Userlabels.Load(languageName.FullName);
        }

        /// <summary>
        /// Fills the public lists in place from one file; the Load methods and directory properties
        /// depend on the server and folder entries set here.
        /// </summary>
        public void ReadConfig(string configFile)
        {
            ReadConfig configToolbars = new ReadConfig(configFile);
            configToolbars.GetNetConfig(net);
            configToolbars.GetObsConfig(obs);
            configToolbars.GetServerConfig(server);
            configToolbars.GetServersConfig(servers);
            configToolbars.GetSwitchesConfig(switches);
            configToolbars.GetToolsConfig(tools);
            configToolbars.GetOutlookConfig(Outlook);
            configToolbars.GetToolBarConfig(Toolbars);
           
            configToolbars.GetFilesConfig(Files);
          
        }

        /// <summary>
        /// Returns the days elapsed since a fixed start, limited to the range 0 to days. For
        /// example, with days = 30 and 500 days elapsed it returns 30, with 12 days elapsed it
        /// returns 12, and a clock set before the start gives 0.
        /// </summary>
        public int CalculatDaysBefore(int days)
        {
            DateTime dateNow = DateTime.Now;
            DateTime dateStart = new DateTime(2012, 7, 1, 0, 0, 1);
            TimeSpan diff = dateNow.Subtract(dateStart);
            if (diff.Days < 0)
            {
                return 0;
            }

            if (diff.Days > days)
            {
                return days;
            }

            return diff.Days;
        }

        /// <summary>
        /// Returns true when a valid file was fetched, whether or not it replaced the local copy,
        /// and false on any exception or when the download lacks the Userlabels root tag.
        /// </summary>
        public async Task<bool> GetLanguageUpdate(string languageCode)
        {
            string localFile = Path.Combine(this.UserDirectory, "text-" + languageCode + ".xml");
            using (WebClient client = new WebClient())
            {
                // Downloads go to a separate temporary name so the current language file stays
                // intact until the new one has been checked.
                string webFile = Path.Combine(this.UserDirectory, "nytext-" + languageCode + ".xml");
                Uri uri = new Uri("https://www.languages.example/files/text-" + languageCode + ".xml");
                try
                {
                    client.DownloadFile(uri, webFile);
                    // Content without the Userlabels tag, such as an error page, is rejected
                    // before it can replace the working file.
                    if (File.ReadAllText(webFile).IndexOf("<Userlabels") < 0)
                    {
                        return false;
                    }

                    string webHash = Functions.GetMD5HashFromFile(webFile);
                    string faktiskHash = Functions.GetMD5HashFromFile(localFile);
                    // Equal hashes mean the content is unchanged, so the local file is kept and
                    // only the temporary copy is removed.
                    if (webHash != faktiskHash)
                    {
                        // The old file is deleted first because File.Move throws when the target
                        // already exists.
                        if (File.Exists(localFile))
                        {
                            File.Delete(localFile);
                        }

                        await Task.Run(() =>
                        {
                            File.Move(webFile, localFile);
                        });
                    }

                    if (File.Exists(webFile))
                    {
                        await Task.Run(() =>
                        {
                            File.Delete(webFile);
                        });
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Writes the built-in Danish and English files into the user directory when they are
        /// absent, which guarantees the English fallback exists. For example, a request for fr-FR
        /// with no text-fr-FR.xml present returns text-en-US.xml.
        /// </summary>
        public FileInfo GetLanguageFiles(string languageName)
        {
            string languageNameResult = Path.Combine(this.UserDirectory, "text-" + languageName + ".xml");
         
            if (!File.Exists(Path.Combine(this.UserDirectory, "text-da-DK.xml")))
            {
                File.WriteAllText(Path.Combine(this.UserDirectory, "text-da-DK.xml"), Properties.Resources.text_da_DK);
            }

            if (!File.Exists(Path.Combine(this.UserDirectory, "text-en-US.xml")))
            {
                File.WriteAllText(Path.Combine(UserDirectory, "text-en-US.xml"), Properties.Resources.text_en_US);
            }

            if (!File.Exists(languageNameResult))
            {
                languageNameResult = Path.Combine(this.UserDirectory, "text-en-US.xml");
            }

            return new FileInfo(languageNameResult);
        }

        /// <summary>
        /// Requires at least one server entry: on first run the company name is taken from
        /// servers[0] and saved, and with an empty list this throws.
        /// </summary>
        public void LoadUserConfig()
        {
            this.UserConfig = new pwdSettings();
            if (!File.Exists(UserSettingsFile))
            {
                UserConfig.DorveroCompary = servers[0].Comparyname;
                UserConfig.Save(UserSettingsFile);
            }

            // The settings are always reread from disk, so a freshly created file and an existing
            // one take the same path.
            UserConfig = pwdSettings.Load(UserSettingsFile);
            // The domain is copied only when the MESU switch is on and a domain is stored;
            // otherwise UserDomain keeps its previous value.
            if (switches.MESU && !string.IsNullOrEmpty(UserConfig.DorveroDomain) && UserConfig.DorveroDomain.Length > 0)
            {
                UserDomain = UserConfig.DorveroDomain;
            }
        }

        /// <summary>
        /// Seeds a missing working file with the host name and port of the first server entry, then
        /// loads it.
        /// </summary>
        public void LoadOutlookConfig()
        {
            this.OutlookConfig = new UserSettings();
            if (!File.Exists(WorkingFile))
            {
                OutlookConfig.DorveroServerName = servers[0].Hostname;
                OutlookConfig.DorveroServerPort = servers[0].Port;
                OutlookConfig.Save(WorkingFile);
            }

            OutlookConfig = UserSettings.Load(WorkingFile);
        }

        /// <summary>
        /// On first run, moves credentials and sync options from the user settings into a new
        /// profile file, storing the password encrypted.
        /// </summary>
        public void LoadProfileConfig()
        {
            this.ProfileConfig = new ProfileConfig();
            if (!File.Exists(ProfileConfigFile))
            {
                ProfileConfig.DorveroUsername = this.UserConfig == null ? string.Empty : UserConfig.DorveroUsername;
                ProfileConfig.DorveroPassword = this.UserConfig == null ? string.Empty : Cryption.Encrypt(UserConfig.DorveroPassword);
                // These lines dereference UserConfig with no null check, so LoadUserConfig must
                // already have run.
                ProfileConfig.LogSwitch = UserConfig.LogSwitch;
                ProfileConfig.SlaveStatus = UserConfig.SlaveStatus;
                ProfileConfig.SyncAtStartUp = UserConfig.SyncAtStartUp;
                ProfileConfig.SyncInterval = UserConfig.SyncInterval;
                // The profile is saved before the user settings are cleared, so a failure between
                // the two saves leaves the values in both files rather than in neither.
                ProfileConfig.Save(ProfileConfigFile);
                UserConfig.DorveroUsername = string.Empty;
                UserConfig.DorveroPassword = string.Empty;
                UserConfig.LogSwitch = false;
                UserConfig.SlaveStatus = false;
                UserConfig.SyncAtStartUp = false;
                // Clearing and saving the user settings leaves the profile file as the only copy
                // of the credentials; because the profile now exists, this migration does not run
                // again.
                UserConfig.SyncInterval = -1;
                UserConfig.Save(UserSettingsFile);
            }

            ProfileConfig = ProfileConfig.Load(ProfileConfigFile);
        }
    }
}
