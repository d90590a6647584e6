/*
 * Holds the state of one host connection in the session. It owns the parameter, key account and
 * host, and builds the language, menu, employee and other lookup collections from them. Each read
 * of MivaTra creates a new LogicMivaTra from the same parameter and key account, so the
 * collections and the MEO methods never share an instance. The constructor registers a cookie
 * under a GUID that is unique in the session and passes the user's screen count to LogicSession.
 * PriorityColliection tracks the active priority and reports adds, removes and active changes
 * through the session's event methods.
 */
using Dorvero.Core.Communication;
using Dorvero.Core.Config;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Calendar;
using Dorvero.Core.MivaTra.DocumentStructure;
using Dorvero.Core.MivaTra.FileServer;
using Dorvero.Core.MivaTra.GroupStructure;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using Dorvero.Core.MivaTra.SqlCreater;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Dorvero.Core.Session
{
    public class Priority
    {
        private KeyAccount _keyAccount;
        private string _guid;
        private HostServer _host;
        private PriorityState _state;
        /// <summary>
        /// Shared config instance, read here only by UpdateStatus for its OUTA switch.
        /// </summary>
        private LogicConfig ConfigLogic { get; } = LogicConfig.GetInstance();

        public Priority(LogicSession sessionLogic, HostServer host, LogicDorveroParameter parameter, KeyAccount keyAccount, string guid)
        {
            SessionLogic = sessionLogic ?? throw new ArgumentNullException(nameof(LogicSession));
            // Draws new GUIDs until no other priority in the session has this one; the x == this
            // test keeps the object from matching itself.
            while (SessionLogic.Prioritys.Find(x => x.GuidString == guid && !(x == this)) != null)
            {
                guid = Guid.NewGuid().ToString();
            }
            GuidString = guid;
            _host = host;
            Parameter = parameter;
            _keyAccount = keyAccount;
            // The cookie is stored under GuidString, so the GUID must be settled before this line.
            MivaTra.DorveroSocket.CookieColliection.Add(new DorveroCookie(GuidString, parameter.DorveroCookie));

            UserSettings = new UserSettings(MivaTra);
            Language = new LanguageCollection(MivaTra);
            Employees = new EmployeeCollection(MivaTra);
            DocumentTypes = new DocumentTypeCollection(MivaTra);
            Holiday = new HolidayCollection(MivaTra);
            AttachmentsType = new AttachmentsTypeCollection(MivaTra);
            Menu = new MenuCollection(MivaTra, parameter.DorveroMenu);
            // Calendar, document structure, group structure and SQL creator start out null.
            // Calendar is filled by LoadCalender, the others by their public setters.
            Calendar = null;
            DocumentStructure = null;
            GroupStructure = null;
            SqlCreater = null;
            Windows = new WindowCollection(this);
            // The Command holds this priority, so its requests use this priority's key account
            // and, by default, its parameter.
            Command = new Command(this);

            // Later changes to the user's screen count reach the session through this handler. The
            // next line copies the current value, which the session keeps only if it is larger.
            UserSettings.NumberOfScreensChanged += UserSettings_NumberOfScreensChanged;
            SessionLogic.NumberOfScreens = UserSettings.NumberOfScreens;

            // The field is set directly, so no PriorityStateChange event fires during
            // construction.
            _state = PriorityState.Show;
        }

        #region Events Section
        public event EventHandler<PriorityStateChangeEventArgs> PriorityStateChange;

        protected virtual void OnPriorityStateChange(PriorityState state)
        {
            PriorityStateChange?.Invoke(this, new PriorityStateChangeEventArgs(state));
        }
        #endregion

        #region Loadings and Setting Section

        #region Legacy Functions
        public Command Command { get; }
        #endregion

        /// <summary>
        /// Not cached: every read builds a new logic object, so MivaTra.Enqueries followed by
        /// MivaTra.Submit uses two instances.
        /// </summary>
        public LogicMivaTra MivaTra => new LogicMivaTra(Parameter, KeyAccount);

        public LogicSession SessionLogic { get; }

        public PriorityState State
        {
            get => _state;
            set
            {
                // Every assignment raises PriorityStateChange, even when the value is unchanged.
                _state = value;
                OnPriorityStateChange(_state);
            }
        }

        public AttachmentsTypeCollection AttachmentsType { get; }

        public LogicCalendar Calendar { get; private set; }

        public LogicGroupStructure GroupStructure { get; set; }

        public LogicDocumentStructure DocumentStructure { get; set; }

        public LogicSqlCreater SqlCreater { get; set; }

        public DocumentTypeCollection DocumentTypes { get; }

        /// <summary>
        /// Retrieve a language value from the ERP system
        /// </summary>
        public LanguageCollection Language { get; }

        public HolidayCollection Holiday { get; }

        /// <summary>
        /// Host server holder an instance of the system connected to.
        /// </summary>
        public HostServer Host => _host;

        public string GuidString
        {
            get
            {
                // A null or empty stored value is replaced by a new GUID on read, so the getter
                // never returns an empty string.
                if (string.IsNullOrEmpty(_guid))
                    _guid = Guid.NewGuid().ToString();

                return _guid;
            }
            set => _guid = value;
        }
        #endregion

        #region Additional Setting Section
        public MenuCollection Menu { get; }

        public UserSettings UserSettings { get; }

        public EmployeeCollection Employees { get; }
        #endregion

        #region Propertys extracted from _parameter
        /// <summary>
        /// The company name and the priority description are each right-aligned in 32 characters.
        /// </summary>
        public string Description => $"{Parameter.Company.Name,32}{Parameter.Priority.Description,32}";
        /// <summary>
        /// Builds a UNC path on the host with the company number padded to four digits, so 7
        /// becomes 0007.
        /// </summary>
        public string CalendarPath=> $"\\\\{Host.Hostname}\\{Parameter.System.WindowsPath}pc\\cal\\{Parameter.Company.Number:D4}";
        /// <summary>
        /// Same host and Windows path, but company and priority are padded to three digits each:
        /// company 7 and priority 12 give c007p012.
        /// </summary>
        public string DocuPath => $@"\\{Host.Hostname}\{Parameter.System.WindowsPath}pc\med\c{Parameter.Company.Number:D3}p{Parameter.Priority.Number:D3}";
        public LogicDorveroParameter Parameter { get; }

        public KeyAccount KeyAccount => _keyAccount;


        public WindowCollection Windows { get; }
        public Window Window => Windows.Aktiv;

        private void UserSettings_NumberOfScreensChanged(object sender, NumberOfScreensChangeEventArgs e)
        {
            SessionLogic.NumberOfScreens = e.Value;
        }
        #endregion

        #region Load Calendar
        public void LoadCalender()=> LoadCalender(ShowCalendarState.Normal);

        public void LoadCalender(ShowCalendarState state)
        {
            // An existing calendar is kept unless the state includes the Reload flag. The test is
            // bitwise, so Reload combined with other flags also reloads.
            if (Calendar != null && (state & ShowCalendarState.Reload) != ShowCalendarState.Reload)
                return;
            Calendar = new LogicCalendar(new LogicMivaTra(Parameter, KeyAccount), CalendarPath);
        }
        #endregion


        #region FileServer Work
        #region Update 2020 Store in Dorvero
        public void AddOrUpdateMeoItem(MeoItem item)
        {
            // For an update the enquiry loads the document named by RefDocument; for a new item it
            // sends an empty key. Field 2 is always set to 1. Fields 7, 10 and 14 are filled only
            // for new items, and field 7 takes FollowUpBy for version 6 and the current user
            // otherwise.
            LogicDorveroParameter addParameter = MivaTra.Enqueries("D809", item.Update ? item.RefDocument : string.Empty);

            addParameter.AktivUnit.Fields.GetField(2).Value = "1";

            if (!item.Update)
            {
                addParameter.AktivUnit.Fields.GetField(7).Value = item.Version == 6 ? item.FollowUpBy : KeyAccount.UserId;
                addParameter.AktivUnit.Fields.GetField(10).Value = item.DocumentTypeNumber;
                addParameter.AktivUnit.Fields.GetField(14).Value = item.Email;
            }

            ParameterField field = addParameter.AktivUnit.Fields.GetField(18);
            // The subject and the body each receive their target field's InternalLength.
            field.Value = item.GetSubject(field.InternalLength);

             field = addParameter.AktivUnit.Fields.GetField(20);
            field.Value = item.GetBody(field.InternalLength);

            // Fields 22, 24 and 26 are written only when the unit has at least that many fields,
            // so shorter layouts skip them.
            if (!item.Update && item.NewFormat && !(addParameter.AktivUnit.Fields.Count < 22))
            {
                addParameter.AktivUnit.Fields.GetField(22).Value = item.RefDocument;
            }

            if (item.OutlookMailSent && !(addParameter.AktivUnit.Fields.Count < 24))
            {
                addParameter.AktivUnit.Fields.GetField(24).Value = "11";
            }

            if (!item.Update && item.NewFormat && !(addParameter.AktivUnit.Fields.Count < 26))
            {
                addParameter.AktivUnit.Fields.GetField(26).Value = "2";
            }

            LogicDorveroParameter responseParameter = MivaTra.Submit(addParameter, SumbitType.Submit);

            if (responseParameter.HasError)
            {
                // On a rejected submit, the item's attached file and its input are deleted before
                // the error is thrown.
                item.AttachedFile.Delete();
                item.Input.Delete();

                throw new ParameterErrorException(responseParameter.FirstErrorMessage);
            }

            // The response's document number becomes the entry id. Without one, error 6001 is
            // thrown, nothing is uploaded, and unlike a submit error nothing is deleted.
            item.EntryId = responseParameter.GetDocumentNumer();

            if (string.IsNullOrEmpty(item.EntryId))
            {
                throw new ParameterErrorException("ErrorNo: 6001" + System.Environment.NewLine + "Can't get document number");
            }

            // Upload preparation and the import message run only once a document number exists.
            item.PreparedUpload();

            item.FileServerLogic.SetFileImportMessage("Created", item);
        }

        public void UpdateStatus(MeoItem item)
        {
            // Reloads the document by EntryId, sets its status and file type, and submits it. A
            // failed enquiry deletes the item's input before throwing.
            LogicDorveroParameter editParameter = MivaTra.Enqueries("D809", item.EntryId);

            if (editParameter.HasError)
            {
                item.Input.Delete();

                throw new ParameterErrorException(editParameter.FirstErrorMessage);
            }

            // The status is 1 unless the OUTA switch is on and the item is version 6, which gives
            // 3; version 5 and all other versions keep 1.
            string status = "1";

            if (ConfigLogic.switches.OUTA)
            {
                if (item.Version == 6) status = "3";
                if (item.Version == 5) status = "1";
            }

            editParameter.AktivUnit.Fields.GetField(2).Value = status;

            editParameter.AktivUnit.Fields.GetField(12).Value = item.FileTypeId;

            LogicDorveroParameter responseParameter = MivaTra.Submit(editParameter, SumbitType.Submit);

            if (responseParameter.HasError)
            {
                // This uses this session's command object.
                editParameter = Command.QuickTran("NG01", item.EntryId);

                // The NG01 result becomes the exception's Parameter, and the submit response's
                // first error becomes its message.
                throw new ParameterErrorException(responseParameter.FirstErrorMessage , editParameter);
            }
        }

        #endregion
        #endregion
        public override string ToString()
        {
            return $"{Host}, {KeyAccount} ";
        }
    }

    /// <summary>
    /// Add and Remove hide the List methods, so active tracking and events happen only through this
    /// type. A call through a List&lt;Priority&gt; reference skips both.
    /// </summary>
    public class PriorityColliection : List<Priority>
    {

        public PriorityColliection(LogicSession logicSession)
        {
            LogicSession = logicSession ?? throw new ArgumentNullException(nameof(logicSession));
        }

        public LogicSession LogicSession {get;}

        public Priority Aktiv { get; private set; }

        public new void Add(Priority item)
        {
            base.Add(item);
            Aktiv = item;
            LogicSession.OnPriorityItemAdded(item);
        }


        public new void Remove(Priority item)
        {
            base.Remove(item);

            // Active is cleared after any removal, even when a different priority was the active
            // one.
            Aktiv = null;

            LogicSession.OnPriorityItemRemoved(item);
        }

        /// <summary>
        /// If no priority has the GUID, Find returns null and the active priority is cleared.
        /// </summary>
        public void SetAktivByGuid(string guid) => SetAktiv(Find(x=>x.GuidString.Equals(guid)));

        public void SetAktiv(Priority item)
        {
            // Priorities are compared by GuidString, and either side may be null. Setting null
            // while none is active does nothing; setting null while one is active clears it and
            // raises the event.
            if (item?.GuidString != Aktiv?.GuidString)
            {
                Log.GetInstance().Message("#SwapPriority " + item?.GuidString);

                Aktiv = item;
                LogicSession.OnAktivPriorityChange(item);
            }
        }

        public void Close(Priority item)
        {
            // Close removes the item and clears Active, raising PriorityItemRemoved but not
            // AktivPriorityChange.
            Remove(item);
            Aktiv = null;
        }

        /// <summary>
        /// Returns the first Locked Window or null 
        /// </summary>
        /// <returns></returns>
        public Window GetLockedWindow()
        {
            // Priorities are checked in list order, so the first one holding a locked window wins.
            foreach (Priority priority in this)
            {
                Window lockedWindow = priority.Windows.Locked;
                if (lockedWindow != null)
                    return lockedWindow;
            }
            return null;
        }
    }

    public class PriorityItemEventArgs : EventArgs
    {
        private Priority _priority;

        public PriorityItemEventArgs(Priority priority)
        {
            _priority = priority;
        }

        public Priority Priority => _priority;
    }

    public class PriorityStateChangeEventArgs : EventArgs
    {
        public PriorityStateChangeEventArgs(PriorityState state)
        {
            State = state;
        }

        public PriorityState State { get; }
    }

}
