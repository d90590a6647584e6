/*
 * Reads named groups from a configuration file and fills caller-supplied collections and objects
 * with typed entries. The constructor loads the file once into a ConfigCollection. Each Get…Config
 * method then queries one group (SWITCHES, NET, TOOLBAR, TOOLS, SERVERS, FILES, SERVER, OBS,
 * OUTLOOK) and splits or parses the stored strings before constructing items. The methods only
 * append to the collections they receive, so calling one twice with the same list adds every entry
 * again.
 */
using System.Collections.Generic;

using Dorvero.Core.Config.Library;

using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;

using System.Linq;

namespace Dorvero.Core.Config
{
    public class ReadConfig
    {
        private ConfigCollection Configs;

        public ReadConfig(string filename)
        {
            Configs = new ConfigCollection(filename);
        }

        public void GetSwitchesConfig(Switches switches)
        {
            // A missing LGNB entry falls back to "D964". One leading D or d is skipped before
            // parsing, so "D964" gives 964 and "d12" gives 12.
            string strPRSC = (Configs.GetConfig("SWITCHES", "LGNB") == null) ? "D964" : Configs.GetConfig("SWITCHES", "LGNB").Value;
            int index = 0;
            if (strPRSC[0] == 'D' || strPRSC[0] == 'd')
                index = 1;

            switches.LGNB = Functions.GetIntValue(strPRSC.Substring(index), 0);

            string strFOSZ = (Configs.GetConfig("SWITCHES", "FOSZ") == null) ? "" : Configs.GetConfig("SWITCHES", "FOSZ").Value;
            switches.FOSZ = Functions.GetIntValue(strFOSZ, 0);

            string strMENU = (Configs.GetConfig("SWITCHES", "MENU") == null) ? "" : Configs.GetConfig("SWITCHES", "MENU").Value;
            switches.MENU = Functions.GetIntValue(strMENU, 0);

            string strMESU = (Configs.GetConfig("SWITCHES", "MESU") == null) ? "" : Configs.GetConfig("SWITCHES", "MESU").Value;
            // Only parsed values greater than zero set the flag; zero or negative results leave it
            // false.
            switches.MESU = Functions.GetIntValue(strMESU, 0) <= 0 ? false : true;

            string strOUTA = (Configs.GetConfig("SWITCHES", "OUTA") == null) ? "" : Configs.GetConfig("SWITCHES", "OUTA").Value;
            switches.OUTA = Functions.GetIntValue(strOUTA, 0) <= 0 ? false : true;

            string strPRSCA = (Configs.GetConfig("SWITCHES", "PRSC") == null) ? "" : Configs.GetConfig("SWITCHES", "PRSC").Value;
            switches.PRSC = Functions.GetIntValue(strPRSCA, 0);

            string strDBGC = (Configs.GetConfig("SWITCHES", "DBGC") == null) ? "" : Configs.GetConfig("SWITCHES", "DBGC").Value;
            // An absent entry and an empty value are treated alike, and both fall back to the
            // built-in default string.
            switches.DefaultBackGoundColor = new Color(strDBGC.Length > 0 ? strDBGC : "000128128");
        }

        public void GetNetConfig(List<Net> net)
        {
            foreach (var item in Configs.GetItemsByGroup("NET"))
            {
                // Each value must contain at least one underscore. Only the first two parts are
                // used, and any further ones are ignored.
                string[] list = item.Value.Split('_');

                net.Add(new Net(item.Key, list[0], list[1]));
            }
        }

        public void GetToolBarConfig(ToolbarCollection toolbars)
        {
            foreach (var item in Configs.GetItemsByGroup("TOOLBAR"))
            {
                string[] list = item.Value.Split(',');
                int def = 0;

                // The finally block adds the toolbar even if parsing the second field throws, with
                // def still 0, and the exception then continues to the caller. "A,1" yields
                // Toolbar("A", 1), and "A" alone yields Toolbar("A", 0).
                try
                {
                    def = list.Length > 1 ? Functions.GetIntValue(list[1], 0) : 0;
                }
                finally
                {
                    toolbars.Add(new Toolbar(list[0], def));
                }
            }
        }

        public void GetToolsConfig(List<Tools> tools)
        {
            foreach (var item in Configs.GetItemsByGroup("TOOLS"))
            {
                tools.Add(new Tools(item.Key, item.Value));
            }
        }

        public void GetServersConfig(List<Servers> servers)
        {
            var i = 0;
            foreach (var item in Configs.GetItemsByGroup("SERVERS"))
            {
                // Appending three commas guarantees at least four fields, so short values get
                // empty strings instead of an index error: "h,80" gives h, 80, "", "". The index i
                // numbers entries from 0 in the order the group returns them.
                string[] list = (item.Value + ",,,").Split(',');

                servers.Add(new Servers(i++, list[0], Functions.GetIntValue(list[1], 0), list[2], list[3]));
            }
        }

        public void GetFilesConfig(FileCollection files)
        {
            foreach (var item in Configs.GetItemsByGroup("FILES"))
            {
                files.Add(new Files(item.Key, item.Value));
            }
        }

        public void GetServerConfig(List<Server> server)
        {
            foreach (var item in Configs.GetItemsByGroup("SERVER"))
            {
                server.Add(new Server(item.Value));
            }
        }

        public void GetObsConfig(List<Obs> obs)
        {
            foreach (var item in Configs.GetItemsByGroup("OBS"))
            {
                obs.Add(new Obs(item.Value));
            }

            // The default entry is added only when the list is still empty after the loop, and
            // that count includes any items the caller put in beforehand.
            if (obs.Count > 0)
                return;

            obs.Add(new Obs(string.Format("D851+137+")));
        }

        public void GetOutlookConfig(List<Outlook> outlook)
        {
            var i = 0;
            foreach (var item in Configs.GetItemsByGroup("OUTLOOK"))
            {
                outlook.Add(new Outlook(i++, item.Key, item.Value));

                // For keys "00" and "01", the stored value is replaced by the full path that
                // Folder.GetDirectory resolves. Last() is the item just added.
                switch (item.Key)
                {
                    case "00":
                    case "01":
                        outlook.Last().Value = Folder.GetDirectory(item.Value).FullName;
                        break;
                }
            }
        }
    }
}
