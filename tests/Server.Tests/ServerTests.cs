/*
 * Drives the client's login, session, calendar and file-upload code against an in-process
 * AppServer.Server. Each test builds that server over its own copy of data.txt and listens on two
 * ports chosen by the system. Login fills in the login form and submits it; CreatePriority then
 * builds the session's active priority from that reply, and the tests read settings, types,
 * calendar items and uploads from it. CommunicationLogic and LogicSession are process-wide
 * instances, so every test closes the connection at its end, and the assembly attribute stops
 * tests from running in parallel over them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AppServer;
using Dorvero.Core.Communication;
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Calendar.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.FileServer;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.Session;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Server.Tests
{
    /// <summary>
    /// The client code against the application server stand-in (stubs/AppServer), run in-process on
    /// free 127.0.0.1 ports with a copy of its example data file.
    /// </summary>
    public class ServerTests
    {
        /// <summary>
        /// Path of this test's copy of the data file. J19 also looks for uploads/ in the same
        /// folder and reads records back from this file.
        /// </summary>
        private readonly string data;
        private readonly HostServer host;
        private readonly int filePort;

        public ServerTests()
        {
            // A random temp folder for each test instance, so tests that write to the data file
            // never share it.
            data = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName, "data.txt");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.txt"), data);
            var server = new AppServer.Server(new DataFile(data));
            // Listen(0, ...) lets the system pick a free port and returns it. FilePort is set
            // before the main listener starts, so every login can already report it; J19 checks
            // that the reported port equals filePort.
            server.FilePort = filePort = server.Listen(0, server.ServeFiles);
            host = new HostServer("127.0.0.1", server.Listen(0, server.Serve));
        }

        // The add-in's login (MERibbonTab): form 964 filled in and submitted as an update.
        private LogicDorveroParameter Login(string password)
        {
            // Points the shared connection at this test's server, since an earlier test used other
            // ports.
            CommunicationLogic.GetInstance().ChangeServer(host, false);
            var mivaTra = new LogicMivaTra();
            var login = mivaTra.InitLogin();
            login.AktivUnit.Fields.UpdateField(17, 24, "ACME");
            login.AktivUnit.Fields.UpdateField(18, 24, password);
            login.AktivUnit.Fields.UpdateField(19, 24, "jdoe");
            // Submitting as Update returns the server's reply. On success it carries the key
            // account; on failure it carries the error and the login form again.
            return mivaTra.Submit(login, SumbitType.Update);
        }

        private Priority CreatePriority()
        {
            // Only a successful login gives a reply that CreatePriority can build from.
            var reply = Login("secret");
            var session = LogicSession.GetInstance();
            session.CreatePriority(host, reply, reply.KeyAccount);
            // Returns whichever priority is active after CreatePriority, which is the one just
            // built from this login.
            return session.Prioritys.Aktiv;
        }

        [Fact]
        public void WrongPasswordGivesTheServersErrorOnTheLoginForm()
        {
            var reply = Login("wrong");

            Assert.True(reply.HasError);
            Assert.Equal("Wrong company, user name or password", reply.FirstErrorMessage);
            // LoginForm shows that the server answered with the login form, with the error
            // attached to it.
            Assert.True(reply.LoginForm);
            CommunicationLogic.GetInstance().Close();
        }

        // J15: the priority loads the user's settings, the server time, the language table and
        // the dictionaries; the add-in and the sync then load attachment and document types.
        [Fact]
        public void PriorityLoadsTheUsersSessionFromTheServer()
        {
            var priority = CreatePriority();
            priority.AttachmentsType.GetAttachmentTypes();
            priority.DocumentTypes.GetDocumentTypes();

            Assert.Equal(new[] { "JD", "John Doe", "SALES" }, new[] { priority.KeyAccount.UserId, priority.KeyAccount.FullUserName, priority.KeyAccount.PlanGroup });
            Assert.Equal(2, priority.UserSettings.NumberOfScreens);
            // Client and server run on the same machine clock, so the measured difference should
            // be under a minute.
            Assert.True(Math.Abs(priority.UserSettings.ServerDifference.TotalMinutes) < 1);
            Assert.Equal("The transaction could not be started", priority.Language.GetString(407));
            Assert.Equal("en_US", priority.DictionaryTypes.GetByCode("EN").Culture_Code1);
            Assert.Equal(new[] { "pdf", "docx", "xlsx" }, priority.AttachmentsType.Select(x => x.Kode1));
            Assert.Equal(new[] { "MEET:True", "CALL:True", "NOTE:False" }, priority.DocumentTypes.Select(x => x.Code + ":" + x.Aktiv));
            Assert.Equal("ACME", priority.Parameter.Company.Name);
            CommunicationLogic.GetInstance().Close();
        }

        // J18: the priority's calendar asks form 634 for the user's open documents and raises each
        // as added.
        [Fact]
        public void PriorityCalendarRaisesTheUsersDocumentsFromForm634()
        {
            var priority = CreatePriority();
            // Loading runs in the background; PreloadedSekvens turning true marks the end of the
            // first pass, which the test waits up to 10 seconds for.
            priority.LoadCalender();
            var calendar = priority.Calendar;
            var added = new List<CalendarItem>();
            // The handler adds under a lock and is removed before the list is read, so no item
            // arrives while the assertions enumerate it.
            EventHandler<CalendarItemEventArgs> onAdded = (s, e) => { lock (added) added.Add(e.Item); };
            calendar.ItemAdded += onAdded;

            Assert.True(SpinWait.SpinUntil(() => calendar.PreloadedSekvens, 10000));
            calendar.ItemAdded -= onAdded;
            // Both timers are stopped so they do not keep polling after the connection is closed
            // at the end of the test.
            calendar.CalendarTimer.Stop();
            calendar.Employees.WhoIsOnlineTimer.Stop();
            Assert.Equal(new[] { "1001 Project kick-off 21.12.2026 09:00", "1002 Call the supplier 22.12.2026 14:30" },
                added.Select(x => x.EntryID + " " + x.Subject + " " + x.Start.ToString("dd.MM.yyyy HH:mm")));
            Assert.Equal(new[] { "JD", "JD" }, added.Select(x => x.AI));
            Assert.Equal("John Doe", calendar.Employees.Get("JD").Name);
            CommunicationLogic.GetInstance().Close();
        }

        // J19: the session's file server connects to the port the login's /vers named; a filed .meo
        // item becomes a form 809 document, and its mail goes up under that document's number into
        // uploads/ beside the data file.
        [Fact]
        public void FiledMeoItemIsUploadedToTheServersFileServer()
        {
            var baseFolder = Folder.BaseFolder;
            // Folder.BaseFolder is static, so the old value is kept in baseFolder, replaced with
            // an empty temp folder for this test, and put back in finally.
            Folder.BaseFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var fileServer = LogicSession.GetInstance().FileServer;
            Priority priority = null;
            // Captures priority, which is only assigned at 500, before the handler is attached at
            // 503. The handler stores the item on the priority and deletes its input .meo so the
            // same file is not loaded again.
            EventHandler<MeoItemEventArgs> onLoaded = (s, e) =>
            {
                priority.AddOrUpdateMeoItem(e.Item);
                e.Item.Input.Delete();
            };
            try
            {
                priority = CreatePriority();
                Assert.Equal(filePort, priority.Host.FileServerPort);
                // Connects the session's file server to the host and file port the login reported,
                // for this user id.
                fileServer.ChangeServer(priority.Language, priority.Host, priority.KeyAccount.UserId);
                fileServer.MeoItemLoaded += onLoaded;
                // The .msg is written before its .meo, so the mail file already exists when the
                // .meo is picked up.
                File.WriteAllText(Path.Combine(Folder.MerasavPath.FullName, "0001.msg"), "mail");
                File.WriteAllLines(Path.Combine(Folder.MeraudPath.FullName, "merat0001.meo"),
                    new[] { "Version=005", "Jane <jane@example.com>", "xx 30", "20240131", "Offer", "", "Body" });

                var uploaded = Path.Combine(Path.GetDirectoryName(data), "uploads", "1005.msg");
                // Waits up to 60 seconds for both the uploaded file and the server's upload record
                // in the data file.
                Assert.True(SpinWait.SpinUntil(() => File.Exists(uploaded) && File.ReadAllText(data).Contains("[upload 1]"), 60000));
                Assert.Equal("mail", File.ReadAllText(uploaded));
                // A new DataFile reads the records back from disk as the server wrote them.
                var stored = new DataFile(data);
                Assert.Equal("JD", stored.Find("upload", "1").Get("user"));
                var document = stored.Find("document", "1005");
                Assert.Equal(new[] { "1", "JD", "30", "jane@example.com", "Offer", "Body\n", "2" },
                    new[] { "status", "responsible", "type", "email", "subject", "body", "format" }.Select(document.Get));
            }
            finally
            {
                // The file server belongs to the session, so the handler and socket are released
                // here even when an assertion fails.
                fileServer.MeoItemLoaded -= onLoaded;
                fileServer.CloseSocket();
                Folder.BaseFolder = baseFolder;
                CommunicationLogic.GetInstance().Close();
            }
        }
    }
}
