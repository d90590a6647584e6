/*
 * Loads per-user settings from the server through LogicMivaTra into typed properties, and measures
 * the server clock offset once at construction. Load reads fixed field positions of the returned
 * parameter's active unit, and Save sends the whole object back and turns a rollback or an error
 * into RollBackException. The color, control-button and screen-count setters raise their change
 * events only when the value actually changes. Load also pushes the user id, planning group and
 * full name into MivaTra.KeyAccount and starts a background name update.
 */
using System;
using Dorvero.Core.Config;
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class UserSettings
    {
        private LogicMivaTra _mivaTra;
        private TimeSpan _serverDifference;
        private Color _color;
        private Log Debuglog { get; } = Log.GetInstance();

        // Profile -***- Colors
        public event EventHandler<ProfileColorChangeEventArgs> ProfileColorChange;
        protected virtual void OnProfileColorChange(Color color)
        {
            ProfileColorChange?.Invoke(this, new ProfileColorChangeEventArgs(color));
        }
        public event EventHandler<NumberOfScreensChangeEventArgs> NumberOfScreensChanged;
        protected virtual void OnNumberOfScreensChanged(int value)
        {
            NumberOfScreensChanged?.Invoke(this, new NumberOfScreensChangeEventArgs(value));
        }
        public event EventHandler<ControlButtonsEventArgs> ControlButtonsStateChanged;
        protected virtual void OnControlButtonsStateChanged(bool state)
        {
            ControlButtonsStateChanged?.Invoke(this, new ControlButtonsEventArgs(state));
        }
        public AltMenuCollection AltMenuCollection { get; set; } = new AltMenuCollection();
        public List<pAutoLog> AutoLog { get; set; } = new List<pAutoLog>();
        public LogicMivaTra MivaTra { get => _mivaTra; }
        public Color ScreenColorCode
        {
            get { return _color; }
            set
            {
                // Equal values return early, so ProfileColorChange is not raised for an assignment
                // that changes nothing.
                if (_color == value)
                    return;

                _color = value;
                OnProfileColorChange(_color);
            }
        }
        public bool FullScreen { get; set; }
        public int PopupMenu { get; set; }
        public bool ControlButtons {
            get { return _controlButtons; } 
            set
            {
                if (_controlButtons == value)
                    return;
                
                _controlButtons = value;
                OnControlButtonsStateChanged(value);
            } 
        }
        public bool NumLockTab { get; set; }
        public bool UpdateNewLine { get; set; }
        public int F6 { get; set; }
        public bool AutoComplete { get; set; }
        public bool AutoTab { get; set; }
        public bool AutoClose { get; set; }
        public bool GrayHelpBox { get; set; }
        /// <summary>
        /// The default of 2 holds only until Load assigns the stored value.
        /// </summary>
        private int _numberOfScreens = 2;
        public int NumberOfScreens
        {
            get
            {
                return _numberOfScreens;
            }
            set
            {
                if (_numberOfScreens == value)
                    return;
                _numberOfScreens = value;
                OnNumberOfScreensChanged(value);
            }
        }
        public bool LogSw { get; set; }
        /// <summary>
        /// Ten slots. Load fills all of them: indexes 0–7 from fields 14–21, then 7–9 again from
        /// fields 25–27.
        /// </summary>
        public short[] PassSw = new short[10];
        public TimeSpan ServerDifference { get => _serverDifference; }
        private bool _controlButtons;

        public UserSettings(LogicMivaTra mivaTra)
        {
            // A null argument fails here, before Load needs MivaTra.
            _mivaTra = mivaTra ?? throw new ArgumentNullException("LogicMivaTra");
            // Load runs inside the constructor, where no handler can be attached yet, so its
            // setter events reach nobody; later Load calls or assignments do raise them.
            Load();
            GetServerTimeDifference();
        }

        public void Save()
        {
            LogicDorveroParameter dorveroParameter = MivaTra.UpdateUserSettings(this);
            // A rollback and any other error both throw the same exception type carrying
            // AllErrors; a clean result returns normally.
            if (dorveroParameter.Rollback)
                throw new RollBackException(dorveroParameter.AllErrors);

            if (dorveroParameter.HasError)
                throw new RollBackException(dorveroParameter.AllErrors);
        }
        public void Load()
        {
            Debuglog.Message("#GetUserSettings");
            LogicDorveroParameter dorveroParameter = MivaTra.GetUserSettings();
            // Fields 0–9 become ten alt-menu texts and fields 10–13 four auto-log entries. Both
            // lists are appended to, not cleared, so each further Load adds another ten and four.
            for (int i = 0; i < 10; i++)
            {
                AltMenuCollection.Add(new pAltMenuText(dorveroParameter.AktivUnit.Fields[i].DorveroValue, dorveroParameter.Char.Page));
            }
            for (int i = 10; i < 14; i++)
            {
                AutoLog.Add(new pAutoLog(dorveroParameter.AktivUnit.Fields[i].Value));
            }
            for(int i = 0; i < 8; i++)
            {
                PassSw[i] = (short)Functions.GetIntValue(dorveroParameter.AktivUnit.Fields[i+14].Value, 0);
            }
            // PassSw[6] comes from field 20. A 0 becomes 5, then the value is held to 2–8; for
            // example 1 becomes 2 and 12 becomes 8.
            if (PassSw[6] == 0) PassSw[6] = 5;
            if (PassSw[6] > 8) PassSw[6] = 8;
            if (PassSw[6] < 2) PassSw[6] = 2;

            FullScreen = dorveroParameter.AktivUnit.Fields[14].GetSwitchValue;
            PopupMenu = Functions.GetIntValue(dorveroParameter.AktivUnit.Fields[15].Value, 0);
            AutoTab = dorveroParameter.AktivUnit.Fields[16].GetSwitchValue;
            NumLockTab = dorveroParameter.AktivUnit.Fields[17].GetSwitchValue;
            UpdateNewLine = dorveroParameter.AktivUnit.Fields[18].GetSwitchValue;
            // Reads the same field as PassSw[6] but keeps the raw value, without the default of 5
            // or the 2–8 range.
            NumberOfScreens = Functions.GetIntValue(dorveroParameter.AktivUnit.Fields[20].Value, 0);

            ControlButtons = dorveroParameter.AktivUnit.Fields[25].GetSwitchValue;
            F6 = Functions.GetIntValue(dorveroParameter.AktivUnit.Fields[26].Value, 0);
            // The constructor arguments take fields 21, 23 and 22, in that order.
            ScreenColorCode = new Color(dorveroParameter.AktivUnit.Fields[21].Value, dorveroParameter.AktivUnit.Fields[23].Value, dorveroParameter.AktivUnit.Fields[22].Value);

            MivaTra.KeyAccount.SetUserId(dorveroParameter.AktivUnit.Fields[24].Value);
            // These overwrite the PassSw[7] set by the loop above, and reuse the fields behind
            // ControlButtons and F6, plus field 27.
            PassSw[7] = (short)Functions.GetIntValue(dorveroParameter.AktivUnit.Fields[25].Value, 0);
            PassSw[8] = (short)Functions.GetIntValue(dorveroParameter.AktivUnit.Fields[26].Value, 0);
            PassSw[9] = (short)Functions.GetIntValue(dorveroParameter.AktivUnit.Fields[27].Value, 0);
            // Any value other than 1 is stored as 0.
            if (PassSw[9] != 1) PassSw[9] = 0;
            MivaTra.KeyAccount.SetPlanningGroup(dorveroParameter.AktivUnit.Fields[28].Value);
            // Any positive number counts as on.
            GrayHelpBox = (short)Functions.GetIntValue(dorveroParameter.AktivUnit.Fields[29].Value, 0) > 0;
            AutoClose = (short)Functions.GetIntValue(dorveroParameter.AktivUnit.Fields[30].Value, 0) > 0;
            MivaTra.KeyAccount.SetUserFullName(dorveroParameter.AktivUnit.Fields[31].Value);
            AutoComplete = dorveroParameter.AktivUnit.Fields[32].GetSwitchValue;

            // Not awaited, so Load returns before the server name update finishes.
            UpdateUserName();
        }

        private void GetServerTimeDifference()
        {
            // Calculate the time difference between the client and server computers.
            var serverClockTime = MivaTra.GetServerTimeStamp();
            DateTime beforeCallingWebservice = DateTime.Now;
            DateTime afterCallingWebservice = DateTime.Now;
            TimeSpan delay = afterCallingWebservice.Subtract(beforeCallingWebservice);
            // Positive when the server clock is ahead of this machine, measured against the local
            // time read just after the server call returns.
            TimeSpan timeDifference = serverClockTime.Subtract(afterCallingWebservice);
            _serverDifference = timeDifference + delay;
            Debuglog.Message(string.Format("[TimeDifference] Server: {0} | Client: {1} = {2} TotalSeconds", serverClockTime.ToString(), afterCallingWebservice.ToString(), ServerDifference.TotalSeconds));
        }
        /// <summary>
        /// Being async void, callers cannot await it, and the name update runs on a pool thread.
        /// </summary>
        private async void UpdateUserName()
        {
            await Task.Run(() => MivaTra.UpdateUserNameOnServer());
        }
    }
}
