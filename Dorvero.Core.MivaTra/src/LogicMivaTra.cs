/*
 * Builds request messages for a remote server and wraps each reply in a LogicDorveroParameter.
 * Each request is a LogicCompose made of a Header, an optional Sender and lists of Trailer, Field,
 * Ctrl or Help entries. It is sent as bytes through the shared CommunicationLogic instance's Pipe,
 * and the reply bytes are parsed by the LogicDorveroParameter constructor. Most public methods are
 * overload chains that fill in a default sender such as "TForm3" and end in one method that
 * composes and pipes. Methods that read Parameter.Char, Parameter.AktivUnit or
 * Parameter.ComposeLogic need Parameter set first, and those that read KeyAccount need it set.
 * GetItemByReference depends on an earlier successful GetCalanderItems, which fills DorveroItems.
 */
using Dorvero.Core.Communication;
using Dorvero.Core.Config;
using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.Calendar.Library;
using Dorvero.Core.MivaTra.Compose;
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dorvero.Core.MivaTra
{
    /// <summary>
    /// Holds the session-level objects (account, current parameter, shared socket, config and log)
    /// that every request method reads. It keeps no other state between calls except DorveroItems.
    /// </summary>
    public class LogicMivaTra
    {
        /// <summary>
        /// Account whose UserId and KeyUserName are placed into calendar, user-settings and
        /// snapshot requests; those methods dereference it directly, so it must be set before they
        /// run.
        /// </summary>
        public KeyAccount KeyAccount { get; set; }
        /// <summary>
        /// Stays null until GetCalanderItems succeeds; each successful call replaces it with a new
        /// list instead of adding to the old one.
        /// </summary>
        public List<DorveroItem> DorveroItems { get; set; } = null;

        public bool UpdateCategorys { get; set; } = true;
        
        /// <summary>
        /// Get Instance of the CommunicationLogic
        /// </summary>
        public CommunicationLogic DorveroSocket { get; private set; } = CommunicationLogic.GetInstance();
        /// <summary>
        /// Singleton configuration; InitLogin takes its first login transaction number from
        /// switches.LGNB.
        /// </summary>
        private LogicConfig Config = LogicConfig.GetInstance();
        /// <summary>
        /// Singleton log used for the login error line and for one trace line per loaded calendar
        /// item.
        /// </summary>
        private Log Debuglog { get; } = Log.GetInstance();

        /// <summary>
        /// Current parameter. Its Char.Page is used as the page separator when building keys, and
        /// LoadFieldHelp and LoadFormByPageIndex read its active form and compose. It is null
        /// unless a constructor or caller assigns it.
        /// </summary>
        public LogicDorveroParameter Parameter { get; set; } = null;
        #region Constructors
        /// <summary>
        /// Leaves Parameter and KeyAccount null, so only methods that read neither can be used
        /// until they are assigned.
        /// </summary>
        public LogicMivaTra()
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor, then stores the parameter whose Char and active
        /// unit later requests rely on.
        /// </summary>
        public LogicMivaTra(LogicDorveroParameter parameter) : this() {
            this.Parameter = parameter;
        }

        /// <summary>
        /// Chains through the parameter constructor, so both Parameter and KeyAccount are set.
        /// </summary>
        public LogicMivaTra(LogicDorveroParameter parameter, KeyAccount keyAccount) : this(parameter)
        {
            this.KeyAccount = keyAccount;
        }
        #endregion

        /// <summary>
        /// Request Login dorveroParameter. Send the /enq? construtor with the login transation
        /// </summary>
        /// <returns></returns>
        public LogicDorveroParameter InitLogin()
        {
            // Empties the shared cookie collection before any login request. While it stays empty,
            // Update attaches the submitted parameter's own cookie to each form submission.
            DorveroSocket.CookieColliection.Reset();

            // First attempt uses the configured login transaction number with sender "TForm2".
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", Config.switches.LGNB),
                Sender = "TForm2"
            };
            LogicDorveroParameter iParameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));

            // A reply whose active unit does not have exactly six fields triggers a second request
            // with the fixed transaction 967; for example, 0 or 8 fields both cause the retry.
            if (!(iParameter.AktivUnit.Fields.Count == 6))
            {
                compose = new LogicCompose
                {
                    Header = new Header("/enq?=", 967),
                    Sender = "TForm2"
                };
                // The second reply replaces the first no matter how many fields it has; there is
                // no third attempt.
                iParameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            }

            // Only a completely empty field list is treated as failure, so a reply with, say, 3
            // fields is returned to the caller as a successful login.
            if (iParameter.AktivUnit.Fields.Count == 0)
            {
                // Writes the server's message text and the local time to the debug log before
                // throwing.
                Debuglog.Message("# Error: '" +  iParameter.AktivUnit.Message.Message + "' " + DateTime.Now.ToString());
                // A null server message becomes an empty exception text, so the exception is still
                // raised.
                throw new MivaTraException(iParameter.AktivUnit.Message.Message ?? "");
            }
            else
            {
                return iParameter;
            }
        }

        
        /// <summary>
        /// Pushes the account's UserId to the server through the socket; KeyAccount must be set.
        /// </summary>
        public void UpdateUserNameOnServer()
        {
            DorveroSocket.SendUserId(KeyAccount.UserId);
        }

        /// <summary>
        /// Appends one GroupFilterItem per reply list entry to the caller's collection without
        /// clearing it first, so repeated calls add duplicates.
        /// </summary>
        internal void GetGroupFilterList(GroupFilterCollection groupFilter)
        {
            // Help request whose header is assembled from the parts "9,", 614 and ",0,0".
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/help=", "9,", 614, ",0,0")
            };

            LogicDorveroParameter logiceParameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            foreach (ParameterListItem listItem in logiceParameter.ListItems)
            {
                // List entries with a null or empty Value are skipped, so only entries with text
                // reach the collection.
                if (string.IsNullOrEmpty(listItem.Value))
                    continue;
                // Each item is built from the entry's Key, Value and InfoValue in that order.
                groupFilter.Add(new GroupFilterItem(listItem.Key, listItem.Value, listItem.InfoValue));
            }
        }

        /// <summary>
        /// Enquiry 614 with an empty key; the caller's filter text travels only in the "wher"
        /// trailer and the raw reply is returned.
        /// </summary>
        public LogicDorveroParameter GetGroupFilterBy(string filter, string senderId)
        {
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", 614, ""),
                Sender = senderId
            };

            compose.SubfixBody.Add(new Trailer("wher", filter));

            return new LogicDorveroParameter(compose,DorveroSocket.Pipe(compose.ByteArray));
        }

        #region Update/Submit

        /// <summary>
        /// /sumbit = No Confirm
        /// </summary>
        /// <param name="dorveroParameter"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public LogicDorveroParameter Submit(LogicDorveroParameter dorveroParameter, SumbitType action)
        {
            // Defaults: call form "TForm3", no confirmation and no single-field override.
            return Submit(dorveroParameter,action, "TForm3", false, null);
        }

        /// <summary>
        /// /sumbit= With Confirm
        /// </summary>
        /// <param name="dorveroParameter"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public LogicDorveroParameter Submit(LogicDorveroParameter dorveroParameter, SumbitType action, bool confirm)
        {
            // Same defaults as above except that the confirm flag comes from the caller.
            return Submit(dorveroParameter, action, "TForm3", confirm, null);
        }

        public LogicDorveroParameter Submit(LogicDorveroParameter dorveroParameter, SumbitType action, string callForm)
        {
            // Lets the caller choose the call form while keeping confirm off and no override.
            return Submit(dorveroParameter, action, callForm, false, null);
        }

        public LogicDorveroParameter Submit(LogicDorveroParameter dorveroParameter, SumbitType action, string callForm, bool confirm)
        {
            // All but the override array come from the caller.
            return Submit(dorveroParameter, action, callForm, confirm, null);
        }

        /// <summary>
        /// Dispatches on the action. Update marks the input as auto-updating and submits its fields
        /// as a form. Enqueries re-runs the menu enquiry and ignores callForm, confirm and
        /// updateData. Any other action value returns null without contacting the server.
        /// </summary>
        public LogicDorveroParameter Submit(LogicDorveroParameter dorveroParameter, SumbitType action, string callForm, bool confirm, string[] updateData)
        {
            switch(action)
            {
                case SumbitType.Update:
                    // The flag is set on the input before Update runs, and Update copies the
                    // input's AutoUpdate onto the reply, so the returned parameter carries true.
                    dorveroParameter.SetAutoUpdate( true);
                    return Update(dorveroParameter, confirm,callForm, updateData);
                case SumbitType.Enqueries:
                    // The private overload always uses sender "TForm3", whatever callForm was
                    // passed.
                    return Enqueries(dorveroParameter);
            }
            // Reached only for action values not handled above; callers must handle null.
            return null;
        }

        #endregion

        

        


        /// <summary>
        /// Joins the Condition of every menu item with commas, for example "A", "B", "C" become
        /// "A,B,C". Because the comma is added only once condition is non-empty, leading empty
        /// conditions add no comma: "", "B" gives "B". An empty list sends an empty "cond" trailer.
        /// </summary>
        public LogicDorveroParameter GetMenuCondtions(string textValue, string ctrlValue, List<ParameterMenuItem> menuPopList)
        {
            string condition = string.Empty;
            foreach (ParameterMenuItem menuItem in menuPopList)
            {
                if (!string.IsNullOrEmpty(condition))
                    condition += ",";               
                condition += menuItem.Condition;
            }

            // Enquiry 713 carries the text value as its key; the control value and the joined
            // conditions follow as trailers.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", 713, textValue)
            };
            compose.SubfixBody.Add(new Trailer("ctrl", ctrlValue));
            compose.SubfixBody.Add(new Trailer("cond", condition));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        #region FieldHelp
        /// <summary>
        /// For pageIndex greater than zero the page value is Parameter's page separator followed by
        /// the number, for example separator then "3". Zero or negative values send no page part;
        /// Parameter must be set either way.
        /// </summary>
        public LogicDorveroParameter LoadFieldHelpByKey(string dorveroKey,string text, int pageIndex)
        {
            string pageValue = string.Empty;
            if (pageIndex > 0)
            {
                pageValue = string.Format("{0}{1}", Parameter.Char.Page, pageIndex);
            }
            return LoadFieldHelpByKey(dorveroKey, text, pageValue);

        }


        /// <summary>
        /// The header text is "11,1,0,0" followed by character 4 separated parts: key, text, an
        /// empty part, then the text again with pageValue appended directly to it.
        /// </summary>
        public LogicDorveroParameter LoadFieldHelpByKey(string dorveroKey, string text, string pageValue)
        {
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/help=", string.Format("11,1,0,0{0}{1}{2}{3}{4}{5}{6}{7}", Convert.ToChar(4), dorveroKey, Convert.ToChar(4), text, Convert.ToChar(4), Convert.ToChar(4), text, pageValue))
            };
            // Only the "filt" trailer is added; no sender is set on this request.
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));

        }



        #endregion



        #region Calendar

        /// <summary>
        /// Updates the calendar date of the given document
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public LogicDorveroParameter UpdateDocument(Calendar.Library.CalendarItem item, string senderId) {
            // Reloads the document with the same sender, overwrites four date/time fields on that
            // fresh copy and submits it as an update, so the server's other field values are sent
            // back unchanged.
            LogicDorveroParameter documentParameter = GetDocument(item.EntryID, senderId);
            string beginDate = string.Empty, beginTime = string.Empty, endDate = string.Empty, endTime = string.Empty;
            // Start date is written as day.month.two-digit-year; times use 24-hour HHmm, so 14:05
            // becomes "1405".
            beginDate = item.Start.ToString("dd.MM.yy");
            // For full-day events begin time, end date and end time stay empty strings, so those
            // three fields are submitted blank.
            if (!item.FullDayEvent) {
                beginTime = item.Start.ToString("HHmm");
                endDate = item.End.ToString("dd.MM.yy");
                endTime = item.End.ToString("HHmm");
            }
            // The four fixed field keys receive begin date, begin time, end date and end time; all
            // four are written on every call.
            documentParameter.AktivUnit.Fields.GetFieldByKey("008024478").Value = beginDate;
            documentParameter.AktivUnit.Fields.GetFieldByKey("008024878").Value = beginTime;
            documentParameter.AktivUnit.Fields.GetFieldByKey("008020878").Value = endDate;
            documentParameter.AktivUnit.Fields.GetFieldByKey("008021278").Value = endTime;


            // Goes through Submit with the sender as call form, so confirm is off and no override
            // array is used.
            return Submit(documentParameter, SumbitType.Update, senderId);

        }

        /// <summary>
        /// Loads the document for the calendar data
        /// </summary>
        /// <param name="entryId"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetDocument(string entryId)
        {
            // Default sender "TForm3" gives the plain document enquiry without the extra "adv"
            // trailer.
            return GetDocument(entryId, "TForm3");
        }

        /// <summary>
        /// Get the information of the document by its document key and via transaction 748
        /// The value "TCalendar" uses advanced data switch
        /// </summary>
        /// <param name="entryId"></param>
        /// <param name="senderId"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetDocument(string entryId, string senderId)
        {

            // Left-aligns the id in 24 characters, so "AB" gets 22 trailing spaces; ids longer
            // than 24 characters are passed through without truncation.
            string strKey = string.Format("{0,-24}", entryId);

            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", 748, strKey),
                Sender = senderId
            };
            // "filt" is always sent; the sender "TCalendar" adds an "adv" trailer with value 2
            // after it. senderId must not be null because Equals is called on it.
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            //CALENDAR
            if (senderId.Equals("TCalendar")) compose.SubfixBody.Add(new Trailer("adv", "2"));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }


        /// <summary>
        /// Defaults: no extra trailers, sender "TForm3", page 0.
        /// </summary>
        public LogicDorveroParameter EnqData(string key, int tranId) {
            return EnqData(key, tranId, null, "TForm3");
        }

        /// <summary>
        /// Caller picks the sender; no extra trailers, page 0.
        /// </summary>
        public LogicDorveroParameter EnqData(string key, int tranId, string senderId) {
            return EnqData(key, tranId, null, senderId);
        }

        /// <summary>
        /// Page 0 is passed through to the header.
        /// </summary>
        public LogicDorveroParameter EnqData(string key, int tranId, List<Trailer> trailers, string senderId) {
            return EnqData(key, tranId, trailers, senderId, 0);
        }

        /// <summary>
        /// Sender defaults to "TForm3" when only the page is given.
        /// </summary>
        public LogicDorveroParameter EnqData(string key, int tranId, List<Trailer> trailers, int pageId) {
            return EnqData(key, tranId, trailers, "TForm3", pageId);
        }        
        
        public LogicDorveroParameter EnqData(string key, int tranId, List<Trailer> trailers, string senderId, int pageId)
        {
            // The header takes its page id and separator characters from Parameter, so Parameter
            // must be set; a null key is sent as an empty string.
            LogicCompose compose = new LogicCompose()
            {
                Header = new Header("/enq?=", tranId, key ?? ""){
                    PageId = pageId,
                    Char = Parameter.Char
                },
                Sender = senderId
            };
            // "filt" always comes first. Each caller trailer is then added as a new Trailer with
            // the same keyword and value, in list order, so later changes to the caller's list
            // objects do not affect this request.
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            if (trailers != null)
            {
                foreach (Trailer trailer in trailers)
                {
                    compose.SubfixBody.Add(new Trailer(trailer.KeyWord, trailer.Value));
                }
            }
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));

        }

        public LogicDorveroParameter GetCalanderTimeSpan() {
            // Record read ("/get =") with the fixed selector "1,1,0038"; the reply's field list
            // holds the one requested field.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/get =", 0, "1,1,0038")
            };
            compose.Field.Add(new Field(164, 4, 1, 1, string.Empty));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }




        /// <summary>
        /// Requests the Dorvero Server timestamp
        /// </summary>
        /// <returns></returns>
        public DateTime GetServerTimeStamp()
        {
            // Special "*" request with argument "M"; the reply is decoded to a string instead of
            // parsed into a parameter.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("*", 0, "M")
            };
            string reply = DorveroEncoding.ByteArrayToStr(DorveroSocket.Pipe(compose.ByteArray));
            // Without a "/mess" marker, or with fewer than four comma-separated parts after it,
            // the local clock is returned instead of the server time.
            int idx = reply.IndexOf("/mess");
            if (idx < 0) return DateTime.Now;
            // Skips the five characters of "/mess" plus the character after them. For a reply tail
            // "/mess=a,b,c,d<tab>e" this gives parts a, b, c and "d<tab>e".
            string[] dorveroMessage = reply.Substring(idx + 6).Split(',');
            if (dorveroMessage.Length < 4) return DateTime.Now;
            // If the fourth entry has no tab, dorveroTimeStamp has a single element and reading
            // index 1 throws.
            string[] dorveroTimeStamp = dorveroMessage[3].Split(Convert.ToChar(9));

            // The part before the tab and the part after it are passed as the two inputs of the
            // conversion, with both flags true.
            return Functions.ConvertDorveroDateTime(dorveroTimeStamp[0], dorveroTimeStamp[1], true, true);
        }

        /// <summary>
        /// See function below
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetDorveroCalendarByUserId(string userId)
        {
            // Default sender "TForm3".
            return GetDorveroCalendarByUserId(userId, "TForm3");
        }

        /// <summary>
        /// Returns the calender for the given userId and transaction number 664
        /// Parameter Definition:
        /// 0 = ALL   ALL IN OUT
        /// 2 = IN   ALL IN
        /// 4 = OUT   ALL OUT
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetDorveroCalendarByUserId(string userId, string sender)
        {
            // Fixes the calendar transaction at 664; the other overload lets callers pick a
            // different form id.
            return GetDorveroCalendarByUserId(userId, 664, sender);
        }

        /// <summary>
        /// Enquiry keyed by the user id with a "filt" trailer.
        /// </summary>
        public LogicDorveroParameter GetDorveroCalendarByUserId(string userId, int calendarFormId, string sender)
        {
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", calendarFormId, userId),
                Sender = sender
            };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            // Unlike the other requests here, Pipe is called with a second argument of false.
            return new LogicDorveroParameter(compose,DorveroSocket.Pipe(compose.ByteArray, false));
        }


        #endregion
        #region String for Transactions

        /// <summary>
        /// Selector "1,1,0064" followed by Parameter's page separator and the id, so Parameter must
        /// be set; four fields are requested.
        /// </summary>
        public LogicDorveroParameter GetAttachmentById(int id)
        {
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/get =", 0, string.Format("1,1,0064{0}{1}", Parameter.Char.Page, id))
            };
            compose.Field.Add(new Field(2690, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(544, 160, 160, 0, string.Empty));
            compose.Field.Add(new Field(2722, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(2754, 24, 24, 0, string.Empty));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        /// <summary>
        /// The code is appended without padding, unlike GetEmployeeExtented, which pads the key to
        /// 24 characters.
        /// </summary>
        public LogicDorveroParameter GetEmployeeExtDataByCode(string code)
        {
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/get =", 0, "0,70," + code)
            };
            compose.Field.Add(new Field(6, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(1504, 24, 32, 0, string.Empty));
            compose.Field.Add(new Field(2818, 24, 8, 0, string.Empty));
            compose.Field.Add(new Field(2786, 24, 8, 0, string.Empty));
            compose.Field.Add(new Field(2850, 24, 8, 0, string.Empty));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            
        }


        /// <summary>
        /// Same shape as GetAttachmentById but with selector "0038" and two one-character fields in
        /// place of the last two 24-character ones.
        /// </summary>
        public LogicDorveroParameter GetDocumentTypeById(int id)
        {
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/get =", 0, string.Format("1,1,0038{0}{1}", Parameter.Char.Page, id)),
            };
            compose.Field.Add(new Field(2690, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(544, 160, 160, 0, string.Empty));
            compose.Field.Add(new Field(164, 1, 1, 1, string.Empty));
            compose.Field.Add(new Field(143, 1, 1, 1, string.Empty));
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        #endregion


        #region Tranactions
        /// <summary>
        /// Request the language table depends on the page Id (0 = default)
        /// </summary>
        /// <param name="pageId"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetLanguageTable(int pageId)
        {
            // Only a positive page id adds the separator and number; 0 and negatives request the
            // default page.
            string pageValue = string.Empty;
            if (pageId > 0) pageValue = string.Format("{0}{1}", Parameter.Char.Page, pageId);

            // Help request built from the header parts "11,", 1 and ",0,0" with fixed help values;
            // only the page part varies.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/help=", "11,", 1, ",0,0"),
                Help = new Help("2050006", "8", "8", "8", pageValue)
            };

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }


        /// <summary>
        /// Requests the same user record ("1,7," plus the account's KeyUserName) that
        /// UpdateUserSettings writes. It also asks for several addresses (1602, 100, 1634, 544 and
        /// 3485) that UpdateUserSettings never writes.
        /// </summary>
        public LogicDorveroParameter GetUserSettings()
        {
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/get =", 0, "1,7," + KeyAccount.KeyUserName)
            };
            int i;
            for (i = 0; i < 10; i++)
            {
                // Ten 48-byte blocks at 3000 + 48·i; the last, i = 9, starts at 3432 and ends just
                // before 3480.
                compose.Field.Add(new Field(3000 + (48 * i), 48, 48, 0, string.Empty));
            }

            // These four blocks start at 3528, where UpdateUserSettings writes its auto-log
            // blocks.
            for (i = 0; i < 4; i++)
            {
                // Last block, i = 3, starts at 3672.
                compose.Field.Add(new Field(3528 + (48 * i), 48, 48, 0, string.Empty));
            }

            for (i = 0; i < 10; i++)
            {
                // Ten one-byte flags at consecutive addresses 3480 through 3489.
                compose.Field.Add(new Field(3480 + i, 1, 1, 1, string.Empty));
            }

            // Remaining single fields, requested in this order; 3492 is neither read nor written
            // by this class.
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


            // The selector stays "1,43,0000" for every id; id only shifts which address slots are
            // requested.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/get =", 0, "1,43,0000")
            };


            int i;
            // Requests 32 consecutive slots starting at slot id, each five fields at a stride of
            // 16. For id 0 the first slot uses 1568, 1572, 1576, 1580 and 2816, and the last (i =
            // 31) uses 2064, 2068, 2072, 2076 and 3312.
            for (i = id; i < (id + 32); i++)
            {
                compose.Field.Add(new Field(1568 + (16 * i), 8, 4, 14, string.Empty));
                compose.Field.Add(new Field(1572 + (16 * i), 5, 4, 20, string.Empty));
                compose.Field.Add(new Field(1576 + (16 * i), 8, 4, 14, string.Empty));
                compose.Field.Add(new Field(1580 + (16 * i), 5, 4, 20, string.Empty));
                compose.Field.Add(new Field(2816 + (16 * i), 16, 16, 0, string.Empty));
            }



            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));

        }

        public LogicDorveroParameter UpdateUserSettings(UserSettings userDataSettings)
        {
            // Writes to the same record that GetUserSettings reads; KeyAccount must be set.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/put =", 0, "1,7," + KeyAccount.KeyUserName)
            };
            // The user name is written into address 6 alongside the settings.
            compose.Field.Add(new Field(6, 24, 24, 0, KeyAccount.KeyUserName));
            // The 10 alt-menu slots and the 4 auto-log slots occupy 48-byte blocks:
            // 3000, 3048, … 3432 for alt menus, then 3528 … 3672 for auto log.
            int adresse = 3000;
            // Each block is sent with length and block size both 48.
            var length = 48;
            var xBlock = 48;

            // Always sends ten alt-menu blocks. Missing items are sent as empty strings, which
            // blank those slots, and items beyond the tenth are ignored.
            for (int index = 0; index < 10; index++)
            {
                string dorveroValue = string.Empty;
                if (index < userDataSettings.AltMenuCollection.Count()) 
                    dorveroValue = userDataSettings.AltMenuCollection[index].Value;
                compose.Field.Add(new Field (adresse, length, xBlock, 0, dorveroValue));
                // After ten blocks adresse is 3480, where the one-byte flags start, so the
                // auto-log loop below restarts at 3528 instead of continuing.
                adresse += xBlock;
            }

            adresse = 3528;
            // Always four auto-log blocks, with the same padding and truncation of the list as the
            // alt-menu loop.
            for (int index = 0; index < 4; index++)
            {
                string dorveroValue = string.Empty;
                if (index < userDataSettings.AutoLog.Count())
                    dorveroValue = userDataSettings.AutoLog[index].Value;

                compose.Field.Add(new Field(adresse, length, xBlock, 0, dorveroValue));
                adresse += xBlock;
            }

            // Boolean settings go through Functions.InCode. PopupMenu, NumberOfScreens, F6 and the
            // three colour components are written with ToString, so a red value of 200 is sent as
            // "200". Addresses 3485 and 3492 are not written.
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
            compose.Field.Add(new Field(3495, 1, 1, 1, Functions.InCode(userDataSettings.AutoComplete)));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }
        #endregion

                
        #region Captcher login
        /// <summary>
        /// Put Token on server
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        internal LogicDorveroParameter PutSnapShotSettings(string buffer)
        {
            // The record key is the user name, then the page separator, then "2". Parameter and
            // KeyAccount must both be set.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/put =", 0, string.Format("1,7,{0}{1}2", KeyAccount.KeyUserName, Parameter.Char.Page))
            };
            // Writes the user name at 6, the literal "2" at 30 and the caller's buffer into the
            // 512-character field at 96.
            compose.Field.Add(new Field(6, 24, 24, 0, KeyAccount.KeyUserName));
            compose.Field.Add(new Field(30, 2, 2, 1, "2"));
            compose.Field.Add(new Field(96, 512, 512, 0, buffer));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        /// <summary>
        /// retrive Token from Dorvero
        /// </summary>
        /// <returns></returns>
        internal string GetSnapShotSettings()
        {
            // Reads the same three addresses that PutSnapShotSettings writes.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/get =", 0, string.Format("1,7,{0}{1}2", KeyAccount.KeyUserName, Parameter.Char.Page))
            };
            compose.Field.Add(new Field(6, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(30, 2, 2, 1, string.Empty));
            compose.Field.Add(new Field(96, 512, 512, 0, string.Empty));
            LogicDorveroParameter iParameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            // The value is found by address 96 instead of position; if the reply lacks that field
            // an empty string is returned.
            var iToken = iParameter.AktivUnit.Fields.Find(x => x.X.Equals(96));
            return iToken != null ? iToken.Value : string.Empty;
        }
        #endregion

        /// <summary>
        /// Get the Maintenance times for the given capacity by Name
        /// </summary>
        /// <param name="capacity"></param>
        /// <returns></returns>
        public WorkTimeSpan[] GetCapacityMaintenanceByCode(string capacity)
        {
            // Seven entries, one per weekday. For a null or empty capacity the array is returned
            // with every entry still null and no request is sent.
            WorkTimeSpan[] maintenanceTimes = new WorkTimeSpan[7];

            if (string.IsNullOrEmpty(capacity)) return maintenanceTimes;
            // Enquiry 207 with the calendar sender and both "filt" and "adv" trailers, matching
            // what GetDocument adds for "TCalendar".
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", 207, capacity ?? ""),
                Sender = "TCalendar"
            };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            compose.SubfixBody.Add(new Trailer("adv", "2"));
            LogicDorveroParameter iParameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));



            // For each of the seven positions the index-th value of the two field keys gives the
            // start and end time of that day.
            for (int index = 0; index < 7; index++)
            {
                string from = iParameter.AktivUnit.Fields.GetValueByKey("1421568", index);
                string till = iParameter.AktivUnit.Fields.GetValueByKey("1421572", index);

                TimeSpan fromTime = Functions.ConvertDorveroTimeSpan(from);
                TimeSpan tillTime = Functions.ConvertDorveroTimeSpan(till);
                // Maps positions to weekdays starting on Monday: index 0 → Monday (1), index 5 →
                // Saturday (6), index 6 → (7 % 7) = Sunday (0).
                DayOfWeek day = (DayOfWeek)((index + 1) % 7); // Sortierung einstellen
                maintenanceTimes[index] = new WorkTimeSpan(day, fromTime, tillTime);
            }

            return maintenanceTimes;
        }

        /// <summary>
        /// 214, N1A### DIENST-CAPACITY
        /// </summary>
        public void GetEmployeeObsList()
        {
        }

        /// <summary>
        /// Request the calendar items of the given account
        /// </summary>
        public void GetCalanderItems(string sender)
        {
            // Uses the account's UserId and transaction 664 via the overload chain.
            LogicDorveroParameter iParameter = GetDorveroCalendarByUserId(KeyAccount.UserId, sender);

            // Any rollback in the reply aborts loading and the list is not rebuilt, so
            // DorveroItems keeps its earlier content.
            if (iParameter.AktivUnit.Message.Rollback > 0)
            {
                throw new MivaTraException(iParameter.FirstErrorMessage);
            }

            //Load DorveroItem
            DorveroItems = new List<DorveroItem>();

            // Entries whose Valid flag is false are skipped without being logged.
            foreach (pCalendar calendarItem in iParameter.CalendarItems)
            {
                if (!calendarItem.Valid) continue;

                // Each item receives the account and the whole reply parameter as well as the
                // entry's own values.
                DorveroItems.Add(new DorveroItem(KeyAccount,iParameter, calendarItem.DocumentId, calendarItem.CategorieCode, calendarItem.CategorieName, calendarItem.ImportantsCode, calendarItem.Start, calendarItem.End, calendarItem.Subject));

                if (DorveroItems.Last() == null) continue;
                // The sender is assigned before Load runs on the new item.
                DorveroItems.Last().Sender = sender;
                DorveroItems.Last().Load();

                // One log line per added item with its subject and short start date.
                Debuglog.Message("#Item: " + calendarItem.Subject + " Date: " + calendarItem.Start.ToShortDateString());
            }
        }
        /// <summary>
        /// Search for an item by reference number
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        public DorveroItem GetItemByReference(string reference)
        {
            // DorveroItems is null until GetCalanderItems has run, so calling this earlier throws.
            return DorveroItems.Find(m => m.DocumentId == reference);
        }

        /// <summary>
        /// Request the list of Who is Online on DORVERO Server
        /// </summary>
        /// <returns></returns>
        public string[] WhoIsOnline()
        {
            // Special "*" request with argument "?"; the reply is handled as raw text.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("*", 0, "?")
            };

            string res = DorveroEncoding.ByteArrayToStr(DorveroSocket.Pipe(compose.ByteArray));
            string findMess = "mess=";

            // A null or empty reply yields null instead of an empty array.
            if (string.IsNullOrEmpty(res))
                return null;
            else {

                // If "mess=" is missing, IndexOf returns -1 and the scan starts at index 4 (−1 +
                // 5).
                int idx = res.IndexOf(findMess) + findMess.Length;
                // Moves past three commas, so "mess=a,b,c,u1<LF>u2" leaves idx at "u1". If a comma
                // is missing, IndexOf gives −1 and idx drops to 0, so the next search restarts at
                // the start of the reply.
                for (int index = 3; index > 0; index--)
                {
                    idx = res.IndexOf(",", idx) + 1;
                }
                // Everything after the third comma is split on line feeds, one array entry per
                // line.
                return res.Substring(idx).Split(Convert.ToChar(10));
            }
            
        }

        /// <summary>
        /// Send the enqueries message.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private LogicDorveroParameter Enqueries(LogicDorveroParameter parameter) {
            // Fixes the sender at "TForm3" for the Submit path.
            return Enqueries(parameter, "TForm3");
        }

        /// <summary>
        /// Send the enqueries message.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private LogicDorveroParameter Enqueries(LogicDorveroParameter parameter, string senderId)
        {
            // Key and transaction come from the parameter's search key and menu layout; the
            // control value and the menu's Par value follow as trailers after "filt".
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", parameter.PiroMenu.Layout, parameter.SearchKey),
                Sender = senderId
            };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            compose.SubfixBody.Add(new Trailer("ctrl", parameter.PiroMenu.Ctrl));
            compose.SubfixBody.Add(new Trailer("par", parameter.PiroMenu.Par.ToString()));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }


        /// <summary>
        /// Request List by Menu
        /// </summary>
        /// <param name="menuItem"></param>
        /// <returns></returns>
        public LogicDorveroParameter RequestListByMenu(ParameterMenuItem menuItem, string inputValue)
        {
            // The input value fills three of the five help slots. A "par" trailer is added only
            // when Par is greater than zero, and no sender is set.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/help=", "1,", menuItem.Layout, ",0,0"),
                Help = new Help(inputValue, inputValue, string.Empty, inputValue, string.Empty)
            };

            if (menuItem.Par > 0)
                compose.SubfixBody.Add(new Trailer("par", menuItem.Par.ToString()));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        /// <summary>
        /// Execute the request.
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public LogicDorveroParameter Enqueries(string tran, string key) {
            // Defaults to sender "TForm6", unlike most other defaults in this class, which use
            // "TForm3".
            return Enqueries(tran, key, "TForm6");
        }

        /// <summary>
        /// Execute the request.
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public LogicDorveroParameter Enqueries(string tran, string key, string senderId) {
            // The transaction is passed as a string and the key is used as given; only "filt" is
            // added.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", tran, key),
                Sender = senderId
            };
            compose.SubfixBody.Add(new Trailer("filt", "1"));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        /// <summary>
        /// Execute the request.
        /// </summary>
        /// <param name="menuItem"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public LogicDorveroParameter Enqueries(ParameterMenuItem menuItem, string key)
        {
            // Default sender "TForm3".
            return Enqueries(menuItem, key, "TForm3");
        }

        /// <summary>
        /// Execute the request.
        /// </summary>
        /// <param name="menuItem"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public LogicDorveroParameter Enqueries(ParameterMenuItem menuItem, string key, string senderId)
        {
            // The menu item's layout is the transaction; a null key is sent as an empty string.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", menuItem.Layout, key ?? ""),
                Sender = senderId
            };
            compose.SubfixBody.Add(new Trailer("filt", "1"));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }


        /// <summary>
        /// Request Help by Menu
        /// </summary>
        /// <param name="menuItem"></param>
        /// <returns></returns>
        public LogicDorveroParameter RequestFormByMenu(ParameterMenuItem menuItem, string inputValue)
        {
            // Defaults: empty control, empty sender and no replies.
            return RequestFormByMenu(menuItem, inputValue, string.Empty);
        }

        public LogicDorveroParameter RequestFormByMenu(ParameterMenuItem menuItem, string inputValue, string ctrl) {
            // Empty sender and no replies.
            return RequestFormByMenu(menuItem, inputValue, ctrl, string.Empty);
        }

        public LogicDorveroParameter RequestFormByMenu(ParameterMenuItem menuItem, string inputValue, string ctrl, string sender) {
            // A new empty reply list means no "answ" trailers are sent.
            return RequestFormByMenu(menuItem, inputValue, ctrl, sender, new List<qReply>());
        }

        public LogicDorveroParameter RequestFormByMenu(ParameterMenuItem menuItem, string inputValue, string ctrl, string sender, List<qReply> replies)
        {
            // Trailer order is "filt", "ctrl" (only when non-empty), "par" (always) and "test"
            // (only when Par is 4, sent as "4").
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", menuItem.Layout, inputValue),
                Sender = sender
            };
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            if (!string.IsNullOrEmpty(ctrl))
                compose.SubfixBody.Add(new Trailer("ctrl", ctrl));

            compose.SubfixBody.Add(new Trailer("par", menuItem.Par.ToString()));
            
            if (menuItem.Par.Equals(4))
                compose.SubfixBody.Add(new Trailer("test", menuItem.Par.ToString()));

            // Each prior reply is sent as an "answ" entry in the prefix body, in list order.
            foreach (qReply reply in replies) {
                compose.PrefixBody.Add(new Trailer("answ", reply.ReplyString));
            }

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        #region Navigation
        /// <summary>
        /// Navigate to the  ParameterPageType
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetNextPage(LogicDorveroParameter parameter, ParameterPageType type) {
            // Default sender "TForm3".
            return GetNextPage(parameter, type, "TForm3");
        }

        /// <summary>
        /// Navigate to the ParameterPageType
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetNextPage(LogicDorveroParameter parameter, ParameterPageType type, string senderId)
        {
            //first page is 1 not 0
            int page = 0, subPage = 0;
            // A page or sub-page of 0 from the server is treated as 1, and without page data both
            // start at 1. For example, page 3/sub-page 2 with NextPage becomes 4/1, and with
            // PreviousSubPage becomes 3/1.
            if (parameter.AktivUnit.Page != null)
            {
                page = parameter.AktivUnit.Page.Page == 0 ? 1 : parameter.AktivUnit.Page.Page;
                subPage = parameter.AktivUnit.Page.SubPage == 0 ? 1 : parameter.AktivUnit.Page.SubPage;
            }

            if (page == 0)
                page = 1;

            if (subPage == 0)
                subPage = 1;

            // Page moves reset the sub-page to 1; types not listed leave both unchanged and reload
            // the current page. Nothing stops a value reaching 0, so PreviousPage from page 1
            // sends page 0.
            switch (type)
            {
                case ParameterPageType.PreviousPage:
                    page--;
                    subPage = 1;
                    break;
                case ParameterPageType.NextPage:
                    page++;
                    subPage = 1;
                    break;
                case ParameterPageType.PreviousSubPage:
                    subPage--;
                    break;
                case ParameterPageType.NextSubPage:
                    subPage++;
                    break;
            }

            // The key is the primary field's load value, then separator, page, separator,
            // sub-page; the active form's number is used as the transaction.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", parameter.AktivUnit.Form.Number, string.Format("{0}{1}{2}{3}{4}", parameter.AktivUnit.Fields.PrimaryField.KeyLoadValue, parameter.Char.Page, page, parameter.Char.Page, subPage)),
                Sender = senderId
            };

            // The control value is sent only when it is non-empty.
            if (!string.IsNullOrEmpty(parameter.Ctrl))
                compose.SubfixBody.Add(new Trailer("ctrl", parameter.Ctrl));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        /// <summary>
        /// Requests the filter page for the current selection
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetFilterPage(LogicDorveroParameter parameter) {
            // Default sender "TForm3".
            return GetFilterPage(parameter, "TForm3");
        }

        /// <summary>
        /// Requests the filter page for the current selection
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetFilterPage(LogicDorveroParameter parameter, string senderId)
        {
            // Transaction 224 with the active form's number as the key text.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", 224, parameter.AktivUnit.Form.Number.ToString()),
                Sender = senderId
            };

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }


        /// <summary>
        /// Request the xls page of the given parameter
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetXlsPage(LogicDorveroParameter parameter) {
            // Default sender "TForm3".
            return GetXlsPage(parameter,"TForm3");
        }

        /// <summary>
        /// Request the xls page of the given parameter
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetXlsPage(LogicDorveroParameter parameter, string senderId)
        {
            // Same page normalisation as GetNextPage, but the page is never moved, so the current
            // page is requested.
            int page = 0, subPage = 0;
            if (parameter.AktivUnit.Page != null)
            {
                page = parameter.AktivUnit.Page.Page == 0 ? 1 : parameter.AktivUnit.Page.Page;
                subPage = parameter.AktivUnit.Page.SubPage == 0 ? 1 : parameter.AktivUnit.Page.SubPage;
            }

            if (page == 0)
                page = 1;

            if (subPage == 0)
                subPage = 1;

            // Uses the Xls compose type instead of an enquiry, with the same page key layout as
            // GetNextPage.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header(Compose.Library.ComposeType.Xls, parameter.AktivUnit.Form.Number, string.Format("{0}{1}{2}{3}{4}", parameter.AktivUnit.Fields.PrimaryField.KeyLoadValue, parameter.Char.Page, page, parameter.Char.Page, subPage)),
                Sender = senderId
            };
            // The selected-rows SQL string goes in the prefix body. The control value is always
            // added here, even when empty, unlike GetNextPage.
            compose.PrefixBody.Add(new Trailer("sqlq", parameter.AktivUnit.Fields.SqlSelectedString));
            compose.SubfixBody.Add(new Trailer("ctrl", parameter.Ctrl));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        /// <summary>
        /// Loads the Page by index
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns>LogicDorveroParameter</returns>
        public LogicDorveroParameter LoadFormByPageIndex(int pageIndex)
        {
            // Changes the help page on Parameter's stored compose and resends that same compose,
            // so the new page stays on Parameter's compose for later requests. Parameter, its
            // compose and its Help must all be non-null.
            Parameter.ComposeLogic.Help.Page = string.Format("{0}{1}", Parameter.Char.Page, pageIndex);
            return new LogicDorveroParameter(Parameter.ComposeLogic, DorveroSocket.Pipe(Parameter.ComposeLogic.ByteArray));
        }

        #endregion


        /// <summary>
        /// Request help by menuitem 
        /// </summary>
        /// <param name="menuItem"></param>
        /// <returns></returns>
        public LogicDorveroParameter RequestFormByMenu(ParameterMenuItem menuItem)
        {
            // A help request on the menu layout by default. Par 6 replaces the header with a plain
            // enquiry on the same layout, while the trailers below are added either way.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/help=", "8,", menuItem.Layout)
            };

            if (menuItem.Par.Equals(6))
            {
                compose.Header = new Header("/enq?=", menuItem.Layout);
            }

            compose.SubfixBody.Add(new Trailer("filt", "1"));
            compose.SubfixBody.Add(new Trailer("par", menuItem.Par.ToString()));

            if (menuItem.Par.Equals(4))
                compose.SubfixBody.Add(new Trailer("test", menuItem.Par.ToString()));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        /// <summary>
        /// Request the transation of the given alt menu item
        /// </summary>
        /// <param name="altItem"></param>
        /// <returns></returns>
        public LogicDorveroParameter RequestFormByAltMenu(pAltMenuText altItem)
        {
            // The key and "TForm6", joined by a tab, form the header key; no Sender property and
            // no trailers are set.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", altItem.Tran, altItem.Key + "\tTForm6")
            };

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        /// <summary>
        /// Request the default FieldHelp
        /// </summary>
        /// <param name="fieldAdresse"></param>
        /// <param name="primaryKey"></param>
        /// <param name="fieldValue"></param>
        /// <param name="previousField"></param>
        /// <returns></returns>
        public LogicDorveroParameter LoadFieldHelp(int fieldAdresse, string primaryKey, string fieldValue, string previousField) {
            // Defaults: no alternate value (so previousField is used), no trailers, help type 1.
            return LoadFieldHelp(fieldAdresse, primaryKey, fieldValue, previousField, string.Empty, null, 1);
        }


        public LogicDorveroParameter LoadFieldHelp(int fieldAdresse, string primaryKey, string fieldValue, string previousField, string fieldAltValue, List<Trailer> trailers)
        {
            // Help type 1.
            return LoadFieldHelp(fieldAdresse, primaryKey, fieldValue, previousField, fieldAltValue, trailers, 1 );
        }

        public LogicDorveroParameter LoadFieldHelp(int fieldAdresse, string primaryKey, string fieldValue, string previousField, string fieldAltValue, List<Trailer> trailers, int helpType)
        {
            // The header is built from the help type, Parameter's active form number and ",<field
            // address>,0". The third help slot uses previousField only when fieldAltValue equals
            // the empty string; a null fieldAltValue is passed as null.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/help=", string.Format("{0},", helpType), Parameter.AktivUnit.Form.Number, string.Format(",{0},0", fieldAdresse)),
                Help = new Help(fieldValue, primaryKey, fieldAltValue == string.Empty ? previousField : fieldAltValue, fieldValue, string.Empty)
            };
            if (trailers != null) {
                foreach (Trailer trailer in trailers) {
                    // Caller trailers are added to the prefix body as the same objects, not
                    // copies.
                    compose.PrefixBody.Add(trailer);
                }
            }
            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }


        public LogicDorveroParameter QuickTran(LogicDorveroParameter iParameter, string layout, string input) {
            // Empty sender, so nothing is appended to the input.
            return QuickTran(iParameter, layout, input, string.Empty);
        }

        public LogicDorveroParameter QuickTran(LogicDorveroParameter iParameter, string layout, string input, string sender) {
            // A non-empty sender is appended after a tab: input "123" with sender "TForm6" becomes
            // "123<tab>TForm6"; an empty or null sender leaves the input unchanged.
            sender = !string.IsNullOrEmpty(sender) ? "\t" + sender : string.Empty;
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", layout, input + sender)
            };

            // Prefix order is every prior reply as "answ", then "adv" 2 if the advanced switch is
            // on, then "filt" 1 if the filter is reset.
            foreach (qReply reply in iParameter.AktivUnit.Replys)
            {
                compose.PrefixBody.Add(new Trailer("answ", reply.ReplyString));
            }

            if (iParameter.AdvancedDataSwich)
                compose.PrefixBody.Add(new Trailer("adv", "2"));

            if (iParameter.ResetFilter)
                compose.PrefixBody.Add(new Trailer("filt", "1"));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }


        private LogicDorveroParameter Update(LogicDorveroParameter iParameter, bool confirm, string callForm, string[] updateData)
        {
            // Form submission: the form number is followed by ",<overwrite mode as int>,<call
            // form>".
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/form=", iParameter.AktivUnit.Form.Number, "," + (int)iParameter.AktivUnit.Form.OverwriteParameter + "," + callForm)
            };

            // The parameter's own cookie is attached only while the shared cookie collection is
            // empty, for example right after InitLogin reset it.
            if (DorveroSocket.CookieColliection.IsEmpty)
                compose.SetCookie(iParameter.DorveroCookie);

            // Par 4 adds a "test" trailer with value "4".
            if (iParameter.PAR == 4)
                compose.PrefixBody.Add(new Trailer("test", iParameter.PAR.ToString()));

            // The parameter's control string is sent only when the active unit has control
            // entries.
            if (iParameter.AktivUnit.ctrl.Count > 0)
                compose.PrefixBody.Add(new Trailer("ctrl", iParameter.Ctrl));

            // The first tab's key is sent only when at least one tab exists and its key is
            // non-empty.
            if (iParameter.AktivUnit.tab.Count > 0 && iParameter.AktivUnit.tab[0].Key.Length > 0)
            {
                compose.PrefixBody.Add(new Trailer("tab", iParameter.AktivUnit.tab[0].Key.ToString()));
            }

            // Forms of type 3 also report whether the unit was changed, as "1" or "0".
            if (iParameter.AktivUnit.Form.Type == 3)
                compose.PrefixBody.Add(new Trailer("dirt", iParameter.AktivUnit.Dirty ? "1" : "0"));

            if (iParameter.AdvancedDataSwich)
                compose.PrefixBody.Add(new Trailer("adv", "2"));

            // Pending replies are echoed back as "answ" trailers, in order.
            foreach (qReply reply in iParameter.AktivUnit.Replys)
            {
                compose.PrefixBody.Add(new Trailer("answ", reply.ReplyString));
            }

            // An SQL string stored on the parameter's compose is forwarded as "sqlq".
            if (!string.IsNullOrEmpty(iParameter.ComposeLogic.SqlExeclString))
                compose.PrefixBody.Add(new Trailer("sqlq", iParameter.ComposeLogic.SqlExeclString));

            // The counter advances for every field, including skipped ones, so updateData[0] is a
            // position in the full field list. With fields [label, A, B] and updateData {"2",
            // "X"}, field B is sent as "X".
            int iFieldCount = 0;
            foreach (ParameterField field in iParameter.AktivUnit.Fields)
            {
                // Only fields of type Field or ProtectedButUsed are sent; all others only advance
                // the counter.
                if (!(field.Type == ParameterFieldType.Field || field.Type == ParameterFieldType.ProtectedButUsed))
                {
                    iFieldCount++;
                    continue;
                }
                //Special Case: If Confirm is set on Field with F=3, then pass 2 to confirm the Userinput
                if (field.F == 3 & confirm)
                {
                    // Confirmed F = 3 fields are sent as "2" followed by three spaces, and the
                    // updateData override does not apply to them.
                    compose.Field.Add(new Field(field.Y, field.X, "2   "));
                    iFieldCount++;
                    continue;
                }
                else
                {
                    string value = field.Value;
                    // A non-numeric updateData[0] parses to 0, so it targets the first field.
                    // updateData needs at least two entries whenever it is non-null.
                    if (updateData != null && iFieldCount == Functions.GetIntValue(updateData[0],0))
                    {
                        value = updateData[1];
                    }
                    // Each sent value passes through Functions.ConvertDorveroString before it is
                    // addressed by the field's Y and X.
                    compose.Field.Add(new Field(field.Y, field.X, Functions.ConvertDorveroString(value)));
                    iFieldCount++;
                }
            }

            LogicDorveroParameter outLogicDorveroParameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            // Carries the input's auto-update flag onto the reply; Submit sets it true before
            // calling here.
            outLogicDorveroParameter.SetAutoUpdate(iParameter.AutoUpdate);
            return outLogicDorveroParameter;
        }

        #region EnquieryTransactions

        /// <summary>
        /// Request Form by Transaction
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public LogicDorveroParameter RequestFormById(int formId)
        {
            // Empty keyword.
            return RequestFormById(formId, string.Empty);
        }
        /// <summary>
        /// Request Form by Transation
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="keyWord"></param>
        /// <returns></returns>
        public LogicDorveroParameter RequestFormById(int formId, string keyWord)
        {
            // Bare enquiry with no sender and no trailers.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", formId, keyWord)
            };

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }


        /// <summary>
        /// Get a List of employees in the system.
        /// </summary>
        /// <returns></returns>
        public LogicDorveroParameter GetEmployeeList()
        {

            // Same transaction 614 as GetGroupFilterBy, but without a key, filter or trailers.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", 614),
                Sender = "TForm3"
            };

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }


        public LogicDorveroParameter CreateNewDocument() {
            // Empty entry id, which is padded to 24 spaces.
            return CreateNewDocument(string.Empty);
        }

        public LogicDorveroParameter CreateNewDocument(string entryId)
        {
            // Default sender "TForm3".
            return CreateNewDocument(entryId, "TForm3");
        }

        public LogicDorveroParameter CreateNewDocument(string entryId, string senderId)
        {
            // Transaction 289 with the id padded to 24 characters. One Ctrl entry and the "filt"
            // and "par" 6 trailers are always added, and "adv" 2 only for the "TCalendar" sender.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", 289, string.Format("{0,-24}", entryId)),
                Sender = senderId
            };

            compose.Ctrl.Add(new Ctrl(78, 8, 0, 0));
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            compose.SubfixBody.Add(new Trailer("par", "6"));

            //local Calendar
            if (senderId.Equals("TCalendar"))
                compose.SubfixBody.Add(new Trailer("adv", "2"));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }


        /// <summary>
        /// Gets a Meetingdocument with the transaction type 093,
        /// Needed for changing Altmenutext with site effect.
        /// </summary>
        /// <param name="entryId"></param>
        /// <param name="page"></param>
        /// <param name="offPage"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetMeetingDocument(string entryId, int page, int offPage)
        {
            // Default sender "TForm3".
            return GetMeetingDocument(entryId, page, offPage, "TForm3");
        }

        /// <summary>
        /// Gets a Meetingdocument with the transaction type 093,
        /// Needed for changing Altmenutext with site effect.
        /// </summary>
        /// <param name="entryId"></param>
        /// <param name="page"></param>
        /// <param name="offPage"></param>
        /// <returns></returns>
        public LogicDorveroParameter GetMeetingDocument(string entryId, int page, int offPage, string senderId)
        {
            // The key is the id padded to 24 characters, separator, page, separator, offPage. For
            // example "AB", page 2, offPage 0 give "AB", 22 spaces, separator, "2", separator,
            // "0". Parameter must be set.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/enq?=", 93, string.Format("{0,-24}{1}{2}{3}{4}", entryId, Parameter.Char.Page, page, Parameter.Char.Page, offPage)),
                Sender = senderId
            };

            // Same Ctrl entry and trailers as CreateNewDocument, including "adv" only for
            // "TCalendar".
            compose.Ctrl.Add(new Ctrl(78, 8, 0, 0));
            compose.SubfixBody.Add(new Trailer("filt", "1"));
            compose.SubfixBody.Add(new Trailer("par", "6"));

            //local Calendar
            if (senderId.Equals("TCalendar"))
                compose.SubfixBody.Add(new Trailer("adv", "2"));

            return new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
        }

        #endregion

        #region /GET

        /// <summary>
        /// Get the info for the given document key
        ///  [EmtryId     : 244] = INITIALS +  DATE + \ + | Getting Name By Frist 24 Chars. 
        ///  [Anlage-Date : 248] = DATE
        ///  [Anlage-Time : 212] = TIME 4 
        ///  [Ä-Date      : 208] = INITIALS + DATE | Getting Name By Frist 24 Chars.
        ///  [Ä-Time      : 212] = DATE
        ///  [Status1     : 612] = 'S'
        /// </summary>
        /// <param name="fields"></param>
        public void GetDocumentDateTime(string[] fields)
        {

            // The array is both input and output: fields[0] supplies the document key, padded to
            // 24, and elements 0 to 3 are overwritten from the reply, so the array needs at least
            // four entries.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/get =", 0, string.Format("0,78,{0,-24}", fields[0]))
            };
            compose.Field.Add(new Field(244, 8, 4, 1, string.Empty));
            compose.Field.Add(new Field(248, 4, 4, 1, string.Empty));
            compose.Field.Add(new Field(208, 8, 4, 1, string.Empty));
            compose.Field.Add(new Field(212, 4, 4, 1, string.Empty));

            LogicDorveroParameter iParameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));
            // Reply fields are read by position, so they are assumed to come back in the order
            // requested.
            fields[0] = iParameter.AktivUnit.Fields[0].Value;
            // The numeric value is divided by 10000 and formatted to four digits: "14300000"
            // becomes "1430", "93000" becomes "0009", and unparsable text becomes "0000".
            fields[1] = (Functions.GetIntValue(iParameter.AktivUnit.Fields[1].Value,0) / 10000).ToString("D4");
            fields[2] = iParameter.AktivUnit.Fields[2].Value;
            fields[3] = (Functions.GetIntValue(iParameter.AktivUnit.Fields[3].Value, 0) / 10000).ToString("D4");
        }


        /// <summary>
        /// Request the Employee Virtual Key
        /// </summary>
        /// <param name="initials"></param>
        /// <returns></returns>
        public Employee GetEmployeeExtented(string initials)
        {
            // The initials are padded to 24 characters as the record key; six fields are
            // requested.
            LogicCompose compose = new LogicCompose
            {
                Header = new Header("/get =", 0, string.Format("0,70,{0,-24}", initials))
            };
            compose.Field.Add(new Field(6, 24, 24, 0, string.Empty));
            compose.Field.Add(new Field(1504, 64, 64, 0, string.Empty));
            compose.Field.Add(new Field(1248, 64, 64, 0, string.Empty));
            compose.Field.Add(new Field(2818, 24, 8, 0, string.Empty));
            compose.Field.Add(new Field(2786, 24, 8, 0, string.Empty));
            compose.Field.Add(new Field(2850, 24, 8, 0, string.Empty));

            LogicDorveroParameter iParameter = new LogicDorveroParameter(compose, DorveroSocket.Pipe(compose.ByteArray));

            // The employee is always marked active and keeps the given initials, whatever the
            // reply contains; properties whose field is absent stay unset.
            Employee EmployeeItem = new Employee(initials)
            {
                Aktiv = true
            };

            foreach (ParameterField parameterField in iParameter.AktivUnit.Fields)
            {

                // Values are matched by field address, not position; address 6 is requested but
                // not mapped.
                switch (parameterField.X)
                {
                    case 1248:
                        EmployeeItem.Email = parameterField.Value.TrimEnd();
                        break;
                    case 1504:
                        // Removes every character outside printable ASCII (space through tilde)
                        // before trimming, so "café " becomes "caf".
                        EmployeeItem.Name = Regex.Replace(parameterField.Value, "[^\\u0020-\\u007E]", string.Empty).TrimEnd();
                        break;
                    case 2786:
                        EmployeeItem.BackUp = parameterField.Value.TrimEnd();
                        break;
                    case 2818:
                        EmployeeItem.SupersedBy = parameterField.Value.TrimEnd();
                       break;
                    case 2850:
                        EmployeeItem.Capacity = parameterField.Value.TrimEnd();
                        break;
                    
                }
            }
            return EmployeeItem;

        }

        #endregion
    }
}
