using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using AppServer;
using Dorvero.Core.Config;
using Dorvero.Core.Config.Settings;
using Dorvero.Core.Constants.Library;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using OutlookAddins;
using Xunit;
using Application = Microsoft.Office.Interop.Outlook.Application;
using CoreFolder = Dorvero.Core.Constants.Folder;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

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

        private class Ui : IRibbonUI
        {
            public int Invalidated;
            public void Invalidate() => Interlocked.Increment(ref Invalidated);
        }

        private static readonly string Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private static readonly string Ini = Path.Combine(Dir, "shared.ini");
        private static readonly string User;
        private static readonly Queue<string> Answers = new Queue<string>();
        private static readonly List<string> Asked = new List<string>();
        private static readonly HashSet<Form> Seen = new HashSet<Form>();
        private static readonly System.Threading.Timer Answering = new System.Threading.Timer(_ => AnswerDialogs(), null, 200, 200);

        // %APPDATA% is the test's folder, and John Doe's Outlook runs in English; the server
        // stand-in runs on a free port with his company, his colleagues, the PDF attachment type
        // and a meeting; the shared INI names it and keeps the user's files in %APPDATA%.
        static AddInTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Dir);
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-US");
            WindowsFormsSynchronizationContext.AutoInstall = false;
            User = CoreFolder.AppDataPath.FullName;
            Directory.CreateDirectory(Path.Combine(Dir, "map", "meraud"));
            Directory.CreateDirectory(Path.Combine(Dir, "map", "merasav"));
            string day = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd");
            File.WriteAllText(Path.Combine(Dir, "data.txt"), "[company 1]\nname = ACME\n\n[user jdoe]\ncompany = ACME\npassword = secret\ninitials = JD\n\n" +
                "[employee JD]\nname = John Doe\nemail = jdoe@acme.example\n\n[employee AS]\nname = Anna Smith\nemail = asmith@acme.example\n\n" +
                "[attachmenttype 1]\ncode = PDF\ntitle = PDF document\nkode1 = pdf\n\n[documenttype 1]\ncode = MEET\ndescription = Meeting\nflag = 2\ncolour = 3\n\n" +
                "[document 1001]\nowner = JD\nresponsible = JD\nstart = " + day + " 09:00\nend = " + day + " 10:00\ntype = MEET\nsubject = Kick-off\nstatus = 0\n");
            Server server = new Server(new DataFile(Path.Combine(Dir, "data.txt")));
            int port = server.Listen(0, server.Serve);
            File.WriteAllLines(Ini, new[]
            {
                "[SERVERS]", "1=127.0.0.1," + port + ",ACME,S", "[TOOLBAR]", "1=TabReadMessage,0",
                "[OUTLOOK]", "00=" + Dir, "01=" + User, "02=", "03=15",
            });
        }

        // The settings of a user past the first run (ini.xml, company, export folder, login), then
        // the add-in's start.
        private static MERibbonTab Start(Application outlook, Ui ui = null, string password = "secret", bool syncAtStartUp = false)
        {
            new iniSettings { DorveroIniDirectory = Ini }.Save(LogicConfig.GetInstance().IniFile);
            new pwdSettings { DorveroCompary = "ACME", DorveroWorkingDirectory = Dir }.Save(Path.Combine(User, "userSettings.xml"));
            new ProfileConfig { DorveroUsername = "jdoe", DorveroPassword = Cryption.Encrypt(password), LogSwitch = true, SyncAtStartUp = syncAtStartUp }.Save(Path.Combine(User, "ProfileConfig.xml"));
            return Load(outlook, ui);
        }

        // What Outlook does when it loads the add-in: it creates the add-in class, asks it for its
        // ribbon object and the Explorer's ribbon, and hands that ribbon to its onLoad callback.
        private static MERibbonTab Load(Application outlook, Ui ui = null)
        {
            // Outlook calls the add-in without a synchronization context.
            SynchronizationContext.SetSynchronizationContext(null);
            MERibbonTab ribbon = (MERibbonTab)new MEManagementEnterpriseAddIn(outlook).CreateRibbonExtensibilityObject();
            ribbon.GetCustomUI("Microsoft.Outlook.Explorer");
            ribbon.Ribbon_Load(ui ?? new Ui());
            return ribbon;
        }

        // Answers the add-in's modal dialogs as a user would: the next queued answer types its
        // text into the dialog's first field and presses its button; with none queued, Cancel.
        private static void AnswerDialogs()
        {
            Form[] open;
            try
            {
                open = System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray();
            }
            catch (InvalidOperationException)
            {
                return;
            }
            lock (Answers)
            {
                foreach (Form dialog in open.Where(f => f.Modal && f.Visible && Seen.Add(f)))
                {
                    string[] answer = (Answers.Count > 0 ? Answers.Dequeue() : "Cancel").Split(new[] { ':' }, 2);
                    Asked.Add(dialog.Text);
                    dialog.BeginInvoke((MethodInvoker)(() =>
                    {
                        dialog.Owner = null;
                        System.Windows.Forms.Control field = All(dialog).FirstOrDefault(c => c is TextBox || (c as ComboBox)?.DropDownStyle == ComboBoxStyle.DropDown);
                        if (answer.Length > 1)
                            field.Text = answer[1];
                        Button button = All(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == answer[0]);
                        if (button != null)
                            button.PerformClick();
                        else
                            dialog.DialogResult = DialogResult.Cancel;
                    }));
                }
            }
        }

        private static IEnumerable<System.Windows.Forms.Control> All(System.Windows.Forms.Control parent) =>
            parent.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        private static void Answer(string answer)
        {
            lock (Answers)
                Answers.Enqueue(answer);
        }

        private static string LastAsked()
        {
            lock (Answers)
                return Asked.LastOrDefault();
        }

        // Lets the add-in's windows work while waiting, up to 30 s, for what a click brings about
        // (a look that meets a list or file being written on another thread looks again).
        private static void Until(Func<bool> done)
        {
            for (int i = 0; i < 600; i++)
            {
                try
                {
                    if (done())
                        return;
                }
                catch (Exception)
                {
                }
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(done());
        }

        private static string Log() => Path.Combine(CoreFolder.LogPath.FullName, Dorvero.Core.Debugging.Log.GetInstance().OutputFileName);

        private static string Meo(string name) => Path.Combine(Dir, "map", "meraud", "merat" + name + ".meo");

        private static T Find<T>(Form form, string name) => (T)(object)form.Controls.Find(name, true).Single();

        private static MailItem Mail(Application outlook, string subject, string to = null)
        {
            MailItem mail = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
            mail.Subject = subject;
            mail.Body = subject;
            mail.To = to;
            mail.Save();
            return mail;
        }

        // J1: the three Outlook windows get ribbon XML whose callbacks the ribbon object holds,
        // other windows none; labels come from the label file and enabled states from the INI.
        [Fact]
        public void RibbonXmlNamesCallbacksOfTheRibbonObject()
        {
            Application outlook = new Application(Path.Combine(Dir, "store1"));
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
            Assert.False(ribbon.AkrivGroup(new Control { Id = "ManagementEnterprise_ReadPost" }));
        }

        // J2, J3: on the first run the first click asks for the shared INI, the next opens the
        // settings window for the missing password; closing it saves the settings, the password
        // encrypted and an interval of 0 that turns the INI's automatic sync off, and a click then
        // needs no window.
        [Fact]
        public void FirstRunAsksForTheIniThenTheSettingsWhichAreSaved()
        {
            foreach (string file in new[] { LogicConfig.GetInstance().IniFile, Path.Combine(User, "userSettings.xml"), Path.Combine(User, "ProfileConfig.xml") })
                File.Delete(file);
            Application outlook = new Application(Path.Combine(Dir, "store2"));
            MERibbonTab ribbon = Load(outlook);
            Control export = new Control { Id = "buttonExport", Context = outlook.ActiveExplorer() };

            Answer("Open:" + Ini);
            ribbon.OnExportMailButtonExploder(export);
            Assert.Equal("Dorvero INI-file", LastAsked());
            Assert.Equal(Ini, iniSettings.Load(LogicConfig.GetInstance().IniFile).DorveroIniDirectory);
            Assert.Null(ribbon.SettingsPost);

            ribbon.OnExportMailButtonExploder(export);
            Form settings = ribbon.SettingsPost;
            Assert.True(settings.Visible);
            Assert.Equal("ACME", Find<TextBox>(settings, "textBox_Compary").Text);
            Find<TextBox>(settings, "textBox_username").Text = "jdoe";
            Find<TextBox>(settings, "textBox_password").Text = "secret";
            Find<TextBox>(settings, "textBox_exportPath").Text = Dir;
            Assert.Equal("15", Find<TextBox>(settings, "textBox_interval").Text);
            Find<TextBox>(settings, "textBox_interval").Text = "0";
            Find<Button>(settings, "button_Luk").PerformClick();

            string profile = File.ReadAllText(Path.Combine(User, "ProfileConfig.xml"));
            Assert.DoesNotContain("secret", profile);
            Assert.Equal("secret", Cryption.Decrypt(ProfileConfig.Load(Path.Combine(User, "ProfileConfig.xml")).DorveroPassword));
            Assert.Equal(0, ProfileConfig.Load(Path.Combine(User, "ProfileConfig.xml")).SyncInterval);
            Assert.Equal(Dir, pwdSettings.Load(Path.Combine(User, "userSettings.xml")).DorveroWorkingDirectory);
            ribbon.OnExportMailButtonExploder(export);
            Assert.Same(settings, ribbon.SettingsPost);
        }

        // J4: the file button files each selected mail as .msg and .meo in the map folders and
        // tags its subject.
        [Fact]
        public void FileButtonFilesTheSelectedMails()
        {
            Application outlook = new Application(Path.Combine(Dir, "store4"));
            MailItem mail = Mail(outlook, "Offer");
            outlook.ActiveExplorer().Selection.Add(mail);
            MERibbonTab ribbon = Start(outlook);

            ribbon.OnExportMailButtonExploder(new Control { Id = "buttonExport", Context = outlook.ActiveExplorer() });

            Until(() => File.Exists(Meo(mail.EntryID)));
            Assert.True(File.Exists(Path.Combine(Dir, "map", "merasav", mail.EntryID + ".msg")));
            Assert.StartsWith("[DORVERO]", mail.Subject);
        }

        // J5: the compose window's two buttons file the mail (types 2 and 6) and send it; a mail
        // marked SendMeBack is sent by them without the send hook's question.
        [Fact]
        public void SendButtonsFileAndSendTheComposedMail()
        {
            string store = Path.Combine(Dir, "store5");
            Application outlook = new Application(store);
            MailItem offer = Mail(outlook, "Offer", "asmith@acme.example");
            offer.ItemProperties.Add("SendMeBack", OlUserPropertyType.olYesNo, null, null).Value = true;
            MailItem order = Mail(outlook, "Order", "asmith@acme.example");
            MERibbonTab ribbon = Start(outlook);

            ribbon.OnSendgemButton(new Control { Id = "button_sendgem", Context = outlook.Inspectors.Add(offer) });
            Until(() => File.Exists(Path.Combine(store, "Sent", offer.EntryID + ".eml")));
            ribbon.OnSendogopfButton(new Control { Id = "button_sendogopf", Context = outlook.Inspectors.Add(order) });
            Until(() => File.Exists(Path.Combine(store, "Sent", order.EntryID + ".eml")));

            Assert.StartsWith("Version=002", File.ReadAllText(Meo(offer.EntryID)));
            Assert.StartsWith("Version=006", File.ReadAllText(Meo(order.EntryID)));
            Assert.Empty(Directory.GetFiles(Path.Combine(store, "Drafts")));
        }

        // J6: the attachment button logs in to the server, loads its attachment types and files
        // the PDF attachment on its own.
        [Fact]
        public void AttachmentButtonFilesAttachmentsOfTheServersTypes()
        {
            Application outlook = new Application(Path.Combine(Dir, "store6"));
            File.WriteAllText(Path.Combine(Dir, "offer.pdf"), "%PDF-1.4\n");
            MailItem mail = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
            mail.Subject = "Offer attached";
            mail.Attachments.Add(Path.Combine(Dir, "offer.pdf"), null, null, null);
            mail.Save();
            outlook.ActiveExplorer().Selection.Add(mail);
            MERibbonTab ribbon = Start(outlook);

            ribbon.OnSaveAttachmentExploder(new Control { Id = "buttonSave", Context = outlook.ActiveExplorer() });

            Until(() => Directory.GetFiles(Path.Combine(Dir, "map", "meraud"), "meratAttachment.1.MailItem.*.001.meo").Length == 1);
            Assert.Single(Directory.GetFiles(Path.Combine(Dir, "map", "merasav"), "Attachment.1.MailItem.*.001.pdf"));
            Assert.False(File.Exists(Meo(mail.EntryID)));
        }

        // J7: the hand-over button lists the server's employees; the mail is filed for the one
        // chosen.
        [Fact]
        public void HandOverButtonFilesTheMailForTheChosenEmployee()
        {
            Application outlook = new Application(Path.Combine(Dir, "store7"));
            MailItem mail = Mail(outlook, "Complaint");
            outlook.ActiveExplorer().Selection.Add(mail);
            MERibbonTab ribbon = Start(outlook);
            // As on Windows, the thread that creates the window has the Windows Forms
            // synchronization context, where the window's awaits resume and its list is filled.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());

            ribbon.OnOtherButtonExploder(new Control { Id = "buttonOther", Context = outlook.ActiveExplorer() });

            Form find = System.Windows.Forms.Application.OpenForms.Cast<Form>().Single(f => f.Name == "FindEmployee");
            ComboBox employees = Find<ComboBox>(find, "EmployeeComboBox");
            Until(() => employees.Items.Cast<object>().Select(employees.GetItemText).Contains("AS - Anna Smith"));
            employees.Text = "AS - Anna Smith";
            Find<Button>(find, "ExportButton").PerformClick();

            Until(() => File.Exists(Meo(mail.EntryID)));
            Assert.EndsWith(" AS", File.ReadAllLines(Meo(mail.EntryID))[2]);
        }

        // J8: the sync button runs a synchronisation, which brings the server's meeting into the
        // calendar, with the busy image on and off.
        [Fact]
        public void SyncButtonBringsTheServersMeetingIntoTheCalendar()
        {
            Application outlook = new Application(Path.Combine(Dir, "store8"));
            Ui ui = new Ui();
            MERibbonTab ribbon = Start(outlook, ui);

            Task run = ribbon.OnsynkroniseringButton(new Control { Id = "button_sync", Context = outlook.ActiveExplorer() });

            Until(() => run.IsCompleted);
            Assert.Contains("Kick-off", outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderCalendar).Items.Cast<AppointmentItem>().Select(a => a.Subject));
            Assert.Equal(2, ui.Invalidated);
            Assert.False(LogicConfig.GetInstance().ThreadRuning);
        }

        // J9: the last-modified button lists the calendar's appointments in the debug log.
        [Fact]
        public void LastModifiedButtonLogsTheAppointments()
        {
            Application outlook = new Application(Path.Combine(Dir, "store9"));
            AppointmentItem planning = (AppointmentItem)outlook.CreateItem(OlItemType.olAppointmentItem);
            planning.Subject = "Planning";
            planning.Start = DateTime.Today.AddDays(-10);
            planning.Save();
            MERibbonTab ribbon = Start(outlook);

            ribbon.OnLastModButton(new Control { Id = "button_LastMod", Context = outlook.ActiveExplorer() });

            Until(() => File.ReadAllText(Log()).Contains("#LM: Item: Planning Date: " + planning.Start.ToShortDateString()));
        }

        // J10: the About button shows one About window with the add-in's version.
        [Fact]
        public void AboutButtonShowsOneAboutWindow()
        {
            MERibbonTab ribbon = Start(new Application(Path.Combine(Dir, "store10")));
            Control about = new Control { Id = "AboutMEToolbar" };

            ribbon.OnVersionButton(about);
            ribbon.OnVersionButton(about);

            Form window = System.Windows.Forms.Application.OpenForms.Cast<Form>().Single(f => f.Name == "AboutAddin");
            Assert.Contains("Version " + typeof(MERibbonTab).Assembly.GetName().Version, Find<Label>(window, "labelVersion").Text);
            window.Close();
        }

        // J11: sending a mail marked SendMeBack asks first, and No keeps it; saving an opened
        // appointment without a category asks first, and No leaves it unsaved.
        [Fact]
        public void SendAndWriteHooksAskAndNoKeepsTheItem()
        {
            string store = Path.Combine(Dir, "store11");
            Application outlook = new Application(store);
            MailItem mail = Mail(outlook, "Please return", "asmith@acme.example");
            mail.ItemProperties.Add("SendMeBack", OlUserPropertyType.olYesNo, null, null).Value = true;
            Start(outlook);

            Answer("No");
            mail.Send();
            Assert.Equal("ME Management Enterprise", LastAsked());
            Assert.True(File.Exists(Path.Combine(store, "Drafts", mail.EntryID + ".eml")));
            Assert.Empty(Directory.GetFiles(Path.Combine(store, "Sent")));

            AppointmentItem lunch = (AppointmentItem)outlook.CreateItem(OlItemType.olAppointmentItem);
            outlook.Inspectors.Add(lunch);
            lunch.Subject = "Lunch";
            Answer("No");
            lunch.Save();
            Assert.Equal(LogicConfig.GetInstance().UserTextLabels.aitem_Write_Title, LastAsked());
            Assert.Empty(Directory.GetFiles(Path.Combine(store, "Calendar")));
        }

        // J12: at start the add-in refreshes its label file; the download fails and the local file
        // stays. The start sync then finds no password and opens no window.
        [Fact]
        public void StartKeepsTheLabelFileWhenItsDownloadFails()
        {
            Ui ui = new Ui();
            MERibbonTab ribbon = Start(new Application(Path.Combine(Dir, "store12")), ui, string.Empty, true);
            Dictionary<string, string> labels = Directory.GetFiles(User, "text-*.xml").ToDictionary(f => f, File.ReadAllText);

            Until(() => ui.Invalidated == 1);

            Until(() => File.ReadAllText(Log()).Contains("Password is missing"));
            Assert.Equal(labels, Directory.GetFiles(User, "text-*.xml").ToDictionary(f => f, File.ReadAllText));
            Assert.Contains(Path.Combine(User, "text-en-US.xml"), labels.Keys);
            Assert.Null(ribbon.SettingsPost);
        }
    }
}
