/*
 * Runs the Outlook calendar synchronisation against an AppServer.Server on a free local port, with
 * Outlook's calendar kept as one text file per appointment under store/Calendar. Server writes a
 * data file with one company and one user, adds the test's own records, and fills the LogicConfig
 * instance with the address, company, user name and encrypted password that the sync logs in with.
 * Store points the LogicOutlookExtension instance at this test's store and sets its date window.
 * During the J8 run, a timer clicks Yes on every Dialog the sync opens so the run can finish.
 * ThreadRuning is set before each run and is checked to be cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppServer;
using Dorvero.Core.Communication.Library;
using Dorvero.Core.Config;
using Dorvero.Core.Config.Settings;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Session;
using Dorvero.Office.Extension.Outlook;
using Dorvero.Outlook.Synkronisering;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

public class SyncJobsTests
{
    /// <summary>
    /// One temp folder per test instance, since xUnit creates a new instance for each test.
    /// </summary>
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sync-" + Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>
    /// CreateDirectory does nothing if the folder already exists, so every read of this property
    /// also makes sure the folder is there.
    /// </summary>
    private string Calendar => Directory.CreateDirectory(Path.Combine(dir, "store", "Calendar")).FullName;

    /// <summary>
    /// Today's date moved by days, followed by the caller's time text. For example, Day(3, "
    /// 09:00") gives the date three days ahead plus " 09:00"; store files use a "T" time and server
    /// records use a space.
    /// </summary>
    private static string Day(int days, string time) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd") + time;

    /// <summary>
    /// The entry id becomes the file name. Each appointment runs from 10:00 to 11:00 in category
    /// Meeting.
    /// </summary>
    private void Appointment(string entryId, string subject, int days)
    {
        File.WriteAllLines(Path.Combine(Calendar, entryId + ".txt"), new[]
        {
            "Subject=" + subject, "Body=", "Categories=Meeting", "Start=" + Day(days, "T10:00:00"), "End=" + Day(days, "T11:00:00"),
        });
    }

    /// <summary>
    /// GetInstance returns the shared instance, so the store and window set here replace whatever
    /// an earlier test left. The window runs from daysBefore days ago to 60 days ahead.
    /// </summary>
    private LogicOutlookExtension Store(int daysBefore)
    {
        LogicOutlookExtension logic = LogicOutlookExtension.GetInstance();
        logic.OutlookApp = new Outlook.Application(Path.Combine(dir, "store"), "jdoe@acme.example");
        logic.StartDate = DateTime.Now.AddDays(-daysBefore);
        logic.EndDate = DateTime.Now.AddDays(60);
        return logic;
    }

    // Answers every Dialog the sync opens with Yes, the way a user clicks it, and notes its text.
    private static void Answer(List<string> answers, HashSet<Form> seen)
    {
        // Timer callbacks can overlap, so the lock serialises them. seen.Add inside Where makes
        // sure each dialog is clicked only once.
        lock (seen)
        {
            try
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Name == "Dialog" && f.Visible && seen.Add(f)).ToArray())
                {
                    Button yes = (Button)form.Controls.Find("buttonYes", true)[0];
                    // BeginInvoke runs the click on the form's own thread. The button text is
                    // recorded just before the click.
                    form.BeginInvoke((Action)(() => { answers.Add(yes.Text); yes.PerformClick(); }));
                }
            }
            catch (InvalidOperationException)
            {
                // the open forms changed while they were read; the next tick looks again
            }
        }
    }

    // The server stand-in on a free port of this machine, and the settings the add-in loads at start.
    private DataFile Server(string data, string password)
    {
        // The company and user block always comes first; the caller's records are appended after
        // it.
        File.WriteAllText(Path.Combine(dir, "data.txt"), "[company 1]\nname = ACME\n\n[user jdoe]\ncompany = ACME\npassword = secret\ninitials = JD\n\n" + data);
        DataFile dataFile = new DataFile(Path.Combine(dir, "data.txt"));
        Server server = new Server(dataFile);
        int port = server.Listen(0, server.Serve);
        LogicConfig config = LogicConfig.GetInstance();
        config.LoadSettings("en-US");
        config.OutlookConfig = new UserSettings { DorveroServerName = "127.0.0.1", DorveroServerPort = port };
        config.UserConfig = new pwdSettings { DorveroCompary = "ACME" };
        // The password is stored encrypted, as the add-in keeps it. Passing "wrong" here gives the
        // refused login in the second test.
        config.ProfileConfig = new ProfileConfig { DorveroUsername = "jdoe", DorveroPassword = Cryption.Encrypt(password) };
        // Marks a run as busy; the tests check that the sync clears this flag.
        config.ThreadRuning = true;
        return dataFile;
    }

    // J8: login, document types as categories, server documents to Outlook and new appointments to the
    // server with their reference; then an Outlook change and a closed document, each asked about.
    [Fact]
    public async Task J8_CalendarSynchronisesBothWaysWithTheServer()
    {
        // Two document types and one server document, 1001, three days ahead, which the first run
        // must bring into Outlook.
        DataFile dataFile = Server("[documenttype 1]\ncode = MEET\ndescription = Meeting\nflag = 2\ncolour = 3\n\n[documenttype 2]\ncode = NOTE\ndescription = Note\nflag = 1\ncolour = 7\n\n" +
            "[document 1001]\nowner = JD\nresponsible = JD\nstart = " + Day(3, " 09:00") + "\nend = " + Day(3, " 10:00") + "\ntype = MEET\nsubject = Kick-off\nstatus = 0\nmodified = " + Day(-1, " 12:00:00") + "\n", "secret");
        string data = dataFile.Path;
        Appointment("A01", "Review", 2);
        // The window starts 29 days back, which covers the appointment two days ahead and the
        // server document.
        LogicOutlookExtension logic = Store(29);
        LogicConfig config = LogicConfig.GetInstance();
        List<string> answers = new List<string>();
        HashSet<Form> seen = new HashSet<Form>();
        // The timer ticks every 200 ms and is disposed only after the second run.
        using (new System.Threading.Timer(_ => Answer(answers, seen), null, 200, 200))
        {
            await new LogicSynkronisering().Synkronisering();

            Assert.False(config.ThreadRuning);
            // The first run must finish without opening any dialog.
            Assert.Empty(answers);
            Assert.Equal(new[] { "Meeting" }, File.ReadAllLines(Path.Combine(dir, "store", "categories.txt")).Select(x => x.Split('\t')[0]));
            // Server document 1001 must now exist as a calendar file tagged with its reference.
            // Outlook's A01 must have been sent to the server as document 1002, with that
            // reference written back into its file.
            string kickOff = Directory.GetFiles(Calendar).Single(f => File.ReadAllText(f).Contains("DorveroDocumentRef=olText:1001"));
            Assert.Contains("Subject=Kick-off", File.ReadAllText(kickOff));
            Assert.Contains("DorveroDocumentRef=olText:1002", File.ReadAllText(Path.Combine(Calendar, "A01.txt")));
            AppServer.Record review = new DataFile(data).Find("document", "1002");
            Assert.Equal(new[] { "Review", "JD", "A01", Day(2, " 10:00") }, new[] { review.Get("subject"), review.Get("responsible"), review.Get("entryid"), review.Get("start") });

            // The kick-off is moved in Outlook and the review closed on the server.
            Outlook.AppointmentItem moved = logic.OutlookApp.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar).Items
                .Cast<Outlook.AppointmentItem>().Single(x => x.EntryID == Path.GetFileNameWithoutExtension(kickOff));
            moved.Subject = "Kick-off moved";
            moved.Save();
            // The record is changed under a lock on the same DataFile object the server was built
            // over.
            lock (dataFile)
            {
                dataFile.Find("document", "1002").Set("status", "2");
            }
            // Set again because the first run cleared it, just as Server set it before the first
            // run.
            config.ThreadRuning = true;
            await new LogicSynkronisering().Synkronisering();
        }

        Assert.False(config.ThreadRuning);
        // The second run asks twice, in this order: first about the document closed on the server,
        // then about the appointment changed in Outlook.
        Assert.Equal(new[] { "Delete the event in Outlook", "The event was amended in Outlook, will update DORVERO" }, answers);
        Assert.Equal("Kick-off moved", new DataFile(data).Find("document", "1001").Get("subject"));
        // Answering Yes to the delete removes A01's file from the calendar.
        Assert.False(File.Exists(Path.Combine(Calendar, "A01.txt")));
    }

    // A login the server refuses ends the run with its message and frees the sync button.
    [Fact]
    public async Task RefusedLoginEndsTheRunAndClearsTheBusyFlag()
    {
        Server(string.Empty, "wrong");
        // Clears priorities left in the session by an earlier test in this process, so the run
        // does not start from one of them.
        LogicSession.GetInstance().Prioritys.Clear();

        CommunicationException refused = await Assert.ThrowsAsync<CommunicationException>(() => new LogicSynkronisering().Synkronisering());

        Assert.Contains("Wrong company, user name or password", refused.Message);
        Assert.False(LogicConfig.GetInstance().ThreadRuning);
    }

    // J9: the last-modified times of the appointments of the last 90 days go to the debug log.
    [Fact]
    public void J9_LastModifiedTimesAreListedForNinetyDaysBack()
    {
        // A01 lies 60 days back, inside the 90-day span, and A02 lies 120 days back, outside it.
        // Single() at 677 therefore requires exactly one item line.
        Appointment("A01", "Planning", -60);
        Appointment("A02", "Budget", -120);
        // The store window starts only 29 days back, yet A01 is listed, so GetLastModTimes uses
        // its own 90-day span and not StartDate.
        LogicOutlookExtension logic = Store(29);
        List<string> messages = new List<string>();
        EventHandler<OutlookExtensionDebugMessageEventArgs> listen = (sender, e) => messages.Add(e.Message);
        logic.DebugMessage += listen;
        new LogicSynkronisering().GetLastModTimes();
        // Removed right after the call so later tests on the shared instance no longer add to this
        // list.
        logic.DebugMessage -= listen;

        string planning = messages.Single(x => x.StartsWith("#LM: Item: "));
        Assert.StartsWith("#LM: Item: Planning Date: " + DateTime.Today.AddDays(-60).ToShortDateString() + " LastModification: ", planning);
    }
}
