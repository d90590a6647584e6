/*
 * Resolves and creates the application's folder tree: a company-named root under application data,
 * fixed subfolders beneath it, and a Map tree under DefaultPath, whose root BaseFolder can
 * redirect. Most DirectoryInfo getters build a new object on each read and create the directory if
 * it is missing, so reading a property touches the file system. DataWareFolder never creates its
 * folder. Nothing is cached, so MapPath and the mera folders, which chain off DefaultPath, follow
 * whatever BaseFolder holds at the time of each read. ClearMapDirectory empties part of the Map
 * tree, and GetDirectory expands placeholder paths and creates the result.
 */
using Dorvero.Core.Constants;
using System;
using System.IO;
using System.Reflection;

namespace Dorvero.Core.Constants
{
    public static class Folder
    {
        /// <summary>
        /// Empty means DefaultPath falls back to the company folder under application data.
        /// </summary>
        private static string _baseFolder = string.Empty;

        public static string BaseFolder
        {
            get { return _baseFolder; }
            set
            {
                _baseFolder = value;
                // DefaultPath is read here for its side effect: it creates the chosen folder as
                // soon as the base is set, so an unusable path throws in this setter.
                var y = DefaultPath;
            }
        }

        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI whose path is percent-escaped, for example a space as
                // %20. Unescaping restores the real name before the file name is stripped.
                var codeBase = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(codeBase.Path));
            }
        }

        public static DirectoryInfo DocumentFolder => new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal));

        public static DirectoryInfo DesktopFolder => new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

        public static DirectoryInfo ApplicationPath
        {
            get
            {
                // Created on read if missing, so callers get an existing folder. AppDataPath
                // builds the same path.
                var ret = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Contoso Office Systems"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo LogPath
        {
            get
            {
                // This folder and the ones that follow, up to PhotoProfilePath, hang off
                // ApplicationPath, so they stay in application data whatever BaseFolder holds.
                var ret = new DirectoryInfo(Path.Combine(ApplicationPath.FullName, "Logs"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo SerializingPath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(ApplicationPath.FullName, "Serializing"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo SettingsPath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(ApplicationPath.FullName, "Settings"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo TempPath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(ApplicationPath.FullName, "Temporary"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo PhotoPath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(ApplicationPath.FullName, "Photo"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo PhotoProfilePath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(ApplicationPath.FullName, "Profile"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo AppDataPath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Contoso Office Systems"));
                if (!ret.Exists) ret.Create();
                return ret;
            }
        }

        public static DirectoryInfo LibreofficeFolder
        {
            get
            {
                // Sits under the application-data root, not under DefaultPath, so BaseFolder does
                // not move it.
                var ret = new DirectoryInfo(Path.Combine(AppDataPath.FullName, "Libreoffice"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo DataWareFolder
        {
            get
            {
                // Does not create the folder. If it did, IsDataWareEnabled would always be true,
                // since it tests only whether the folder exists.
                return new DirectoryInfo(Path.Combine(DefaultPath.FullName, "DataWare"));
            }
        }

        public static bool IsDataWareEnabled => DataWareFolder.Exists;

        public static DirectoryInfo DefaultPath
        {
            get
            {
                DirectoryInfo ret = null;

                // An empty BaseFolder skips to the company folder under application data at the
                // end.
                if (!string.IsNullOrEmpty(BaseFolder))
                {
                    // Exact, case-sensitive string compare. A BaseFolder of C:\Data is used as is,
                    // while one equal to the application-data folder gets the company subfolder
                    // appended. A trailing backslash makes the strings differ and skips the
                    // append.
                    if (BaseFolder != Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData))
                    {
                        ret = new DirectoryInfo(BaseFolder);
                    }
                    else
                    {
                        ret = new DirectoryInfo(Path.Combine(BaseFolder, "Contoso Office Systems"));
                    }
                    if (!ret.Exists) ret.Create();

                    return ret;
                }

                ret = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Contoso Office Systems"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo MapPath
        {
            get
            {
                // Parent of every mera folder below, and the folder whose files ClearMapDirectory
                // deletes.
                var ret = new DirectoryInfo(Path.Combine(DefaultPath.FullName, "Map"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo MeraudPath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(MapPath.FullName, Values.UdFolderName));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo MeraindPath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(MapPath.FullName, Values.IndFolderName));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo MerasavPath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(MapPath.FullName, Values.TempFolderName));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo MeraghostPath
        {
            get
            {
                // Same folder as DorveroGhostPath: both combine MapPath with GhostFolderName.
                var ret = new DirectoryInfo(Path.Combine(MapPath.FullName, Values.GhostFolderName));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo DorveroCanceledPath
        {
            get
            {
                // Literal names here, whereas the three folders above take theirs from Values.
                var ret = new DirectoryInfo(Path.Combine(MapPath.FullName, "meracanceled"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo DorveroArkivPath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(MapPath.FullName, "meraarkiv"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo DorveroOverridePath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(MapPath.FullName, "meraoverride"));
                if (!ret.Exists) ret.Create();

                return ret;
            }
        }

        public static DirectoryInfo DorveroGhostPath
        {
            get
            {
                var ret = new DirectoryInfo(Path.Combine(MapPath.FullName, Values.GhostFolderName));
                if (!ret.Exists) ret.Create();
                return ret;
            }
        }

        public static void ClearMapDirectory()
        {
            // Only files directly inside Map are deleted. Its subfolders, including the mera
            // folders, are kept.
            var di = Directory.GetFiles(MapPath.FullName);
            foreach (var elm in di)
            {
                File.Delete(elm);
            }
            // Every subfolder of merasav is removed recursively, while merasav itself stays.
            // Nothing catches errors, so a file that cannot be deleted stops the clear partway
            // with an exception.
            var di2 = MerasavPath.GetDirectories();
            foreach (var elm in di2)
            {
                elm.Delete(true);
            }
        }

        public static DirectoryInfo GetDirectory(string path)
        {
            var ret = path;

            // Each token is tested against the original path but replaced in ret, so the
            // replacements accumulate. Matching is case-sensitive, so %appdata% is left untouched.
            // Example: %APPDATA%\Cache becomes the user's application-data folder followed by
            // \Cache.
            if (path.IndexOf("%USERPROFILE%") >= 0)
            {
                ret = path.Replace("%USERPROFILE%",
                    Environment.GetFolderPath(
                    Environment.SpecialFolder.UserProfile
                    ));
            }

            if (path.IndexOf("%APPDATA%") >= 0)
            {
                ret = ret.Replace("%APPDATA%",
                    Environment.GetFolderPath(
                    Environment.SpecialFolder.ApplicationData
                    ));
            }

            // Replaced with a fixed C:\Program Files, not read from the environment as
            // ProgramFilesx86 does.
            if (path.IndexOf("%PROGRAMFILES%") >= 0)
            {
                ret = ret.Replace("%PROGRAMFILES%",
                        "C:\\Program Files"
                    );
            }

            // path must not be null, since IndexOf is called on it. The resulting folder is
            // created if missing.
            var ret2 = new DirectoryInfo(ret);

            if (!ret2.Exists) ret2.Create();

            return ret2;
        }

        private static string ProgramFilesx86()
        {
            // True for a 64-bit process, or for a 32-bit process on 64-bit Windows, where
            // PROCESSOR_ARCHITEW6432 is set. Both cases read the x86 Program Files variable.
            if (8 == IntPtr.Size || (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }
    }
}
