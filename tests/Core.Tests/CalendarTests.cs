/*
 * Tests of LogicCalendar against a local FrameServer. Each test points the shared
 * CommunicationLogic singleton at a new server loaded with replies, builds a LogicMivaTra, and
 * creates a calendar. It then waits with SpinUntil for events the calendar raises in the
 * background, stops the timers and the connection, and asserts. The server hands out its replies
 * in order as requests arrive, so the order of replies passed to each FrameServer must match the
 * order in which the calendar sends its requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Dorvero.Core.Communication;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Calendar;
using Dorvero.Core.MivaTra.Calendar.Library;
using Dorvero.Core.MivaTra.Compose;
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using Dorvero.Core.MivaTra.Library;
using Xunit;

namespace Core.Tests
{
    public class CalendarTests
    {
        /// <summary>
        /// Every string in these tests becomes bytes through this code page, one byte per
        /// character, which matches how FrameServer decodes them.
        /// </summary>
        private static readonly Encoding Cp1252 = Encoding.GetEncoding(1252);
        /// <summary>
        /// Categories line of the calendar data; the first test expects its first field to surface
        /// as the category title "Staff".
        /// </summary>
        private const string Header = "STAFF\u0004K(1,2,3,4)";
        private const string Meeting = "D100\u000420240131\u00040800\u000420240131\u00040900\u0004Meeting\u0004\u0004\u0004\u0004\u0004Room 2";

        /// <summary>
        /// The connection is the process-wide singleton, so each call redirects it to the given
        /// test port; the parameter comes from a fixed reply parsed locally, without the network.
        /// </summary>
        private static LogicMivaTra MivaTra(int port)
        {
            CommunicationLogic.GetInstance().ChangeServer(new HostServer("127.0.0.1", port), false);
            const string form = "\0/char=28,29,30,42,88,0\0/comp=1,Contoso\0/prio=1,Main\0/form=3,129,24,80,0,4\0/mess=0,0,0,\0";
            // The "/enq?=" prefix given here is what later requests carry, as the first test's
            // "/enq?=D634AB" check shows.
            var parameter = new LogicDorveroParameter(new LogicCompose { Header = new Header("/enq?=", 129, "") }, Cp1252.GetBytes(form));
            var account = new KeyAccount("jdoe", "secret");
            account.SetUserId("JD");
            return new LogicMivaTra(parameter, account);
        }

        /// <summary>
        /// Reply to one employee lookup; the text after the field header is what
        /// Employees.Get(...).Name returns.
        /// </summary>
        private static string Employee(string name)
        {
            return "\0/mess=0,0,0,\0(0,1,1504,64,64)" + name + "\0";
        }

        // A pass still running starts the timer again; without a handler it then does nothing.
        private static void Stop(LogicCalendar calendar, EventHandler<CalendarItemEventArgs> onAdded)
        {
            calendar.ItemAdded -= onAdded;
            calendar.CalendarTimer.Stop();
            calendar.Employees.WhoIsOnlineTimer.Stop();
            // Closing the shared connection makes the server's read see end of stream, which ends
            // its Serve loop, and leaves the singleton free for the next test.
            CommunicationLogic.GetInstance().Close();
        }

        // J18 from the server: the saved view settings are read, the calendar of each checked
        // employee is asked for with form 634, and its item is raised as added.
        [Fact]
        public void CheckedEmployeesCalendarIsLoadedFromForm634()
        {
            var calendarForm = "\0/form=16,634,24,80,0,1\0()" + Header + "\0()" + Meeting + "\u0007AB\u0004Anna Berg\0/mess=0,0,0,\0";
            // Replies in request order: the view settings (DayCount 2 and JD), the two employee
            // names, then the calendar form.
            using (var server = new FrameServer("\0/mess=0,0,0,\0(0,1,96,512,512)3\u00042\u0004JD\0", Employee("Jane Doe"), Employee("Anna Berg"), calendarForm))
            {
                var calendar = new LogicCalendar(MivaTra(server.Port), Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
                // The calendar fills in its own employee first; adding AB only after that makes AB
                // a second entry.
                Assert.True(SpinWait.SpinUntil(() => calendar.Employees.Count == 1, 5000));
                calendar.Employees.Add("AB");
                // With JD unchecked, AB is the only checked employee, so the form 634 request
                // names AB.
                calendar.Employees.SetChecked("JD", false);
                var added = new List<CalendarItem>();
                EventHandler<CalendarItemEventArgs> onAdded = (s, e) => added.Add(e.Item);
                calendar.ItemAdded += onAdded;

                Assert.True(SpinWait.SpinUntil(() => added.Count > 0, 5000));
                Stop(calendar, onAdded);
                Assert.Equal(2, calendar.CalendarLoadViewSettings.DayCount);
                Assert.Equal("Jane Doe", calendar.Employees.Get("JD").Name);
                // Three earlier requests are skipped; the fourth is expected to be the form 634
                // request for AB.
                for (int i = 0; i < 3; i++) server.NextRequest();
                Assert.Contains("/enq?=D634AB", server.NextRequest());
                // Comparing both arrays at once shows every mismatching field in a single failure.
                Assert.Equal(new object[] { "AB", "D100", "Meeting", new DateTime(2024, 1, 31, 8, 0, 0), "Staff" },
                    new object[] { added[0].AI, added[0].EntryID, added[0].Subject, added[0].Start, calendar.Categorys[0].Title });
            }
        }

        // J18 from CalServerFile: the employees come from form 614, the file's first line holds the
        // categories and each later line an item; a line without a start removes its item.
        [Fact]
        public void CalServerFileLinesAddAndRemoveItems()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Line one is the categories; line two adds D100 for JD; line three repeats D100 with
            // empty start and end fields, which removes it.
            File.WriteAllBytes(file, Cp1252.GetBytes(Header + "\r\n" + Meeting + "\u0007JD\u0004Jane Doe\r\nD100\u0004\u0004\u0004\u0004\u0004Meeting\u0004\u0004\u0004\u0004\u0004\u0007JD\r\n"));
            // Form 614 reply: the row INIT\tName comes before the employee row JD\tJane Doe.
            var employees = "\0/form=16,614,24,80,0,1\0()INIT\tName\0()JD\tJane Doe\0/mess=0,0,0,\0";
            using (var server = new FrameServer("\0/mess=0,0,0,\0", employees, Employee("Jane Doe")))
            {
                var calendar = new LogicCalendar(MivaTra(server.Port), file);
                var events = new List<string>();
                EventHandler<CalendarItemEventArgs> onAdded = (s, e) => events.Add("added " + e.Item.EntryID);
                calendar.ItemAdded += onAdded;
                calendar.ItemRemoved += (s, e) => events.Add("removed " + e.Item.EntryID);
                calendar.ItemLoaded += (s, e) => events.Add("loaded");

                Assert.True(SpinWait.SpinUntil(() => events.Count == 3, 5000));
                Stop(calendar, onAdded);
                // The expected order shows that lines are raised one after another and that
                // ItemLoaded comes last.
                Assert.Equal(new[] { "added D100", "removed D100", "loaded" }, events);
                Assert.Equal("Jane Doe", calendar.Employees.Get("JD").Name);
            }
        }

        // A first answer with no lines leaves no categories and the pass still ends; a disposed
        // calendar reads its file no more.
        [Fact]
        public void EmptyAnswerEndsThePassAndDisposeEndsTheTimer()
        {
            // The third reply is a form 634 answer with no rows at all.
            using (var server = new FrameServer("\0/mess=0,0,0,\0(0,1,96,512,512)3\u00042\u0004JD\0", Employee("Jane Doe"), "\0/form=16,634,24,80,0,1\0/mess=0,0,0,\0"))
            {
                var calendar = new LogicCalendar(MivaTra(server.Port), Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
                Assert.True(SpinWait.SpinUntil(() => calendar.Employees.Count == 1, 5000));
                var loaded = false;
                EventHandler<CalendarItemEventArgs> onAdded = (s, e) => { };
                calendar.ItemLoaded += (s, e) => loaded = true;
                calendar.ItemAdded += onAdded;

                Assert.True(SpinWait.SpinUntil(() => loaded, 5000));
                Stop(calendar, onAdded);
                // Requests still holds every frame here, because NextRequest was never called in
                // this part.
                Assert.Contains(server.Requests, r => r.Contains("/enq?=D634JD"));
                // Without a categories row, no category is created.
                Assert.Empty(calendar.Categorys);
            }

            // Second part: a file with one item, read by a calendar that is disposed before any
            // handler is attached.
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllBytes(file, Cp1252.GetBytes(Header + "\r\n" + Meeting + "\u0007JD\u0004Jane Doe\r\n"));
            using (var server = new FrameServer("\0/mess=0,0,0,\0", "\0/form=16,614,24,80,0,1\0()INIT\tName\0()JD\tJane Doe\0/mess=0,0,0,\0", Employee("Jane Doe")))
            {
                var calendar = new LogicCalendar(MivaTra(server.Port), file);
                calendar.Dispose();
                var added = 0;
                calendar.ItemAdded += (s, e) => added++;

                // SpinUntil returns false after 2000 ms if no item was added, and that is the
                // result expected here.
                Assert.False(SpinWait.SpinUntil(() => added > 0, 2000));
                // Only the connection is closed, since the calendar was already disposed.
                CommunicationLogic.GetInstance().Close();
            }
        }
    }
}
