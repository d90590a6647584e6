using Dorvero.Core.Communication.Library;
using Dorvero.Core.Constants;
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
using System.IO;


namespace Dorvero.Core.Session
{
    /// <summary>
    /// The priority class
    /// </summary>
    public class Priority
    {


        #region properties

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        public Command Command { get; }
        private Config.LogicConfig ConfigLogic { get; } = Config.LogicConfig.GetInstance();


        /// <summary>
        /// Gets the dorvero extension.
        /// </summary>
        /// <value>
        /// The dorvero extension.
        /// </value>
        public Dorvero.Core.MivaTra.LogicMivaTra MivaTra { get { return new Dorvero.Core.MivaTra.LogicMivaTra(Parameter, KeyAccount); } }

        /// <summary>
        /// Gets or sets the dictionary types.
        /// </summary>
        /// <value>
        /// The dictionary types.
        /// </value>
        public Dorvero.Core.MivaTra.Library.DictionaryTypeCollection DictionaryTypes { get; set; }

        /// <summary>
        /// Gets the login logic.
        /// </summary>
        /// <value>
        /// The login logic.
        /// </value>
        public LogicSession SessionLogic { get; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public PriorityState State { get { return _state; } set { _state = value; OnPriorityStateChange(_state); } }

        /// <summary>
        /// Gets the attachments type.
        /// </summary>
        /// <value>
        /// The attachments type.
        /// </value>
        public Dorvero.Core.MivaTra.Library.AttachmentsTypeCollection AttachmentsType { get; }

        /// <summary>
        /// Gets the calendar.
        /// </summary>
        /// <value>
        /// The calendar.
        /// </value>
        public LogicCalendar Calendar { get; private set; }

        /// <summary>
        /// Gets the group structure.
        /// </summary>
        /// <value>
        /// The group structure.
        /// </value>
        public LogicGroupStructure GroupStructure { get; set; }

        /// <summary>
        /// Gets the document structure.
        /// </summary>
        /// <value>
        /// The document structure.
        /// </value>
        public LogicDocumentStructure DocumentStructure { get; set; }

        /// <summary>
        /// Gets the sql creater.
        /// </summary>
        /// <value>
        /// The sql creater.
        /// </value>
        public LogicSqlCreater SqlCreater { get; set; }

        /// <summary>
        /// Gets the document types.
        /// </summary>
        /// <value>
        /// The document types.
        /// </value>
        public Dorvero.Core.MivaTra.Library.DocumentTypeCollection DocumentTypes { get; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        public Dorvero.Core.MivaTra.Library.LanguageCollection Language { get; }

        /// <summary>
        /// Gets the holidays.
        /// </summary>
        /// <value>
        /// The holidays.
        /// </value>
        public Dorvero.Core.MivaTra.Library.HolidayCollection Holiday { get; }


        /// <summary>
        /// Gets the Host.
        /// </summary>
        /// <value>
        /// The Host.
        /// </value>
        public HostServer Host { get { return _host; } }


        /// <summary>
        /// Gets or sets the unique GUID.
        /// </summary>
        /// <value>
        /// The unique GUID.
        /// </value>
        public string GuidString { get { if (string.IsNullOrEmpty(_guid)) { _guid = Guid.NewGuid().ToString(); } return _guid; } set { _guid = value; } }

        /// <summary>
        /// Gets the menu.
        /// </summary>
        /// <value>
        /// The menu.
        /// </value>
        public MenuCollection Menu { get; }


        /// <summary>
        /// Gets the user settings.
        /// </summary>
        /// <value>
        /// The user settings.
        /// </value>
        public Dorvero.Core.MivaTra.DorveroParameter.Library.UserSettings UserSettings { get; }

        /// <summary>
        /// Gets the employees.
        /// </summary>
        /// <value>
        /// The employees.
        /// </value>
        public Dorvero.Core.MivaTra.Library.EmployeeCollection Employees { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get { return string.Format("{0,32}{1,32}", Parameter.Company.Name, Parameter.Priority.Description); } }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string PrioDescription { get { return Parameter.Priority.Description; } }


        /// <summary>
        /// Gets the calendar path.
        /// </summary>
        /// <value>
        /// The calendar path.
        /// </value>
        public string CalendarPath { get { return string.Format(@"\\{0}\{1}pc\cal\{2:D4}", Host.Hostname, Parameter.System.WindowsPath, Parameter.Company.Number); } }

        /// <summary>
        /// Gets the docu path.
        /// </summary>
        /// <value>
        /// The docu path.
        /// </value>
        public string DocuPath
        {
            get
            {
                string docuFile = string.Format("c{0:D3}p{1:D3}", Parameter.Company.Number, Parameter.Priority.Number);

                if (Parameter.Version.Number > 45)
                {
                    var d = string.Format(@"{0}\", Folder.MeraudPath);
                    var p = Path.Combine(d, string.Format("{0}l{1}{2}.ord", docuFile, Parameter.Char.LanguageCode + 1, KeyAccount.UserId));
                    if (File.Exists(p))
                    {
                        return p;
                    }
                    return Path.Combine(d, docuFile + ".ord");
                }
                else
                {
                    var d = @"\\" + Host.Hostname + @"\" + Parameter.System.WindowsPath + @"pc\med\";
                    var p = Path.Combine(d, string.Format("{0}l{1}{2}", docuFile, Parameter.Char.LanguageCode + 1, KeyAccount.UserId));
                    if (File.Exists(p))
                    {
                        return p;
                    }
                    return Path.Combine(d, docuFile);
                }
            }
        }

        /// <summary>
        /// Gets a parameter.
        /// </summary>
        /// <value>
        /// pamameter.
        /// </value>
        public LogicDorveroParameter Parameter { get; }

        /// <summary>
        /// Gets the key account.
        /// </summary>
        /// <value>
        /// The key account.
        /// </value>
        public Dorvero.Core.MivaTra.DorveroParameter.Library.KeyAccount KeyAccount { get { return _keyAccount; } }


        /// <summary>
        /// Gets the forms.
        /// </summary>
        /// <value>
        /// The forms.
        /// </value>
        public WindowCollection Windows { get; }

        /// <summary>
        /// Gets the aktiv form.
        /// </summary>
        /// <value>
        /// The aktiv form.
        /// </value>
        public Window Window { get { return Windows.Aktiv; } }

        /// <summary>
        /// Die SystemLocked.
        /// </summary>
        public bool SystemLocked
        {
            get { return systemLocked; }
            set
            {
                systemLocked = value;
                OnPriorityLockedStateChange(value);
            }
        }

        /// <summary>
        /// Gets or sets the retry.
        /// </summary>
        /// <value>
        /// The retry.
        /// </value>
        public int Retry { get; set; }

        #endregion

        #region variables

        private KeyAccount _keyAccount;
        private string _guid;
        private HostServer _host;
        private PriorityState _state;
        private bool systemLocked = false;
        #endregion

        #region events

        /// <summary>
        /// Occurs when [priority state change].
        /// </summary>
        public event EventHandler<PriorityStateChangeEventArgs> PriorityStateChange;

        /// <summary>
        /// Raises the <see cref="E:PriorityStateChange" /> event.
        /// </summary>
        /// <param name="state">The state.</param>
        protected virtual void OnPriorityStateChange(PriorityState state)
        {
            PriorityStateChange?.Invoke(this, new PriorityStateChangeEventArgs(state));
        }

        /// <summary>
        /// Occurs when [priority locked state change].
        /// </summary>
        public event EventHandler<PriorityLockedStateChangeEventArgs> PriorityLockedStateChange;

        /// <summary>
        /// Raises the <see cref="E:PriorityLockedStateChange" /> event.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [systemlocked].</param>
        protected virtual void OnPriorityLockedStateChange(bool state)
        {
            PriorityLockedStateChange?.Invoke(this, new PriorityLockedStateChangeEventArgs(state));
        }

        #endregion


        #region constructors

        /// <summary>
        /// The Priority class
        /// </summary>
        /// <param name="sessionLogic">The LogicSession item.</param>
        /// <param name="host">The host.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="keyAccount">The key account.</param>
        /// <param name="guid">The GUID.</param>
        /// <exception cref="ArgumentNullException">
        /// LogicSession cannot be null
        /// </exception>
        public Priority(LogicSession sessionLogic, HostServer host, LogicDorveroParameter parameter, KeyAccount keyAccount, string guid)
        {
            this.SessionLogic = sessionLogic ?? throw new ArgumentNullException("LogicSession");


            while (this.SessionLogic.Prioritys.Find(x => x.GuidString.Equals(guid) && !x.Equals(this)) != null)
            {
                guid = Guid.NewGuid().ToString();
            }

            this.GuidString = guid;

            _host = host;
            this.Parameter = parameter;
            // The server's /vers names its file server's port (FSR File Loader), where FileServerLogic connects.
            host.FileServerPort = parameter.Version.FsrFileLoader;
            _keyAccount = keyAccount;

            MivaTra.DorveroSocket.CookieColliection.Add(new DorveroCookie(this.GuidString, parameter.DorveroCookie));

            this.UserSettings = new Dorvero.Core.MivaTra.DorveroParameter.Library.UserSettings(MivaTra);
            this.Language = new Dorvero.Core.MivaTra.Library.LanguageCollection(MivaTra);

            this.Employees = new Dorvero.Core.MivaTra.Library.EmployeeCollection(MivaTra);
            this.DocumentTypes = new Dorvero.Core.MivaTra.Library.DocumentTypeCollection(MivaTra);
            this.DictionaryTypes = new Dorvero.Core.MivaTra.Library.DictionaryTypeCollection(this, MivaTra);

            this.Holiday = new Dorvero.Core.MivaTra.Library.HolidayCollection(MivaTra);
            this.AttachmentsType = new Dorvero.Core.MivaTra.Library.AttachmentsTypeCollection(MivaTra);

            this.Menu = new MenuCollection(MivaTra,parameter.DorveroMenu);
            this.Calendar = null;
            this.DocumentStructure = null;
            this.GroupStructure = null;
            this.SqlCreater = null;

            this.Windows = new WindowCollection(this);
            this.Command = new Command(this);
            this.UserSettings.NumberOfScreensChanged += UserSettings_NumberOfScreensChanged;

            SessionLogic.NumberOfScreens = this.UserSettings.NumberOfScreens;
            _state = PriorityState.Show;
        }



        #endregion




        #region Methods

        /// <summary>
        /// Handles the NumberOfScreensChanged event of the UserSettings control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NumberOfScreensChangeEventArgs"/> instance containing the event data.</param>
        private void UserSettings_NumberOfScreensChanged(object sender, NumberOfScreensChangeEventArgs e)
        {
            SessionLogic.NumberOfScreens = e.Value;
        }

        /// <summary>
        /// Loads the calender.
        /// </summary>
        public void LoadCalender()
        {
            LoadCalender(ShowCalendarState.Normal);

        }


        /// <summary>
        /// Loads the calender.
        /// </summary>
        public void LoadCalender(ShowCalendarState state)
        {
            if (Calendar != null && (state & ShowCalendarState.Reload) != ShowCalendarState.Reload)
            {
                return;
            }

            Calendar = new LogicCalendar(new LogicMivaTra(Parameter, KeyAccount), CalendarPath);
        }


        /// <summary>
        /// Adds the or update meo item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddOrUpdateMeoItem(MeoItem item)
        {
            var parameter = MivaTra.Enqueries("D809", item.Update ? item.RefDocument : string.Empty, "TMainForm");

            parameter.AktivUnit.Fields.GetField(2).Value = "1"; // STATUS

            if (!item.Update)
            {
                string followupCode = item.Version.Equals(6) ? item.FollowUpBy : KeyAccount.UserId;
                parameter.AktivUnit.Fields.GetField(7).Value = followupCode; // Responsible
                parameter.AktivUnit.Fields.GetField(10).Value = item.DocumentTypeNumber; // Document Type
                parameter.AktivUnit.Fields.GetField(14).Value = item.Email; // Email From
            }

            var subjectField = parameter.AktivUnit.Fields.GetField(18); // Email Subject
            subjectField.Value = item.GetSubject(subjectField.InternalLength);

            var bodyField = parameter.AktivUnit.Fields.GetField(20); // Email Body
            bodyField.Value = item.GetBody(bodyField.InternalLength);

            if (!item.Update)
            {
                if (item.NewFormat)
                {
                    if (parameter.AktivUnit.Fields.Count >= 22)
                    {
                        parameter.AktivUnit.Fields.GetField(22).Value = item.RefDocument;
                    }

                }
            }

            if (item.OutlookMailSent)
            {
                if (parameter.AktivUnit.Fields.Count >= 24)
                {
                    parameter.AktivUnit.Fields.GetField(24).Value = "11";
                }

            }

            if (!item.Update)
            {
                if (item.NewFormat)
                {
                    if (parameter.AktivUnit.Fields.Count >= 26)
                    {
                        parameter.AktivUnit.Fields.GetField(26).Value = "2";
                    }
                }
            }


            var d1 = MivaTra.Submit(parameter, SumbitType.Update, "TMainForm");

            if (d1.HasError)
            {

                item.AttachedFile.Delete();
                item.Input.Delete();

                throw new ParameterErrorException(d1.FirstErrorMessage);
            }

            item.EntryId = d1.GetDocumentNumer();

            if (string.IsNullOrEmpty(item.EntryId))
            {
                throw new ParameterErrorException("ErrorNo: 6001" + Environment.NewLine + "Can't get document number");
            }

            item.PreparedUpload();

            item.FileServerLogic.SetFileImportMessage("Created", item);

        }


        /// <summary>
        /// Updates the status.
        /// </summary>
        /// <param name="item">The item.</param>
        public void UpdateStatus(MeoItem item)
        {
            var parameter = MivaTra.Enqueries("D809", item.EntryId, "TMainForm");

            if (parameter.HasError)
            {
                item.Input.Delete();
                throw new ParameterErrorException(parameter.FirstErrorMessage);
            }

            string statesId = "1";
            if (ConfigLogic.switches.OUTA)
            {
                if (item.Version.Equals(6))
                {
                    statesId = "3";
                }

                if (item.Version.Equals(5))
                {
                    statesId = "1";
                }
            }

            parameter.AktivUnit.Fields.GetField(2).Value = statesId; // Status
            parameter.AktivUnit.Fields.GetField(12).Value = item.FileTypeId; // Document Category


            var d1 = MivaTra.Submit(parameter, SumbitType.Update);

            if (d1.HasError)
            {
                parameter = this.Command.QuickTran("NG01", item.EntryId);
                throw new ParameterErrorException(d1.FirstErrorMessage, parameter);
            }

        }
        #endregion

        #region overrides
        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Host.ToString() + ", " + KeyAccount.ToString() + " ";
        }
        #endregion
    }

    /// <summary>
    /// Priority ColliectionClass
    /// </summary>
    public class PriorityColliection : List<Priority>
    {
        /// <summary>
        /// The Priority ColliectionClass
        /// </summary>
        /// <param name="logicSession">The logic session.</param>
        /// <exception cref="ArgumentNullException">logicSession</exception>
        public PriorityColliection(LogicSession logicSession)
        {
            this.LogicSession = logicSession ?? throw new ArgumentNullException("logicSession");
        }

        /// <summary>
        /// Gets the logic session.
        /// </summary>
        /// <value>
        /// The logic session.
        /// </value>
        public LogicSession LogicSession { get; }


        /// <summary>
        /// Gets the aktiv.
        /// </summary>
        /// <value>
        /// The aktiv.
        /// </value>
        public Priority Aktiv { get; private set; }

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public new void Add(Priority item)
        {
            base.Add(item);
            Aktiv = item;
            this.LogicSession.OnPriorityItemAdded(item);
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public new void Remove(Priority item)
        {

            base.Remove(item);
            if (ReferenceEquals(Aktiv, item))
            {
                Aktiv = null;
            }
            this.LogicSession.OnPriorityItemRemoved(item);
        }


        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns></returns>
        public Priority Get(string guid)
        {
            return Find(x => x.GuidString.Equals(guid));
        }

        /// <summary>
        /// Sets the aktiv from guid.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        public void SetAktivByGuid(string guid)
        {
            var prio = Find(x => x.GuidString.Equals(guid));
            SetAktiv(prio);
        }

        /// <summary>
        /// Sets the aktiv.
        /// </summary>
        /// <param name="item">The item.</param>
        public void SetAktiv(Priority item)
        {
            if (item?.GuidString != Aktiv?.GuidString)
            {
                Log.GetInstance().Message("#SwapPriority " + item?.GuidString);
                Aktiv = item;
                this.LogicSession.OnAktivPriorityChange(item);
            }
        }

        /// <summary>
        /// Closes the specified unique.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        public void Close(string guid)
        {
            Close(Get(guid));
        }

        /// <summary>
        /// Closes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Close(Priority item)
        {
            // Remove already clears Aktiv when it was this item.
            Remove(item);
        }

        /// <summary>
        /// Gets the locked form.
        /// </summary>
        /// <returns></returns>
        public Window GetLockedWindow()
        {
            foreach (Priority priority in this)
            {
                Window form = priority.Windows.Locked;
                if (form != null)
                {
                    return form;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Priority Item EventArgs
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class PriorityItemEventArgs : EventArgs
    {
        /// <summary>
        /// priority
        /// </summary>
        private Priority _priority;

        /// <summary>
        /// Initializes a new instance of the <see cref="PriorityItemEventArgs"/> class.
        /// </summary>
        /// <param name="priority">The priority.</param>
        public PriorityItemEventArgs(Priority priority)
        {
            _priority = priority;
        }
        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        public Priority Priority { get { return _priority; } }
    }

    /// <summary>
    /// PriorityStateChangeEventArgs
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class PriorityStateChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PriorityStateChangeEventArgs"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
        public PriorityStateChangeEventArgs(PriorityState state)
        {
            State = state;
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public PriorityState State { get; }

    }


    /// <summary>
    /// PriorityLockedStateChangeEventArgs
    /// </summary>
    public class PriorityLockedStateChangeEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PriorityLockedStateChangeEventArgs"/> class.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        public PriorityLockedStateChangeEventArgs(bool state)
        {
            State = state;
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        ///   <c>true</c> if state; otherwise, <c>false</c>.
        /// </value>
        public bool State { get; }
    }

    /// <summary>
    /// ToastEventArgs
    /// </summary>
    public class ToastEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToastEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="tag">The tag.</param>
        public ToastEventArgs(string message, object tag)
        {
            Message = message;
            Tag = tag;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message { get; }

        /// <summary>
        /// Gets the tag.
        /// </summary>
        /// <value>
        /// The tag.
        /// </value>
        public object Tag { get; }
    }

    /// <summary>
    /// QuickTranErrorEventArgs
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class QuickTranErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the error no.
        /// </summary>
        /// <value>
        /// The error no.
        /// </value>
        public int ErrorNo { get; private set; }

        /// <summary>
        /// Gets the type of the error.
        /// </summary>
        /// <value>
        /// The type of the error.
        /// </value>
        public int ErrorType { get; private set; }

        /// <summary>
        /// Gets the error MSG.
        /// </summary>
        /// <value>
        /// The error MSG.
        /// </value>
        public string ErrorMsg { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickTranErrorEventArgs"/> class.
        /// </summary>
        /// <param name="errorNo">The error no.</param>
        /// <param name="errorType">Type of the error.</param>
        /// <param name="errorMsg">The error MSG.</param>
        public QuickTranErrorEventArgs(int errorNo, int errorType, string errorMsg)
        {
            ErrorNo = errorNo;
            ErrorType = errorType;
            ErrorMsg = errorMsg;
        }
    }

    /// <summary>
    /// WindowTagEventArgs
    /// </summary>
    public class WindowTagEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowTagEventArgs"/> class.
        /// </summary>
        /// <param name="tag">The tag.</param>
        public WindowTagEventArgs(object tag)
        {
            Tag = tag;
        }

        /// <summary>
        /// Gets the tag.
        /// </summary>
        /// <value>
        /// The tag.
        /// </value>
        public object Tag { get; }
    }
}
