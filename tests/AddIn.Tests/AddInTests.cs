using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Dorvero.Core.Config;
using Dorvero.Core.Config.Settings;
using Dorvero.Core.Constants.Library;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using OutlookAddins;
using Xunit;

namespace AddIn.Tests
{
    // The add-in as the Outlook host joins it: the add-in class is created with an in-memory
    // Outlook, hands over its ribbon object, and Outlook calls the ribbon's callbacks by name.
    public class AddInTests
    {
        private class Control : IRibbonControl
        {
            public string Id { get; set; }
            public object Context { get; set; }
        }

        private static readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        // %APPDATA% is the test's folder, holding ini.xml, the shared INI it names (the
        // attachment button switched off) and the user's settings.
        static AddInTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            Directory.CreateDirectory(Path.Combine(Folder, "map", "meraud"));
            Directory.CreateDirectory(Path.Combine(Folder, "map", "merasav"));
            string ini = Path.Combine(Folder, "shared.ini");
            File.WriteAllLines(ini, new[]
            {
                "[SERVERS]", "1=127.0.0.1,7000,ACME,S", "[TOOLBAR]", "1=SaveByAtta,0",
                "[OUTLOOK]", "00=" + Folder, "01=" + Folder, "02=", "03=0",
            });
            new iniSettings { DorveroIniDirectory = ini }.Save(LogicConfig.GetInstance().IniFile);
            new pwdSettings { DorveroCompary = "ACME", DorveroWorkingDirectory = Folder }.Save(Path.Combine(Folder, "userSettings.xml"));
            new ProfileConfig { DorveroUsername = "jdoe", DorveroPassword = Cryption.Encrypt("secret") }.Save(Path.Combine(Folder, "ProfileConfig.xml"));
        }

        private static MERibbonTab Start(Application outlook)
        {
            // Outlook calls the add-in without a synchronization context.
            SynchronizationContext.SetSynchronizationContext(null);
            return (MERibbonTab)new MEManagementEnterpriseAddIn(outlook).CreateRibbonExtensibilityObject();
        }

        // J1: the three Outlook windows get ribbon XML whose callbacks the ribbon object holds,
        // other windows none; labels come from the label file and enabled states from the INI.
        [Fact]
        public void RibbonXmlNamesCallbacksOfTheRibbonObject()
        {
            Application outlook = new Application(Path.Combine(Folder, "store1"));
            MERibbonTab ribbon = Start(outlook);

            foreach (string id in new[] { "Microsoft.Outlook.Explorer", "Microsoft.Outlook.Mail.Read", "Microsoft.Outlook.Mail.Compose" })
            {
                XDocument xml = XDocument.Parse(ribbon.GetCustomUI(id));
                foreach (XAttribute callback in xml.Descendants().Attributes().Where(a => a.Name.LocalName.StartsWith("on") || a.Name.LocalName.StartsWith("get")))
                {
                    Assert.NotNull(typeof(MERibbonTab).GetMethod(callback.Value));
                }
            }
            Assert.Null(ribbon.GetCustomUI("Microsoft.Outlook.Appointment"));
            Assert.Equal("Save E-mail with follow up", ribbon.Label_Get(new Control { Id = "buttonExport" }));
            Assert.True(ribbon.AktivButton(new Control { Id = "ReadPost_buttonExport" }));
            Assert.False(ribbon.AktivButton(new Control { Id = "ReadPost_buttonSave" }));
        }

        // J4: the file button files each selected mail as .msg and .meo in the map folders and
        // tags its subject.
        [Fact]
        public void FileButtonFilesTheSelectedMails()
        {
            Application outlook = new Application(Path.Combine(Folder, "store2"));
            MailItem mail = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
            mail.Subject = "Offer";
            mail.Body = "Our offer";
            mail.Save();
            outlook.ActiveExplorer().Selection.Add(mail);
            MERibbonTab ribbon = Start(outlook);
            ribbon.GetCustomUI("Microsoft.Outlook.Explorer");

            ribbon.OnExportMailButtonExploder(new Control { Id = "buttonExport", Context = outlook.ActiveExplorer() });

            string meo = Path.Combine(Folder, "map", "meraud", "merat" + mail.EntryID + ".meo");
            for (int i = 0; i < 100 && !File.Exists(meo); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(meo));
            Assert.True(File.Exists(Path.Combine(Folder, "map", "merasav", mail.EntryID + ".msg")));
            Assert.StartsWith("[DORVERO]", mail.Subject);
        }
    }
}
