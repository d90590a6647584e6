namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pSystem
    {
        /// <summary>
        /// Gets System Hostname
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// Path set in Server System Settings
        /// </summary>
        public string Path { get; private set; }

        /// <param name="path">DocumentRoot set in Server System Settings</param>
        public pSystem(string path)
        {
            Path = path;
        }

        public string WindowsPath
        {
            get
            {
                return Path.Replace("/", @"\");
            }
        }
    }
}
