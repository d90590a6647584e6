using System.IO;
using Dorvero.Core.Config;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using Dorvero.Core.Debugging.Library;
using Dorvero.Core.Constants;
using Xunit;

namespace Core.Tests
{
    public class ConfigTests
    {
        private static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        // The shared INI fills the server, switch, toolbar and folder lists; the working file is
        // then seeded from the first server entry.
        [Fact]
        public void SharedIniIsReadIntoSettings()
        {
            var folder = NewFolder();
            var ini = Path.Combine(folder, "shared.ini");
            File.WriteAllLines(ini, new[]
            {
                "# example", "[SERVERS]", "1=127.0.0.1,7000,ACME,S", "[SWITCHES]", "LGNB=D964", "MESU=1",
                "[TOOLBAR]", "buttonExport=buttonExport,1", "button_sync=button_sync,0",
                "[OUTLOOK]", "00=" + folder, "[FILES]", "calendar=cal.txt",
            });
            var config = new LogicConfig();

            config.ReadConfig(ini);
            config.LoadOutlookConfig();

            Assert.Equal("ACME", config.servers[0].Comparyname);
            Assert.False(config.servers[0].ShowUserField);
            Assert.Equal(964, config.switches.LGNB);
            Assert.True(config.switches.MESU);
            Assert.True(config.Toolbars.IsEnabled("buttonExport"));
            Assert.False(config.Toolbars.IsEnabled("button_sync"));
            Assert.Equal("cal.txt", config.Files.Get("calendar.xml").Path);
            Assert.Equal(folder, config.WorkingDirectory);
            Assert.True(File.Exists(Path.Combine(folder, "metoolbar.xml")));
            Assert.Equal(new HostServer("127.0.0.1", 7000), config.OutlookConfig.HostServer);
        }

        // The label files are written from the resources on first use and read by Userlabels;
        // a culture without a file falls back to English.
        [Fact]
        public void LabelFilesAreWrittenAndLoaded()
        {
            var folder = NewFolder();
            var ini = Path.Combine(folder, "shared.ini");
            File.WriteAllLines(ini, new[] { "[OUTLOOK]", "00=" + folder, "01=" + folder });
            var config = new LogicConfig();
            config.ReadConfig(ini);

            config.LoadSettings("da-DK");
            Assert.Equal("Adgangskode", config.UserTextLabels.label4);
            config.LoadSettings("fr-FR");
            Assert.Equal("Password", config.UserTextLabels.label4);
            Assert.True(File.Exists(Path.Combine(folder, "text-en-US.xml")));
        }

        // The password is stored encrypted and read back in clear; an empty one stays empty.
        [Fact]
        public void PasswordRoundTripsThroughCryption()
        {
            var stored = Cryption.Encrypt("secret");
            Assert.NotEqual("secret", stored);
            Assert.Equal("secret", Cryption.Decrypt(stored));
            Assert.Equal(string.Empty, Cryption.Decrypt(string.Empty));
        }

        // J20: messages and socket dumps go to the log folder; a disabled log writes nothing more.
        [Fact]
        public void LogWritesMessagesAndSocketDumps()
        {
            var folder = NewFolder();
            var log = new Log("Test.ini");
            log.SetLogDirectory(folder);

            log.Message("hello");
            log.SocketMessage(MessageType.Receive, DorveroEncoding.StrToByteArray("000020\0(1,2,3)x\0/cook=L1\0"));
            log.Enabled = false;
            log.Message("hidden");

            var text = File.ReadAllText(Path.Combine(folder, "Test.ini"));
            Assert.Contains("hello", text);
            Assert.Contains("Log Disable", text);
            Assert.DoesNotContain("hidden", text);
            var socket = File.ReadAllText(Path.Combine(folder, "Socket.Test.ini"));
            Assert.Contains("#Receive", socket);
            Assert.Contains("[000](1,2,3)x", socket);
        }
    }
}
