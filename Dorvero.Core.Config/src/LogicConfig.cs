/*
 * Gathers the program's configuration in one shared object. ReadConfig fills the server, servers,
 * net, obs, tools and Outlook lists, the switches and the toolbars from one config file. The first
 * two Outlook entries then become WorkingDirectory and UserDirectory, from which the XML file
 * paths here are built. The Load methods write a default file when one is missing, using
 * servers[0], so ReadConfig must run first, and LoadUserConfig must run before LoadProfileConfig,
 * which copies from UserConfig.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

using Dorvero.Core.Config.Library;
using Dorvero.Core.Config.Settings;

using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;

namespace Dorvero.Core.Config
{
    public class LogicConfig
    {
        private static LogicConfig instance;

        public iniSettings CoreConfig { get; set; }

        public pwdSettings UserConfig { get; set; }

        public UserSettings OutlookConfig { get; set; }

        public Userlabels UserTextLabels { get; set; }

        public ProfileConfig ProfileConfig { get; set; }

        public List<Servers> servers = new List<Servers>();

        public List<Server> server = new List<Server>();

        public List<Tools> tools = new List<Tools>();

        public List<Net> net = new List<Net>();

        public List<Obs> obs = new List<Obs>();

        public List<Outlook> Outlook { get; set; } = new List<Outlook>();

        public Switches switches = new Switches();

        public int ServerDiffInSec { get; set; }

        public bool ThreadRuning = false;

        public string UserDomain { get; set; }

        public ToolbarCollection Toolbars = new ToolbarCollection();

        /// <summary>
        /// Creates the instance on the first call and returns that same one afterwards; the null
        /// check takes no lock.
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
        /// Path of the second server entry; null while fewer than two entries are loaded.
        /// </summary>
        public string ImageFolder => server.Count > 1 ? server[1].Path : null;

        public string IniFile => System.IO.Path.Combine(Folder.DefaultPath.FullName, "ini.xml");

        public string WorkingFile => System.IO.Path.Combine(WorkingDirectory, "metoolbar.xml");

        public string UserSettingsFile => System.IO.Path.Combine(UserDirectory, "userSettings.xml");

        public string ProfileConfigFile => System.IO.Path.Combine(UserDirectory, "ProfileConfig.xml");

        /// <summary>
        /// Value of the first Outlook entry, or the default folder until ReadConfig has filled
        /// Outlook, so WorkingFile can point elsewhere before and after reading the config.
        /// </summary>
        public string WorkingDirectory
        {
            get
            {
                string def = Folder.DefaultPath.FullName;
                if (Outlook.Count >= 1)
                    def = Outlook[0].Value;
                return def;
            }
        }

        public string UserDirectory
        {
            get
            {
                string def = Folder.DefaultPath.FullName;
                if (Outlook.Count >= 2)
                    def = Outlook[1].Value;

                return def;
            }
        }

        /// <summary>
        /// CoreConfig is reset to defaults, and the freshly built Userlabels is replaced by what
        /// Load reads from the file GetLanguageFiles picks.
        /// </summary>
        public void LoadSettings(string currentCulture)
        {
            CoreConfig = new iniSettings();

            var file = GetLanguageFiles(currentCulture);

            UserTextLabels = new Userlabels();

            UserTextLabels = Userlabels.Load(file.FullName);
        }

        public void ReadConfig(string configFile)
        {
            ReadConfig cfg = new ReadConfig(configFile);

            cfg.GetNetConfig(net);

            cfg.GetObsConfig(obs);

            cfg.GetServerConfig(server);

            cfg.GetServersConfig(servers);

            cfg.GetSwitchesConfig(switches);

            cfg.GetToolsConfig(tools);

            cfg.GetOutlookConfig(Outlook);

            cfg.GetToolBarConfig(Toolbars);
        }

        /// <summary>
        /// Days elapsed since a fixed start moment, clamped to 0..days. With 40 days elapsed and
        /// days = 30 the result is 30; with 12 elapsed it is 12; a clock set before the start gives
        /// 0.
        /// </summary>
        public int CalculatDaysBefore(int days)
        {
            System.DateTime DorveroStartUp = new DateTime(2012, 7, 1, 0, 0, 1);

            TimeSpan diff = DateTime.Now.Subtract(DorveroStartUp);

            if (diff.Days < 0)
                return 0;
            else if (diff.Days > days)
                return days;
            else
                return diff.Days;
        }

        /// <summary>
        /// Downloads to a file with an 'ny' prefix beside the local one. It returns false when the
        /// text lacks '&lt;Userlabels', and replaces the local file only when the MD5 hashes
        /// differ. The download is then deleted. Any exception, including a failed download,
        /// returns false.
        /// </summary>
        public async Task<bool> GetLanguageUpdate(string languageCode)
        {
            string localFile = System.IO.Path.Combine(UserDirectory, "text-" + languageCode + ".xml");

            using (WebClient client = new WebClient())
            {
                string webFile = System.IO.Path.Combine(UserDirectory, "nytext-" + languageCode + ".xml");

                var uriAdresse = new Uri("http://www.translations.example/files/text-" + languageCode + ".xml");

                try
                {
                    client.DownloadFile(uriAdresse, webFile);

                    var dataBlock = System.IO.File.ReadAllText(webFile);

                    if (dataBlock.IndexOf("<Userlabels") < 0)
                        return false;

                    var downloadedFileMD5 = Functions.GetMD5HashFromFile(webFile);

                    var localFileMD5 = Functions.GetMD5HashFromFile(localFile);

                    if (downloadedFileMD5 != localFileMD5)
                    {
                        if (File.Exists(localFile)) File.Delete(localFile);

                        await Task.Run(() => File.Move(webFile, localFile));
                    }

                    if (File.Exists(webFile))
                    {
                        await Task.Run(() => File.Delete(webFile));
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
        /// Writes the da-DK and en-US label files from embedded resources when absent, so the en-US
        /// fallback exists. A culture without its own file, say 'de-DE', yields text-en-US.xml.
        /// </summary>
        public FileInfo GetLanguageFiles(string languageName)
        {
            string languageFile = System.IO.Path.Combine(UserDirectory, "text-" + languageName + ".xml");
            if (!System.IO.File.Exists(System.IO.Path.Combine(UserDirectory, "text-da-DK.xml")))
            {
                string fileName = System.IO.Path.Combine(UserDirectory, "text-da-DK.xml");
                File.WriteAllText(fileName, Dorvero.Core.Config.Properties.Resources.text_da_DK);
            }

            if (!System.IO.File.Exists(System.IO.Path.Combine(UserDirectory, "text-en-US.xml")))
            {
                string fileName = System.IO.Path.Combine(UserDirectory, "text-en-US.xml");
                File.WriteAllText(fileName, Dorvero.Core.Config.Properties.Resources.text_en_US);
            }

            if (!File.Exists(languageFile))
            {
                languageFile = System.IO.Path.Combine(UserDirectory, "text-en-US.xml");
            }

            return new FileInfo(languageFile);
        }

        public void LoadUserConfig()
        {
            UserConfig = new pwdSettings();

            // A missing settings file is created holding only the company name of servers[0], so
            // servers must hold an entry. The file is then read back.
            if (!File.Exists(UserSettingsFile))
            {
                UserConfig.DorveroCompary = servers[0].Comparyname;
                UserConfig.Save(UserSettingsFile);
            }

            UserConfig = pwdSettings.Load(UserSettingsFile);

            // UserDomain changes only when the MESU switch is on and the file has a domain;
            // otherwise it keeps its previous value.
            if (switches.MESU && !string.IsNullOrEmpty(UserConfig.DorveroDomain) && UserConfig.DorveroDomain.Length > 0)
                UserDomain = UserConfig.DorveroDomain;
        }

        public void LoadOutlookConfig()
        {
            OutlookConfig = new UserSettings();

            // A missing working file is seeded with the host and port of servers[0], then read
            // back like an existing one.
            if (!File.Exists(WorkingFile))
            {
                OutlookConfig.DorveroServerName = servers[0].Hostname;
                OutlookConfig.DorveroServerPort = servers[0].Port;
                OutlookConfig.Save(WorkingFile);
            }

            OutlookConfig = UserSettings.Load(WorkingFile);
        }

        public void LoadProfileConfig()
        {
            ProfileConfig = new ProfileConfig();

            // Without a profile file, the name, encrypted password, log, slave and sync settings
            // move from UserConfig into a new profile file. They are then cleared in UserConfig
            // (SyncInterval to -1) and saved there too, so afterwards they live only in the
            // profile file. With UserConfig null the profile gets empty credentials.
            if (!File.Exists(ProfileConfigFile))
            {
                ProfileConfig.DorveroUsername = UserConfig == null ? string.Empty : UserConfig.DorveroUsername;
                ProfileConfig.DorveroPassword = UserConfig == null ? string.Empty : Cryption.Encrypt(UserConfig.DorveroPassword);
                if (UserConfig != null)
                {
                    ProfileConfig.LogSwitch = UserConfig.LogSwitch;
                    ProfileConfig.SlaveStatus = UserConfig.SlaveStatus;
                    ProfileConfig.SyncAtStartUp = UserConfig.SyncAtStartUp;
                    ProfileConfig.SyncInterval = UserConfig.SyncInterval;
                }
                ProfileConfig.Save(ProfileConfigFile);

                if (UserConfig != null)
                {
                    UserConfig.DorveroUsername = string.Empty;
                    UserConfig.DorveroPassword = string.Empty;
                    UserConfig.LogSwitch = false;
                    UserConfig.SlaveStatus = false;
                    UserConfig.SyncAtStartUp = false;
                    UserConfig.SyncInterval = -1;

                    UserConfig.Save(UserSettingsFile);
                }
            }

            ProfileConfig = ProfileConfig.Load(ProfileConfigFile);
        }

        public Servers LastClickedServer { get; set; }

    }
}
