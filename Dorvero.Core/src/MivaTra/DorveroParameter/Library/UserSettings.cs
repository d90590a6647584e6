/*
 * Loads a user's settings from the LogicMivaTra given to the constructor, maps the fields of the
 * returned parameter's active unit by fixed index onto menu texts, auto-log entries, switch flags
 * and the PassSw array, and writes them back through Save. The constructor runs Load and then
 * measures the offset between the server and client clocks, so each instance is filled on
 * creation. The color, control-button and screen-count setters raise their events only when the
 * value changes. Load starts a background user-name update and does not wait for it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.Library;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class UserSettings
    {
        private LogicMivaTra _mivaTra;

        private Log Debuglog { get; } = Log.GetInstance();

        public AltMenuCollection AltMenuCollection { get; set; } = new AltMenuCollection();
        public List<pAutoLog> AutoLog { get; set; } = new List<pAutoLog>();
        private TimeSpan _serverDifference;
        private Color _color;
        private bool _controlButtons;
        /// <summary>
        /// Holds 2 only until Load replaces it with the value of field 20.
        /// </summary>
        private int _numberOfScreens = 2;

        public event EventHandler<ProfileColorChangeEventArgs> ProfileColorChange;

        public event EventHandler<NumberOfScreensChangeEventArgs> NumberOfScreensChanged;

        public event EventHandler<ControlButtonsEventArgs> ControlButtonsStateChanged;

        protected virtual void OnProfileColorChange(Color color)
        {
            ProfileColorChange?.Invoke(this, new ProfileColorChangeEventArgs(color));
        }

        protected virtual void OnNumberOfScreensChanged(int value)
        {
            NumberOfScreensChanged?.Invoke(this, new NumberOfScreensChangeEventArgs(value));
        }

        protected virtual void OnControlButtonsStateChanged(bool state)
        {
            ControlButtonsStateChanged?.Invoke(this, new ControlButtonsEventArgs(state));
        }

        public Color ScreenColorCode
        {
            get
            {
                return _color;
            }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    OnProfileColorChange(_color);
                }                
            }
        }

        public bool FullScreen { get; set; }

        public int PopupMenu { get; set; }

        public bool ControlButtons
        {
            get
            {
                return _controlButtons;
            }
            set
            {
                if (_controlButtons != value)
                {
                    _controlButtons = value;
                    OnControlButtonsStateChanged(value);
                }
            }
        }

        public bool NumLockTab { get; set; }

        public bool UpdateNewLine { get; set; }

        public int F6 { get; set; }

        public bool ModernSelect { get; set; }

        public bool AutoTab { get; set; }

        public bool AutoClose { get; set; }

        public bool GrayHelpBox { get; set; }

        /// <summary>
        /// Ten slots: Load fills 0 to 7 from fields 14 to 21, then sets slots 7, 8 and 9 from
        /// fields 25, 26 and 27, so the value field 21 first put in slot 7 is overwritten.
        /// </summary>
        public short[] PassSw = new short[10];

        public int NumberOfScreens
        {
            get
            {
                return _numberOfScreens;
            }
            set
            {
                if (_numberOfScreens != value)
                {
                    _numberOfScreens = value;
                    OnNumberOfScreensChanged(value);
                }
            }
        }

        public bool LogSw { get; set; }

        public LogicMivaTra MivaTra
        {
            get { return _mivaTra; }
        }

        public TimeSpan ServerDifference
        {
            get
            {
                return _serverDifference;
            }
        }

        /// <summary>
        /// Either the Rollback flag or HasError on the returned parameter stops the save with a
        /// RollBackException that carries all of its errors.
        /// </summary>
        public void Save()
        {
            var DorveroParameter = MivaTra.UpdateUserSettings(this);
            if (DorveroParameter.Rollback)
            {
                throw new RollBackException(DorveroParameter.AllErrors);
            }
            if (DorveroParameter.HasError)
            {
                throw new RollBackException(DorveroParameter.AllErrors);
            }
        }

        /// <summary>
        /// When Load is called from the constructor, no handler can be attached yet, so the setters
        /// below raise events with no listeners there.
        /// </summary>
        public void Load()
        {
            Debuglog.Message("#GetUserSettings");
            var DorveroParameter = MivaTra.GetUserSettings();
            // Entries are appended to the existing AltMenuCollection and AutoLog lists rather than
            // replacing them.
            for (int i = 0; i < 10; i++)
            {
                AltMenuCollection.Add(new pAltMenuText(DorveroParameter.AktivUnit.Fields[i].DorveroValue, DorveroParameter.Char.Page));
            }
            for (int i = 10; i < 14; i++)
            {
                AutoLog.Add(new pAutoLog(DorveroParameter.AktivUnit.Fields[i].Value));
            }
            for (int i = 0; i < 8; i++)
            {
                PassSw[i] = (short)Functions.GetIntValue(DorveroParameter.AktivUnit.Fields[i + 14].Value, 0);
            }
            // PassSw[6] comes from field 20 and is kept between 2 and 8, with 0 first mapped to 5;
            // for example 0 gives 5, 12 gives 8 and 1 gives 2.
            if (PassSw[6] == 0)
            {
                PassSw[6] = 5;
            }
            if (PassSw[6] > 8)
            {
                PassSw[6] = 8;
            }
            if (PassSw[6] < 2)
            {
                PassSw[6] = 2;
            }
            // Fields 14 to 18 and field 20, already copied into PassSw, are read again here;
            // switch fields count as true only when their text starts with '1'.
            FullScreen = DorveroParameter.AktivUnit.Fields[14].GetSwitchValue;
            PopupMenu = Functions.GetIntValue(DorveroParameter.AktivUnit.Fields[15].Value, 0);
            AutoTab = DorveroParameter.AktivUnit.Fields[16].GetSwitchValue;
            NumLockTab = DorveroParameter.AktivUnit.Fields[17].GetSwitchValue;
            UpdateNewLine = DorveroParameter.AktivUnit.Fields[18].GetSwitchValue;
            // NumberOfScreens takes the raw value of field 20, not the clamped PassSw[6].
            NumberOfScreens = Functions.GetIntValue(DorveroParameter.AktivUnit.Fields[20].Value, 0);
            ControlButtons = DorveroParameter.AktivUnit.Fields[25].GetSwitchValue;
            F6 = Functions.GetIntValue(DorveroParameter.AktivUnit.Fields[26].Value, 0);
            // The color is built from fields 21, 23 and 22, in that order.
            ScreenColorCode = new Color(
                DorveroParameter.AktivUnit.Fields[21].Value,
                DorveroParameter.AktivUnit.Fields[23].Value,
                DorveroParameter.AktivUnit.Fields[22].Value
                );
            MivaTra.KeyAccount.SetUserId(DorveroParameter.AktivUnit.Fields[24].Value);
            // Fields 25 and 26 also feed ControlButtons and F6 above.
            PassSw[7] = (short)Functions.GetIntValue(DorveroParameter.AktivUnit.Fields[25].Value, 0);
            PassSw[8] = (short)Functions.GetIntValue(DorveroParameter.AktivUnit.Fields[26].Value, 0);

            PassSw[9] = (short)Functions.GetIntValue(DorveroParameter.AktivUnit.Fields[27].Value, 0);
            // Any value other than 1 is stored as 0, so PassSw[9] holds only 0 or 1.
            if(PassSw[9] != 1)
            {
                PassSw[9] = 0;
            }
            MivaTra.KeyAccount.SetPlanningGroup(DorveroParameter.AktivUnit.Fields[28].Value);
            GrayHelpBox = ((short)Functions.GetIntValue(DorveroParameter.AktivUnit.Fields[29].Value, 0)) > 0;
            AutoClose = ((short)Functions.GetIntValue(DorveroParameter.AktivUnit.Fields[30].Value, 0)) > 0;

            MivaTra.KeyAccount.SetUserFullName(DorveroParameter.AktivUnit.Fields[31].Value);
            ModernSelect = DorveroParameter.AktivUnit.Fields[32].GetSwitchValue;
            UpdateUserName();
        }

        private void GetServerTimeDifference()
        {
            // Client
            DateTime startClient = DateTime.Now;

            // Server
            DateTime serverTimeStamp = MivaTra.GetServerTimeStamp();

            DateTime finisClient = DateTime.Now;

            TimeSpan computeTimeSpan = (finisClient.Subtract(startClient));
            TimeSpan differenceClient = (serverTimeStamp.Subtract(finisClient));
            // The sum reduces to the server stamp minus the start time. For example, start
            // 10:00:00, server 10:00:05 and finish 10:00:01 give 4 s plus 1 s, so 5 s. A positive
            // result means the server clock is ahead.
            _serverDifference = (differenceClient + computeTimeSpan);

            Debuglog.Message(string.Format("[TimeDifference] Server: {0} | Client: {1} = {2} TotalSeconds",
                serverTimeStamp.ToString(),
                finisClient.ToString(),
                ServerDifference.TotalSeconds));
        }

        /// <summary>
        /// As an async void method it lets Load return before the server call ends, and any
        /// exception from that call is caught and logged rather than reaching the caller.
        /// </summary>
        private async void UpdateUserName()
        {
            try
            {
                await Task.Run(() =>
                {
                    MivaTra.UpdateUserNameOnServer();
                });
            }
            catch (Exception ex)
            {
                Debuglog.Message(string.Format("[UpdateUserName] {0}", ex));
            }
        }

        public UserSettings(LogicMivaTra mivaTra)
        {
            if (ReferenceEquals(mivaTra, null))
            {
                throw new ArgumentNullException("LogicMivaTra");
            }

            // The field is set before Load and GetServerTimeDifference run, because both reach the
            // server through MivaTra.
            _mivaTra = mivaTra;
            Load();
            GetServerTimeDifference();
        }
    }
}
