/*
 * Builds the requests this client sends to the Dorvero server and wraps each reply, together with
 * its request, in a LogicDorveroParameter. Most methods fill a LogicCompose with a Header
 * (command, form or layout number, key), Field entries addressed by number, and Trailer entries in
 * PrefixBody or SubfixBody, then send its ByteArray through DorveroSocket.Pipe. A few methods
 * parse the raw reply string instead. Parameter supplies the page separator and active unit,
 * KeyAccount the user name and id, and DorveroItems holds the calendar items, so each must be set
 * before the methods that read it.
 */
using Dorvero.Core.Communication;
using Dorvero.Core.Config;
using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.Calendar.Library;
using Dorvero.Core.MivaTra.Compose;
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dorvero.Core.MivaTra
{
    public class LogicMivaTra
    {
        #region Properties

        /// <summary>
        /// Read for Char.Page by the methods that build paged keys, for its active form by
        /// LoadFieldHelp, and for its ComposeLogic by LoadFormByPageIndex. It stays null unless a
        /// constructor or caller sets it.
        /// </summary>
        public LogicDorveroParameter Parameter { get; set; }

        /// <summary>
        /// Replaced with a fresh collection by each GetCalanderItems call.
        /// </summary>
        public DorveroItemCollection DorveroItems { get; set; }

        /// <summary>
        /// Every request in this class goes through this object. Its cookie collection is reset by
        /// InitLogin and checked by Update.
        /// </summary>
        public CommunicationLogic DorveroSocket { get; private set; } = CommunicationLogic.GetInstance();

        /// <summary>
        /// Supplies KeyUserName for the user settings and snapshot records, and UserId for the
        /// calendar and the user name update. It stays null unless set.
        /// </summary>
        public KeyAccount KeyAccount { get; set; }

        private LogicConfig Config = LogicConfig.GetInstance();

        private Log Debuglog { get; } = Log.GetInstance();

        public bool UpdateCategorys { get; set; } = true;

        #endregion Properties

        #region Constructors

        public LogicMivaTra()
        {
        }

        public LogicMivaTra(LogicDorveroParameter parameter)
            : this()
        {
            Parameter = parameter;
        }

        public LogicMivaTra(LogicDorveroParameter parameter, KeyAccount keyAccount)
            : this(parameter)
        {
            KeyAccount = keyAccount;
        }

        #endregion Constructors

        #region message

        /// <summary>
        /// Starts a login exchange with cleared cookies. A reply with exactly six fields is used as
        /// is; any other count triggers one retry with 967 in the header. If the reply then has no
        /// fields at all, the server message is logged and thrown as MivaTraException. A reply with
        /// any other nonzero count is returned.
        /// </summary>
        public LogicDorveroParameter InitLogin()
        {
            DorveroSocket.CookieColliection.Reset();
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", Config.switches.LGNB), Sender = "TForm2" };
            LogicDorveroParameter parameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            if (parameter.AktivUnit.Fields.Count != 6)
            {
                compose = new LogicCompose() { Header = new Header("/enq?=", 967), Sender = "TForm2" };
                parameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            }
            if (parameter.AktivUnit.Fields.Count == 0)
            {
                Debuglog.Message("# Error: '" + parameter.AktivUnit.Message.Message + "' " + DateTime.Now.ToString());
                throw new MivaTraException(parameter.AktivUnit.Message.Message ?? "");
            }
            return parameter;
        }

        /// <summary>
        /// Sends KeyAccount.UserId over the socket, so KeyAccount must be set first.
        /// </summary>
        public void UpdateUserNameOnServer()
        {
            DorveroSocket.SendUserId(KeyAccount.UserId);
        }

        /// <summary>
        /// Adds one GroupFilterItem to the caller's collection for each list entry with a non-empty
        /// value. Entries already in the collection are kept.
        /// </summary>
        internal void GetGroupFilterList(GroupFilterCollection groupFilter)
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/help=", "9,", 614, ",0,0") };
            LogicDorveroParameter parameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            foreach (var item in parameter.ListItems)
            {
                if (!string.IsNullOrEmpty(item.Value))
                    groupFilter.Add(new GroupFilterItem(item.Key, item.Value, item.InfoValue));
            }
        }

        public LogicDorveroParameter GetGroupFilterBy(string filter, string senderId)
        {
            // The filter text travels as a wher trailer after the body, with an empty key in the
            // header.
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", 614, ""), Sender = senderId };
            compose.SubfixBody.Add(new Trailer("wher", filter));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        /// <summary>
        /// These overloads fill in the defaults (call form TForm3, no confirmation, no update data)
        /// and all end in the five-argument version.
        /// </summary>
        public LogicDorveroParameter Submit(LogicDorveroParameter dorveroParameter, SumbitType action)
        {
            return Submit(dorveroParameter, action, "TForm3", false);
        }

        public LogicDorveroParameter Submit(LogicDorveroParameter dorveroParameter, SumbitType action, bool confirm)
        {
            return Submit(dorveroParameter, action, "TForm3", confirm);
        }

        public LogicDorveroParameter Submit(LogicDorveroParameter dorveroParameter, SumbitType action, string callForm)
        {
            return Submit(dorveroParameter, action, callForm, false);
        }

        public LogicDorveroParameter Submit(LogicDorveroParameter dorveroParameter, SumbitType action, string callForm, bool confirm)
        {
            return Submit(dorveroParameter, action, callForm, confirm, null);
        }

        public LogicDorveroParameter Submit(LogicDorveroParameter dorveroParameter, SumbitType action, string callForm, bool confirm, string[] updateData)
        {
            // Update marks the caller's parameter for auto-update before sending. Enqueries
            // ignores callForm, confirm and updateData. Any other action sends nothing and returns
            // null.
            switch (action)
            {
                case SumbitType.Update:
                    dorveroParameter.SetAutoUpdate(true);
                    return Update(dorveroParameter, confirm, callForm, updateData);

                case SumbitType.Enqueries:
                    return Enqueries(dorveroParameter);
            }

            return null;
        }

        public LogicDorveroParameter GetMenuCondtions(string textValue, string ctrlValue, List<ParameterMenuItem> menuPopList)
        {
            // Joins the menu items' conditions with commas; for example, conditions 2, 5 and 7
            // give 2,5,7. An empty list sends an empty cond trailer.
            string condition = string.Empty;
            foreach (var item in menuPopList)
            {
                if (!string.IsNullOrEmpty(condition))
                    condition += ",";
                condition += item.Condition; // numerical value
            }
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", 713, textValue) };
            compose.SubfixBody.Add(new Trailer("ctrl", ctrlValue));
            compose.SubfixBody.Add(new Trailer("cond", condition));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter LoadFieldHelpByKey(string dorveroKey, string text, int pageIndex)
        {
            // A positive pageIndex becomes the page separator followed by the number. A value of 0
            // or less adds no page suffix and does not read Parameter.
            string pageValue = string.Empty;
            if (pageIndex > 0)
                pageValue = $"{Parameter.Char.Page}{pageIndex}";
            return LoadFieldHelpByKey(dorveroKey, text, pageValue);
        }

        public LogicDorveroParameter LoadFieldHelpByKey(string dorveroKey, string text, string pageValue)
        {
            LogicCompose compose = new LogicCompose();
            // Character code 4 separates the key, the text, an empty slot and the text again, with
            // the page suffix appended to the last part.
            compose.Header = new Header("/help=", $"11,1,0,0{Convert.ToChar(4)}{dorveroKey}{Convert.ToChar(4)}{text}{Convert.ToChar(4)}{Convert.ToChar(4)}{text}{pageValue}");
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetSchedulingBoard(LogicDorveroParameter parameter, string layout)
        {
            // An enquiry for the given layout with no key and no sender.
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", layout) };
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public void GetDocumentDateTime(string[] fields)
        {
            // The fields array is both input and output. On entry fields[0] holds the key, padded
            // left-aligned to 24 characters; all four slots are then overwritten from the reply.
            // The array therefore needs four elements and the reply four fields.
            LogicCompose compose = new LogicCompose() { Header = new Header("/get =", 0, string.Format("0,78,{0,-24}", fields[0])) };
            compose.Field.Add(new Field(244, 8, 4, 1, string.Empty));
            compose.Field.Add(new Field(248, 4, 4, 1, string.Empty));
            compose.Field.Add(new Field(208, 8, 4, 1, string.Empty));
            compose.Field.Add(new Field(212, 4, 4, 1, string.Empty));
            LogicDorveroParameter parameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            fields[0] = parameter.AktivUnit.Fields[0].Value;
            // The second and fourth values are divided by 10000 and written as four digits. For
            // example, 14300000 becomes 1430 and 900000 becomes 0090.
            fields[1] = (Functions.GetIntValue(parameter.AktivUnit.Fields[1].Value, 0) / 10000).ToString("D4");
            fields[2] = parameter.AktivUnit.Fields[2].Value;
            fields[3] = (Functions.GetIntValue(parameter.AktivUnit.Fields[3].Value, 0) / 10000).ToString("D4");
        }

        public Employee GetEmployeeExtented(string initials)
        {
            // The initials are padded to 24 characters in the record key. Reply fields are matched
            // by their X address, not by their position, so a field missing from the reply leaves
            // its Employee property unset. The returned employee is already marked active.
            LogicCompose compose = new LogicCompose() { Header = new Header("/get =", 0, string.Format("0,70,{0,-24}", initials)) };
            compose.Field.Add(new Field(6, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(1504, 64, 64, 0, string.Empty));
            compose.Field.Add(new Field(1248, 64, 64, 0, string.Empty));
            compose.Field.Add(new Field(2818, 24, 8, 0, string.Empty));
            compose.Field.Add(new Field(2786, 24, 8, 0, string.Empty));
            compose.Field.Add(new Field(2850, 24, 8, 0, string.Empty));
            LogicDorveroParameter parameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            Employee employee = new Employee(initials);
            employee.Aktiv = true;
            foreach (var field in parameter.AktivUnit.Fields)
            {
                switch (field.X)
                {
                    case 1248:
                        employee.Email = field.Value.TrimEnd();
                        break;

                    case 1504:
                        // Removes every character outside printable ASCII (space through tilde)
                        // before trimming the end.
                        employee.Name = Regex.Replace(field.Value, "[^\\u0020-\\u007E]", string.Empty).TrimEnd();
                        break;

                    case 2786:
                        employee.BackUp = field.Value.TrimEnd();
                        break;

                    case 2818:
                        employee.SupersedBy = field.Value.TrimEnd();
                        break;

                    case 2850:
                        employee.Capacity = field.Value.TrimEnd();
                        break;
                }
            }
            return employee;
        }

        internal LogicDorveroParameter PutSnapShotSettings(string buffer)
        {
            // Writes the buffer into the record GetSnapShotSettings reads, keyed by the user name,
            // the page separator and 2. Needs both KeyAccount and Parameter.
            LogicCompose compose = new LogicCompose() { Header = new Header("/put =", 0, string.Format("1,7,{0}{1}2", KeyAccount.KeyUserName, Parameter.Char.Page)) };
            compose.Field.Add(new Field(6, 24, 24, 0, KeyAccount.KeyUserName));
            compose.Field.Add(new Field(30, 2, 2, 1, "2"));
            compose.Field.Add(new Field(96, 512, 512, 0, buffer));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        internal string GetSnapShotSettings()
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/get =", 0, string.Format("1,7,{0}{1}2", KeyAccount.KeyUserName, Parameter.Char.Page)) };
            compose.Field.Add(new Field(6, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(30, 2, 2, 1, string.Empty));
            compose.Field.Add(new Field(96, 512, 512, 0, string.Empty));
            LogicDorveroParameter parameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            // Returns an empty string when the reply has no field at X 96.
            ParameterField field = parameter.AktivUnit.Fields.Find(x => x.X.Equals(96));
            if (field == null)
                return string.Empty;
            return field.Value;
        }

        public WorkTimeSpan[] GetCapacityMaintenanceByCode(string capacity)
        {
            // The slots stay null when no capacity code is given, and no request is sent in that
            // case.
            WorkTimeSpan[] workTimeSpanList = new WorkTimeSpan[7];
            if (string.IsNullOrEmpty(capacity))
                return workTimeSpanList;
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", 207, capacity ?? ""), Sender = "TCalendar" };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            compose.SubfixBody.Add(new Trailer("adv", "2"));
            LogicDorveroParameter parameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            for (int index = 0; index < 7; index++)
            {
                string valueByKey1 = parameter.AktivUnit.Fields.GetValueByKey("1421568", index);
                string valueByKey2 = parameter.AktivUnit.Fields.GetValueByKey("1421572", index);
                TimeSpan start = Functions.ConvertDorveroTimeSpan(valueByKey1);
                TimeSpan end = Functions.ConvertDorveroTimeSpan(valueByKey2);
                // Slot 0 maps to Monday because (0+1)%7 = 1. Slot 5 gives 6 (Saturday) and slot 6
                // gives 0 (Sunday), so the array runs from Monday to Sunday.
                DayOfWeek day = (DayOfWeek)((index + 1) % 7);
                workTimeSpanList[index] = new WorkTimeSpan(day, start, end);
            }

            return workTimeSpanList;
        }

        public void GetEmployeeObsList()
        {
        }

        public void GetCalanderItems(string sender)
        {
            // Fetches the calendar for KeyAccount.UserId. A rollback count above zero becomes a
            // MivaTraException carrying the first error message, thrown before the old items are
            // replaced.
            LogicDorveroParameter dorveroParameter = GetDorveroCalendarByUserId(KeyAccount.UserId, sender);
            if (dorveroParameter.AktivUnit.Message.Rollback > 0)
                throw new MivaTraException(dorveroParameter.FirstErrorMessage);
            // Discards the previous collection, so items from an earlier call are gone even if
            // this reply has no valid entry.
            DorveroItems = new DorveroItemCollection();
            foreach (Dorvero.Core.MivaTra.DorveroParameter.Library.pCalendar calendarItem in dorveroParameter.CalendarItems)
            {
                // Only valid entries are added. Each new item gets the sender and is loaded right
                // after it is added, and its subject and start date are logged.
                if (calendarItem.Valid)
                {
                    DorveroItems.Add(new DorveroItem(KeyAccount, dorveroParameter, calendarItem.DocumentId, calendarItem.CategorieCode, calendarItem.CategorieName, calendarItem.ImportantsCode, calendarItem.Start, calendarItem.End, calendarItem.Subject));
                    if (DorveroItems.Last() != null)
                    {
                        DorveroItems.Last().Sender = sender;
                        DorveroItems.Last().Load();
                        Debuglog.Message("#Item: " + calendarItem.Subject + " Date: " + calendarItem.Start.ToShortDateString());
                    }
                }
            }
        }

        public DorveroItem GetItemByReference(string reference)
        {
            // Searches the items from the last GetCalanderItems call and returns null when no
            // document id matches.
            return DorveroItems.Find(x => x.DocumentId == reference);
        }

        public string[] WhoIsOnline()
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("*", 0, "?") };
            string str = DorveroEncoding.ByteArrayToStr(DorveroSocket.Pipe(compose.ByteArray));
            string delimiter = "mess=";
            // Returns null on an empty reply. Otherwise the search moves past mess= and three more
            // commas, and the rest is split on line feeds. EmployeeCollection.UpdateWhoIsOneline
            // reads each line as initials, a comma and an address.
            if (string.IsNullOrEmpty(str))
                return null;
            int num = str.IndexOf(delimiter) + delimiter.Length;
            for (int index = 3; index > 0; --index)
                num = str.IndexOf(",", num) + 1;
            return str.Substring(num).Split(new char[1] { Convert.ToChar(10) });
        }

        private LogicDorveroParameter Enqueries(LogicDorveroParameter parameter)
        {
            return Enqueries(parameter, "TForm3");
        }

        private LogicDorveroParameter Enqueries(LogicDorveroParameter parameter, string senderId)
        {
            // Builds the enquiry from the parameter's CyranexMenu layout, ctrl and par values and
            // from its SearchKey.
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", parameter.CyranexMenu.Layout, parameter.SearchKey), Sender = senderId };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            compose.SubfixBody.Add(new Trailer("ctrl", parameter.CyranexMenu.Ctrl));
            compose.SubfixBody.Add(new Trailer("par", parameter.CyranexMenu.Par.ToString()));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter RequestListByMenu(ParameterMenuItem menuItem, string inputValue)
        {
            // The input value fills four of the Help slots. A par trailer is added only when Par
            // is above zero.
            LogicCompose compose = new LogicCompose() { Header = new Header("/help=", "1,", menuItem.Layout, ",0,0"), Help = new Help(inputValue, inputValue, string.Empty, inputValue, string.Empty) };
            if (menuItem.Par > 0)
            {
                compose.SubfixBody.Add(new Trailer("par", menuItem.Par.ToString()));
            }
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter Enqueries(string tran, string key)
        {
            // Enquiries by transaction default to sender TForm6, not TForm3.
            return Enqueries(tran, key, "TForm6");
        }

        public LogicDorveroParameter Enqueries(string tran, string key, string senderId)
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", tran, key), Sender = senderId };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter Enqueries(ParameterMenuItem menuItem, string key)
        {
            return Enqueries(menuItem, key, "TForm3");
        }

        public LogicDorveroParameter Enqueries(ParameterMenuItem menuItem, string key, string senderId)
        {
            // A null key is sent as an empty string.
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", menuItem.Layout, key ?? ""), Sender = senderId };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            compose.SubfixBody.Add(new Trailer("par", menuItem.Par.ToString()));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter RequestFormByMenu(ParameterMenuItem menuItem)
        {
            return RequestFormByMenu(string.Empty, menuItem);
        }

        public LogicDorveroParameter RequestFormByMenu(string sender, ParameterMenuItem menuItem)
        {
            // A help request of type 8 by default. Par 6 replaces it with a plain enquiry on the
            // layout, and Par 4 adds a test trailer carrying 4.
            LogicCompose compose = new LogicCompose() { Header = new Header("/help=", "8,", menuItem.Layout), Sender = sender };
            if (menuItem.Par.Equals(6))
                compose.Header = new Header("/enq?=", menuItem.Layout);
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            compose.SubfixBody.Add(new Trailer("par", menuItem.Par.ToString()));
            if (menuItem.Par.Equals(4))
                compose.SubfixBody.Add(new Trailer("test", menuItem.Par.ToString()));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter RequestFormByMenu(ParameterMenuItem menuItem, string inputValue)
        {
            return RequestFormByMenu(menuItem, inputValue, string.Empty);
        }

        public LogicDorveroParameter RequestFormByMenu(ParameterMenuItem menuItem, string inputValue, string ctrl)
        {
            return RequestFormByMenu(menuItem, inputValue, ctrl, string.Empty);
        }

        public LogicDorveroParameter RequestFormByMenu(ParameterMenuItem menuItem, string inputValue, string ctrl, string sender)
        {
            return RequestFormByMenu(menuItem, inputValue, ctrl, sender, null);
        }

        public LogicDorveroParameter RequestFormByMenu(ParameterMenuItem menuItem, string inputValue, string ctrl, string sender, List<qReply> replies)
        {
            // Filt, ctrl (only when non-empty), par and test go into SubfixBody. Each reply goes
            // into PrefixBody as an answ trailer, in list order.
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", menuItem.Layout, inputValue), Sender = sender };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            if (!string.IsNullOrEmpty(ctrl))
                compose.SubfixBody.Add(new Trailer("ctrl", ctrl));
            compose.SubfixBody.Add(new Trailer("par", menuItem.Par.ToString()));
            if (menuItem.Par.Equals(4))
                compose.SubfixBody.Add(new Trailer("test", menuItem.Par.ToString()));

            if (replies != null)
            {
                foreach (qReply reply in replies)
                    compose.PrefixBody.Add(new Trailer("answ", reply.ReplyString));
            }
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetNextPage(LogicDorveroParameter parameter, ParameterPageType type)
        {
            return GetNextPage(parameter, type, "TForm3");
        }

        public LogicDorveroParameter GetNextPage(LogicDorveroParameter parameter, ParameterPageType type, string senderId)
        {
            int num1 = 0;
            int num2 = 0;
            if (parameter.AktivUnit.Page != null)
            {
                // Page and subpage start from the reply's position, with 0 or a missing Page read
                // as 1.
                num1 = parameter.AktivUnit.Page.Page == 0 ? 1 : parameter.AktivUnit.Page.Page;
                num2 = parameter.AktivUnit.Page.SubPage == 0 ? 1 : parameter.AktivUnit.Page.SubPage;
            }
            if (num1 == 0)
                num1 = 1;
            if (num2 == 0)
                num2 = 1;
            // Moving by page resets the subpage to 1; moving by subpage keeps the page. For
            // example, from page 3 subpage 2, NextPage sends 4/1 and PreviousSubPage sends 3/1.
            // PreviousPage from page 1 sends page 0, and any other type resends the current
            // position.
            switch (type)
            {
                case ParameterPageType.PreviousPage:
                    --num1;
                    num2 = 1;
                    break;

                case ParameterPageType.NextPage:
                    ++num1;
                    num2 = 1;
                    break;

                case ParameterPageType.PreviousSubPage:
                    --num2;
                    break;

                case ParameterPageType.NextSubPage:
                    ++num2;
                    break;
            }
            LogicCompose compose = new LogicCompose();
            // The key is the primary field's DorveroKeyLoadValue, then the separator and page,
            // then the separator and subpage.
            compose.Header = new Header("/enq?=", parameter.AktivUnit.Form.Number, $"{parameter.AktivUnit.Fields.PrimaryField.DorveroKeyLoadValue}{parameter.Char.Page}{num1}{parameter.Char.Page}{num2}");
            compose.Sender = senderId;
            if (!string.IsNullOrEmpty(parameter.Ctrl))
                compose.SubfixBody.Add(new Trailer("ctrl", parameter.Ctrl));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetFilterPage(LogicDorveroParameter parameter)
        {
            return GetFilterPage(parameter, "TForm3");
        }

        public LogicDorveroParameter GetFilterPage(LogicDorveroParameter parameter, string senderId)
        {
            // Enquiry 224 with the active form's number as its key.
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", 224, parameter.AktivUnit.Form.Number.ToString()), Sender = senderId };
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetXlsPage(LogicDorveroParameter parameter)
        {
            return GetXlsPage(parameter, "TForm3");
        }

        public LogicDorveroParameter GetXlsPage(LogicDorveroParameter parameter, string senderId)
        {
            // Keeps the current page and subpage (0 read as 1) without moving. It uses the Xls
            // header with the primary field's KeyLoadValue rather than DorveroKeyLoadValue. The
            // selected SQL string goes into PrefixBody as sqlq, and ctrl is always sent, even when
            // empty.
            int num1 = 0;
            int num2 = 0;
            if (parameter.AktivUnit.Page != null)
            {
                num1 = parameter.AktivUnit.Page.Page == 0 ? 1 : parameter.AktivUnit.Page.Page;
                num2 = parameter.AktivUnit.Page.SubPage == 0 ? 1 : parameter.AktivUnit.Page.SubPage;
            }
            if (num1 == 0)
                num1 = 1;
            if (num2 == 0)
                num2 = 1;
            LogicCompose compose = new LogicCompose();
            compose.Header = new Header(ComposeType.Xls, parameter.AktivUnit.Form.Number, $"{parameter.AktivUnit.Fields.PrimaryField.KeyLoadValue}{parameter.Char.Page}{num1}{parameter.Char.Page}{num2}");
            compose.Sender = senderId;
            compose.PrefixBody.Add(new Trailer("sqlq", parameter.AktivUnit.Fields.SqlSelectedString));
            compose.SubfixBody.Add(new Trailer("ctrl", parameter.Ctrl));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter LoadFormByPageIndex(int pageIndex)
        {
            // Changes the page on Parameter's stored compose and resends that same compose, so the
            // stored request keeps the new page afterwards.
            Parameter.ComposeLogic.Help.Page = string.Format("{0}{1}", Parameter.Char.Page, pageIndex);
            return new LogicDorveroParameter(Parameter.ComposeLogic, DorveroSocket.Pipe(Parameter.ComposeLogic.ByteArray));
        }

        public LogicDorveroParameter RequestFormByAltMenu(pAltMenuText altItem)
        {
            // The sender name travels inside the header key after a tab rather than in Sender.
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", altItem.Tran, altItem.Key + "\tTForm6") };

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter LoadFieldHelp(
          ParameterField field,
          int fieldAdresse,
          string fieldValue,
          string previousField)
        {
            // The shorter overloads default to no trailers and help type 1.
            return LoadFieldHelp(field, fieldAdresse, fieldValue, previousField, null, 1);
        }

        public LogicDorveroParameter LoadFieldHelp(
          ParameterField field,
          int fieldAdresse,
          string fieldValue,
          string previousField,
          List<Trailer> trailers)
        {
            return LoadFieldHelp(field, fieldAdresse, fieldValue, previousField, trailers, 1);
        }

        public LogicDorveroParameter LoadFieldHelp(
          ParameterField field,
          int fieldAdresse,
          string fieldValue,
          string previousField,
          List<Trailer> trailers,
          int helpType)
        {
            // The first help value starts as the field's own value. A field with links sends the
            // owner's primary key instead. A field without links but with a KeyField sends that
            // key field's link value, provided the key field has links.
            string delimiter = field.DorveroValue;
            if (field.links.Count == 0)
            {
                if (field.KeyField != 0)
                {
                    ParameterField field1 = field.Owner.Fields.GetField(field.KeyField);
                    if (field1.links.Count > 0)
                        delimiter = field.Owner.LinkValueById(field.Owner.Fields.IndexOf(field1));
                }
            }
            else
                delimiter = field.Owner.Fields.PrimaryKey;
            // The form number is read from Parameter's active unit, not from field.Owner. Caller
            // trailers are added to PrefixBody in list order.
            LogicCompose compose = new LogicCompose() { Header = new Header("/help=", $"{helpType},", Parameter.AktivUnit.Form.Number, $",{fieldAdresse},0"), Help = new Help(delimiter, field.Owner.Fields.FirstKey, previousField, fieldValue, string.Empty) };
            if (trailers != null)
            {
                foreach (Trailer trailer in trailers)
                    compose.PrefixBody.Add(trailer);
            }
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter QuickTran(LogicDorveroParameter iParameter, string layout, string input)
        {
            return QuickTran(iParameter, layout, input, string.Empty);
        }

        public LogicDorveroParameter QuickTran(LogicDorveroParameter iParameter, string layout, string input, string sender)
        {
            // A non-empty sender is appended to the input after a tab inside the header key.
            sender = !string.IsNullOrEmpty(sender) ? "\t" + sender : string.Empty;
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", layout, input + sender) };
            // Reuses the input parameter's cookie and its answers. Adv and filt trailers are added
            // only when the input's AdvancedDataSwich or ResetFilter flag is set.
            compose.SetCookie(iParameter.DorveroCookie);
            foreach (qReply reply in iParameter.AktivUnit.Replys)
                compose.PrefixBody.Add(new Trailer("answ", reply.ReplyString));
            if (iParameter.AdvancedDataSwich)
                compose.PrefixBody.Add(new Trailer("adv", "2"));
            if (iParameter.ResetFilter)
                compose.PrefixBody.Add(new Trailer("filt", "1"));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        private LogicDorveroParameter Update(LogicDorveroParameter iParameter, bool confirm, string callForm, string[] updateData)
        {
            // The header carries the form number, the overwrite mode as an integer and the call
            // form, separated by commas. The parameter's own cookie is attached only when the
            // socket holds no cookies.
            LogicCompose compose = new LogicCompose() { Header = new Header("/form=", iParameter.AktivUnit.Form.Number, "," + ((int)iParameter.AktivUnit.Form.OverwriteParameter).ToString() + "," + callForm) };
            if (DorveroSocket.CookieColliection.IsEmpty)
            {
                compose.SetCookie(iParameter.DorveroCookie);
            }
            // The optional prefix trailers come in this order: test for PAR 4, ctrl when the unit
            // has ctrl entries, tab with the first non-empty tab key, dirt for form type 3, adv,
            // one answ per reply, then sqlq.
            if (iParameter.PAR == 4)
                compose.PrefixBody.Add(new Trailer("test", iParameter.PAR.ToString()));
            if (iParameter.AktivUnit.ctrl.Count > 0)
                compose.PrefixBody.Add(new Trailer("ctrl", iParameter.Ctrl));
            if (iParameter.AktivUnit.tab.Count > 0 && iParameter.AktivUnit.tab[0].Key.Length > 0)
                compose.PrefixBody.Add(new Trailer("tab", iParameter.AktivUnit.tab[0].Key.ToString()));
            if (iParameter.AktivUnit.Form.Type == 3)
                compose.PrefixBody.Add(new Trailer("dirt", iParameter.AktivUnit.Dirty ? "1" : "0"));
            if (iParameter.AdvancedDataSwich)
                compose.PrefixBody.Add(new Trailer("adv", "2"));
            foreach (qReply reply in iParameter.AktivUnit.Replys)
                compose.PrefixBody.Add(new Trailer("answ", reply.ReplyString));
            if (!string.IsNullOrEmpty(iParameter.ComposeLogic.SqlExeclString))
                compose.PrefixBody.Add(new Trailer("sqlq", iParameter.ComposeLogic.SqlExeclString));

            // Index counts every field, sent or not, so it is the field's position in the unit.
            // Fields whose Type is above zero, except ProtectedButUsed, are left out of the
            // request.
            int index = 0;
            foreach (var field in iParameter.AktivUnit.Fields)
            {
                if ((int)field.Type > 0 && field.Type != ParameterFieldType.ProtectedButUsed)
                {
                    index++;
                }
                else
                {
                    // With confirm set, fields whose F is 3 send 2 followed by three spaces
                    // instead of their value.
                    if (field.F == 3 & confirm)
                        compose.Field.Add(new Field(field.Y, field.X, "2   "));
                    else
                    {
                        string dorveroValue = field.Value;
                        // updateData[0] names a field position and updateData[1] its new value.
                        // For example, {"4", "X"} sends X for the fifth field, if that field is
                        // one that is sent.
                        if (updateData != null && index == Functions.GetIntValue(updateData[0], 0))
                        {
                            dorveroValue = updateData[1];
                        }
                        string text = Functions.ConvertDorveroString(dorveroValue);
                        // Bare line feeds become CRLF only when the text contains no CRLF at all;
                        // text that already has one is sent unchanged.
                        if (text.IndexOf("\r\n") < 0)
                            text = text.Replace("\n", "\r\n");
                        compose.Field.Add(new Field(field.Y, field.X, text));
                    }
                    index++;
                }
            }
            LogicDorveroParameter parameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            // Copies the auto-update flag from the request parameter, which Submit sets to true.
            parameter.SetAutoUpdate(iParameter.AutoUpdate);
            return parameter;
        }

        public LogicDorveroParameter RequestFormById(int formId)
        {
            return RequestFormById(formId, string.Empty);
        }

        public LogicDorveroParameter RequestFormById(int formId, string keyWord)
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", formId, keyWord) };
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetEmployeeList()
        {
            // Defaults to form 614. EmployeeCollection.GetAndAddEmployee reads this reply and
            // skips its first entry.
            return GetEmployeeList(614);
        }

        public LogicDorveroParameter GetEmployeeList(int formId)
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", formId), Sender = "TForm3" };
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter CreateNewDocument()
        {
            return CreateNewDocument(string.Empty);
        }

        public LogicDorveroParameter CreateNewDocument(string entryId)
        {
            return CreateNewDocument(entryId, "TForm3");
        }

        public LogicDorveroParameter CreateNewDocument(string entryId, string senderId)
        {
            // The entry id is padded left-aligned to 24 characters, and requests from TCalendar
            // also carry an adv trailer. GetMeetingDocument and GetDocument follow the same
            // pattern.
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", 289, string.Format("{0,-24}", entryId)), Sender = senderId };
            compose.Ctrl.Add(new Ctrl(78, 8, 0, 0));
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            compose.SubfixBody.Add(new Trailer("par", "6"));
            if (senderId.Equals("TCalendar"))
                compose.SubfixBody.Add(new Trailer("adv", "2"));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetMeetingDocument(string entryId, int page, int offPage)
        {
            return GetMeetingDocument(entryId, page, offPage, "TForm3");
        }

        public LogicDorveroParameter GetMeetingDocument(string entryId, int page, int offPage, string senderId)
        {
            // The key is the 24-character entry id, then the separator and page, then the
            // separator and offPage, so Parameter must be set.
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", 93, string.Format("{0,-24}{1}{2}{3}{4}", entryId, Parameter.Char.Page, page, Parameter.Char.Page, offPage)), Sender = senderId };
            compose.Ctrl.Add(new Ctrl(78, 8, 0, 0));
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            compose.SubfixBody.Add(new Trailer("par", "6"));
            if (senderId.Equals("TCalendar"))
                compose.SubfixBody.Add(new Trailer("adv", "2"));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter UpdateDocument(CalendarItem item, string senderId)
        {
            LogicDorveroParameter parameter = GetDocument(item.EntryID, senderId);

            string newDate = string.Empty;
            string newTime = string.Empty;
            string newEDate = string.Empty;
            string newETime = string.Empty;

            // Dates use dd.MM.yy and times use HHmm, so 14:05 gives 1405. For a full-day event
            // only the start date is filled; the start time, end date and end time are sent empty.
            newDate = item.Start.ToString("dd.MM.yy");
            if (!item.FullDayEvent)
            {
                newTime = item.Start.ToString("HHmm");
                newEDate = item.End.ToString("dd.MM.yy");
                newETime = item.End.ToString("HHmm");
            }

            parameter.AktivUnit.Fields.GetFieldByKey("008024478").Value = newDate;
            parameter.AktivUnit.Fields.GetFieldByKey("008024878").Value = newTime;
            parameter.AktivUnit.Fields.GetFieldByKey("008020878").Value = newEDate;
            parameter.AktivUnit.Fields.GetFieldByKey("008021278").Value = newETime;

            // senderId also serves as the call form of the update.
            return Submit(parameter, SumbitType.Update, senderId);
        }

        public LogicDorveroParameter GetDocument(string entryId)
        {
            return GetDocument(entryId, "TForm3");
        }

        public LogicDorveroParameter GetDocument(string entryId, string senderId)
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", 748, string.Format("{0,-24}", entryId)), Sender = senderId };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            if (senderId.Equals("TCalendar"))
                compose.SubfixBody.Add(new Trailer("adv", "2"));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter EnqData(string key, int tranId)
        {
            return EnqData(key, tranId, null, "TForm3", 0);
        }

        public LogicDorveroParameter EnqData(string key, int tranId, string senderId)
        {
            return EnqData(key, tranId, null, senderId, 0);
        }

        public LogicDorveroParameter EnqData(string key, int tranId, List<Trailer> trailers, string senderId)
        {
            return EnqData(key, tranId, trailers, senderId, 0);
        }

        public LogicDorveroParameter EnqData(string key, int tranId, List<Trailer> trailers, int pageId)
        {
            return EnqData(key, tranId, trailers, "TForm3", pageId);
        }

        public LogicDorveroParameter EnqData(string key, int tranId, List<Trailer> trailers, string senderId, int pageId)
        {
            // PageId and the separator come from Parameter, so it must be set even for page 0.
            // Caller trailers are copied after the filt trailer in SubfixBody, and a null key is
            // sent empty.
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", tranId, key ?? "") { PageId = pageId, Char = Parameter.Char }, Sender = senderId };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            if (trailers != null)
            {
                foreach (var trailer in trailers)
                    compose.SubfixBody.Add(new Trailer(trailer.KeyWord, trailer.Value));
            }
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetCalanderTimeSpan()
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/get =", 0, "1,1,0038") };
            compose.Field.Add(new Field(164, 8, 4, 1, string.Empty));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public DateTime GetServerTimeStamp()
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("*", 0, "M") };
            string str = DorveroEncoding.ByteArrayToStr(DorveroSocket.Pipe(compose.ByteArray));
            string delimiter = "/mess";
            // Falls back to the local clock when the reply lacks /mess or has fewer than four
            // comma parts after it. Adding 6 skips the five-character marker and the character
            // after it. The fourth part holds the date and time, separated by a tab.
            int startIndex1 = str.IndexOf(delimiter);
            if (startIndex1 < 0)
                return DateTime.Now;
            string[] strArray1 = str.Substring(startIndex1 + 6).Split(',');
            if (strArray1.Length < 4)
                return DateTime.Now;
            string[] strArray2 = strArray1[3].Split(Convert.ToChar(9));
            return Functions.ConvertDorveroDateTime(strArray2[0], strArray2[1], true, true);
        }

        public LogicDorveroParameter GetDorveroCalendarByUserId(string userId)
        {
            return GetDorveroCalendarByUserId(userId, "TForm3");
        }

        public LogicDorveroParameter GetDorveroCalendarByUserId(string userId, string sender)
        {
            return GetDorveroCalendarByUserId(userId, 664, sender);
        }

        public LogicDorveroParameter GetDorveroCalendarByUserId(string userId, int calendarFormId, string sender)
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/enq?=", calendarFormId, userId), Sender = sender };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            // The only request in this class that passes false as Pipe's second argument.
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray, false));
        }

        public LogicDorveroParameter GetAttachmentById(int id)
        {
            // GetAttachmentById, GetDocumentTypeById and GetDictionaryById each key their record
            // by a fixed prefix, the page separator and the id, so Parameter must be set.
            LogicCompose compose = new LogicCompose() { Header = new Header("/get =", 0, string.Format("1,1,0064{0}{1}", Parameter.Char.Page, id)) };
            compose.Field.Add(new Field(2690, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(544, 160, 160, 0, string.Empty));
            compose.Field.Add(new Field(2722, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(2754, 24, 24, 0, string.Empty));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetEmployeeExtDataByCode(string code)
        {
            // Unlike GetEmployeeExtented, the code is not padded and the raw reply is returned.
            LogicCompose compose = new LogicCompose() { Header = new Header("/get =", 0, string.Format("0,70,{0}", code)) };
            compose.Field.Add(new Field(6, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(1504, 24, 32, 0, string.Empty));
            compose.Field.Add(new Field(2818, 24, 8, 0, string.Empty));
            compose.Field.Add(new Field(2786, 24, 8, 0, string.Empty));
            compose.Field.Add(new Field(2850, 24, 8, 0, string.Empty));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetDocumentTypeById(int id)
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/get =", 0, string.Format("1,1,0038{0}{1}", Parameter.Char.Page, id)) };
            compose.Field.Add(new Field(2690, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(544, 160, 160, 0, string.Empty));
            compose.Field.Add(new Field(164, 1, 1, 1, string.Empty));
            compose.Field.Add(new Field(143, 1, 1, 1, string.Empty));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetDictionaryById(int id)
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/get =", 0, string.Format("1,1,0026{0}{1}", Parameter.Char.Page, id)) };
            compose.Field.Add(new Field(2690, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(544, 160, 160, 0, string.Empty));
            compose.Field.Add(new Field(2722, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(2754, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(2786, 24, 24, 0, string.Empty));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetLanguageTable(int pageId)
        {
            string pageValue = string.Empty;
            // The page suffix works as in LoadFieldHelpByKey: only a positive pageId adds one.
            if (pageId > 0)
                pageValue = $"{Parameter.Char.Page}{pageId}";
            LogicCompose compose = new LogicCompose() { Header = new Header("/help=", "11,", 1, ",0,0"), Help = new Help("2050006", "8", "8", "8", pageValue) };
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetUserSettings()
        {
            // Requests the layout that UpdateUserSettings writes: ten 48-character fields at 3000,
            // 3048 … 3432, and four more at 3528 … 3672. These are followed by ten one-character
            // flags at 3480 … 3489, then single fields.
            LogicCompose compose = new LogicCompose() { Header = new Header("/get =", 0, "1,7," + KeyAccount.KeyUserName) };
            for (int index = 0; index < 10; ++index)
                compose.Field.Add(new Field(3000 + 48 * index, 48, 48, 0, string.Empty));
            for (int index = 0; index < 4; ++index)
                compose.Field.Add(new Field(3528 + 48 * index, 48, 48, 0, string.Empty));
            for (int index = 0; index < 10; ++index)
                compose.Field.Add(new Field(3480 + index, 1, 1, 1, string.Empty));
            compose.Field.Add(new Field(1602, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(3490, 1, 1, 1, string.Empty));
            compose.Field.Add(new Field(3491, 1, 1, 1, string.Empty));
            compose.Field.Add(new Field(100, 1, 1, 1, string.Empty));
            compose.Field.Add(new Field(1634, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(3493, 1, 1, 1, string.Empty));
            compose.Field.Add(new Field(3494, 1, 1, 1, string.Empty));
            compose.Field.Add(new Field(544, 32, 32, 0, string.Empty));
            compose.Field.Add(new Field(3495, 1, 1, 1, string.Empty));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter GetComparyKalanderById(int id)
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/get =", 0, "1,43,0000") };
            // Each slot asks for five fields. For slot n the first four start at 1568 + 16n and
            // the fifth is at 2816 + 16n. With id 0 the slots run 0 to 31 (1568 to 2064); with id
            // 32 they run 32 to 63 (2080 to 2576). HolidayCollection.GetHoliday reads the reply in
            // groups of five.
            for (int index = id; index < id + 32; ++index)
            {
                compose.Field.Add(new Field(1568 + 16 * index, 8, 4, 14, string.Empty));
                compose.Field.Add(new Field(1572 + 16 * index, 5, 4, 20, string.Empty));
                compose.Field.Add(new Field(1576 + 16 * index, 8, 4, 14, string.Empty));
                compose.Field.Add(new Field(1580 + 16 * index, 5, 4, 20, string.Empty));
                compose.Field.Add(new Field(2816 + 16 * index, 16, 16, 0, string.Empty));
            }
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        public LogicDorveroParameter UpdateUserSettings(UserSettings userDataSettings)
        {
            LogicCompose compose = new LogicCompose() { Header = new Header("/put =", 0, "1,7," + KeyAccount.KeyUserName) };
            compose.Field.Add(new Field(6, 24, 24, 0, KeyAccount.KeyUserName));
            int num1 = 3000;
            int num2 = 48;
            int num3 = 48;
            // All ten menu slots are always written, with addresses advancing by 48 from 3000 to
            // 3432. Positions beyond the collection's count are sent as empty strings.
            for (int index = 0; index < 10; ++index)
            {
                string val = string.Empty;
                if (index < userDataSettings.AltMenuCollection.Count())
                    val = userDataSettings.AltMenuCollection[index].Value;
                compose.Field.Add(new Field(num1, num2, num3, 0, val));
                num1 += num3;
            }
            num1 = 3528;
            // The four auto-log slots follow the same rule, starting at 3528.
            for (int index = 0; index < 4; ++index)
            {
                string val = string.Empty;
                if (index < userDataSettings.AutoLog.Count())
                    val = userDataSettings.AutoLog[index].Value;
                compose.Field.Add(new Field(num1, num2, num3, 0, val));
                num1 += num3;
            }
            // Boolean settings go through Functions.InCode, while numbers and colour channels are
            // sent with ToString.
            compose.Field.Add(new Field(3480, 1, 1, 1, Functions.InCode(userDataSettings.FullScreen)));
            compose.Field.Add(new Field(3481, 1, 1, 1, userDataSettings.PopupMenu.ToString()));
            compose.Field.Add(new Field(3482, 1, 1, 1, Functions.InCode(userDataSettings.AutoTab)));
            compose.Field.Add(new Field(3483, 1, 1, 1, Functions.InCode(userDataSettings.NumLockTab)));
            compose.Field.Add(new Field(3484, 1, 1, 1, Functions.InCode(userDataSettings.UpdateNewLine)));
            compose.Field.Add(new Field(3486, 1, 1, 1, userDataSettings.NumberOfScreens.ToString()));
            compose.Field.Add(new Field(3487, 1, 1, 1, userDataSettings.ScreenColorCode.R.ToString()));
            compose.Field.Add(new Field(3488, 1, 1, 1, userDataSettings.ScreenColorCode.G.ToString()));
            compose.Field.Add(new Field(3489, 1, 1, 1, userDataSettings.ScreenColorCode.B.ToString()));
            compose.Field.Add(new Field(3490, 1, 1, 1, Functions.InCode(userDataSettings.ControlButtons)));
            compose.Field.Add(new Field(3491, 1, 1, 1, userDataSettings.F6.ToString()));
            compose.Field.Add(new Field(3493, 1, 1, 1, Functions.InCode(userDataSettings.GrayHelpBox)));
            compose.Field.Add(new Field(3494, 1, 1, 1, Functions.InCode(userDataSettings.AutoClose)));
            compose.Field.Add(new Field(3495, 1, 1, 1, Functions.InCode(userDataSettings.ModernSelect)));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        #endregion message
    }
}
