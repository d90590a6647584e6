using Dorvero.Core.Config.Library;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.CognitiveServices;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;

namespace Dorvero.Core.Session
{
    /// <summary>
    /// The Window
    /// </summary>
    [Serializable()]
    public class Window
    {

        #region Properties

        /// <summary>
        /// Gets the libre office.
        /// </summary>
        /// <value>
        /// The libre office.
        /// </value>
        public LibreOffice LibreOffice { get; }

        /// <summary>
        /// Gets the change timer.
        /// </summary>
        /// <value>
        /// The change timer.
        /// </value>
        public Timer ChangeTimer
        {
            get
            {

                if (changeTimer == null)
                {
                    changeTimer = new Timer { Interval = 10 };
                    changeTimer.Elapsed += new ElapsedEventHandler(ChangeTimer_Elapsed);
                }
                return changeTimer;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is window state change.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is window state change; otherwise, <c>false</c>.
        /// </value>
        public bool IsWindowStateChange
        {
            get
            {
                return WindowStateChange != null;
            }
        }


        /// <summary>
        /// Gets a value indicating whether this instance is welcome screen.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is welcome screen; otherwise, <c>false</c>.
        /// </value>
        public bool IsWelcomeScreen { get { return Parameter.AktivUnit.Form.Number.Equals(129); } }


        /// <summary>
        /// Gets a value indicating whether this instance is filter screen.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is filter screen; otherwise, <c>false</c>.
        /// </value>
        public bool IsFilterScreen { get { return Parameter.AktivUnit.Form.Number.Equals(224); } }


        /// <summary>
        /// Gets a value indicating whether this instance is edit form.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is edit form; otherwise, <c>false</c>.
        /// </value>
        public bool IsEditForm { get { return (Parameter.AktivUnit.Fields.FindAll(x => x.G.Equals(11)).Count > 0 && Parameter.Mebi != null) ? true : false; } }


        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Window"/> is locked.
        /// </summary>
        /// <value>
        ///   <c>true</c> if locked; otherwise, <c>false</c>.
        /// </value>
        public bool Locked
        {
            get { return _locked; }
            set
            {
                if (_locked != value)
                {
                    _locked = value;
                    OnLockedStateChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Window"/> is in selectmode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if in selectmode; otherwise, <c>false</c>.
        /// </value>
        public bool SelectMode { get; set; }


        /// <summary>
        /// Gets the ID of screen.
        /// </summary>
        /// <value>
        /// The window ID.
        /// </value>
        public int AktivId { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Window"/> is hibernate.
        /// </summary>
        /// <value>
        ///   <c>true</c> if hibernate; otherwise, <c>false</c>.
        /// </value>
        public bool Hibernate { get { return _hibernate; } set { _hibernate = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can close.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can close; otherwise, <c>false</c>.
        /// </value>
        public bool CanClose { get { return _canClose; } set { _canClose = value; } }

        /// <summary>
        /// Gets the last aktiv.
        /// </summary>
        /// <value>
        /// The last aktiv.
        /// </value>
        public DateTime LastAktiv { get; private set; }


        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        public Priority Priority { get; private set; }


        /// <summary>
        /// Gets the entry identifier.
        /// </summary>
        /// <value>
        /// The entry identifier.
        /// </value>
        public string EntryId { get { return _entryId; } }


        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <value>
        /// The parameter.
        /// </value>
        public LogicDorveroParameter Parameter { get { return _parameter; } }


        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>
        /// The tag.
        /// </value>
        public object Tag { get { return _tag; } set { _tag = value; } }


        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public WindowState State { get { return _state; } set { _state = value; OnWindowStateChange(value); } }


        /// <summary>
        /// Gets the system form.
        /// </summary>
        /// <value>
        /// The system form.
        /// </value>
        public FormType SystemForm { get; }

        /// <summary>
        /// Gets the target field.
        /// </summary>
        /// <value>
        /// The target field.
        /// </value>
        public object TargetField { get; }

        /// <summary>
        /// Gets or sets the focus field.
        /// </summary>
        /// <value>
        /// The focus field.
        /// </value>
        public ParameterField FocusField
        {
            get
            {
                var field = Parameter.AktivUnit.Fields.GetField(_focusId.Y, _focusId.X);

                if (field == null)
                {
                    return Parameter.AktivUnit.Fields.FocusField;
                }

                return field;
            }
            set
            {
                _focusId = new Point(value.X, value.Y);
            }
        }

        /// <summary>
        /// Gets the cursor field.
        /// </summary>
        /// <value>
        /// The cursor field.
        /// </value>
        public ParameterField CursorField
        {
            get
            {
                if (ErrorField != null)
                {
                    return ErrorField;
                }

                var fields = Parameter.AktivUnit.Fields.FindAll(x => x.Type.Equals(ParameterFieldType.Unprotected));

                if (fields.Count == 0 || this.Parameter.AktivUnit.Form.CursorPosition >= fields.Count)
                {
                    if (this.Parameter.AktivUnit.Fields.Count().Equals(0))
                    {
                        return null;
                    }
                    else
                    {
                        return this.Parameter.AktivUnit.Fields.First();
                    }
                }

                return fields[this.Parameter.AktivUnit.Form.CursorPosition]; ;

            }

        }

        /// <summary>
        /// Gets the error field.
        /// </summary>
        /// <value>
        /// The error field.
        /// </value>
        public ParameterField ErrorField
        {
            get
            {
                var fields = Parameter.AktivUnit.Fields.FindAll(x => !string.IsNullOrEmpty(x.E));

                if (fields.Count.Equals(0))
                {
                    return null;
                }
                else
                {
                    return fields.First();
                }

            }
        }


        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get { return Parameter.Title; } }


        /// <summary>
        /// Gets a value indicating whether this instance is changed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dirty; otherwise, <c>false</c>.
        /// </value>
        public bool IsDirty { get { return Parameter.AktivUnit.Dirty; } }


        /// <summary>
        /// Gets a value indicating whether the window can be refreshed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is refreshable; otherwise, <c>false</c>.
        /// </value>
        public bool AutoRefresh
        {
            get
            {
                if (Locked)
                {
                    return false;
                }

                if ((Parameter.AktivUnit.Form.OverwriteParameter & OverwriteParameter.OverwriteAllowed).Equals(OverwriteParameter.OverwriteAllowed))
                {
                    return false;
                }

                if (Parameter.AktivUnit.Buttons.RefreshEnabled.Equals(false))
                {
                    return false;
                }

                if (Parameter.HasError)
                {
                    return false;
                }


                if (Parameter.AutoUpdate.Equals(false))
                {
                    return false;
                }

                if (Parameter.AktivUnit.Fields.Dirty.Equals(true))
                {
                    return false;
                }

                if (Parameter.AktivUnit.Form.OverwriteParameter.Equals(OverwriteParameter.Ok))
                {
                    return false;
                }

                return true;
            }
        }


        private bool _userAutoUpdate;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Window"/> is forced refresh.
        /// </summary>
        /// <value>
        ///   <c>true</c> if forced refresh; otherwise, <c>false</c>.
        /// </value>
        public bool UserAutoUpdate
        {
            get
            {
                if (Parameter.AktivUnit.Form.Number == 431 || Parameter.AktivUnit.Form.Number == 441)
                {
                    return true;
                }

                return _userAutoUpdate;
            }
            set
            {
                _userAutoUpdate = value;
                ChangeTimer.Enabled = value;
                OnUserAutoUpdateChanged(value);
            }
        }

        #endregion

        #region Variables

        private string _entryId;
        private LogicDorveroParameter _parameter;
        private bool _hibernate;
        private bool _canClose;
        private bool _locked;
        private object _tag;
        private Point _focusId;
        private WindowState _state;
        private bool _dirtyState;
        private Timer changeTimer;
        private readonly object _dirtyLock = new object();
        #endregion

        #region Events

        /// <summary>
        /// Occurs when [form state change].
        /// </summary>
        public event EventHandler<WindowStateChangeEventArgs> WindowStateChange;

        /// <summary>
        /// Ons the form state change.
        /// </summary>
        /// <param name="state">The state.</param>
        protected virtual void OnWindowStateChange(WindowState state)
        {
            WindowStateChange?.Invoke(this, new WindowStateChangeEventArgs(state));
        }

        /// <summary>
        /// Occurs when [form lock state change].
        /// </summary>
        public event EventHandler<LockedStateChangeEventArgs> LockedStateChange;

        /// <summary>
        /// Ons the form lock state change.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        protected virtual void OnLockedStateChange(bool state)
        {
            LockedStateChange?.Invoke(this, new LockedStateChangeEventArgs(state));
        }

        /// <summary>
        /// Occurs when [auto update state changed event].
        /// </summary>
        public event EventHandler<AutoUpdateStateChangeEventArgs> UserAutoUpdateChanged;

        /// <summary>
        /// Ons the window refresh changed.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        protected virtual void OnUserAutoUpdateChanged(bool state)
        {
            UserAutoUpdateChanged?.Invoke(this, new AutoUpdateStateChangeEventArgs(state));
        }

        public event EventHandler<WindowDirtyStateChangeEventArgs> WindowDirtyStateChange;


        /// <summary>
        /// Ons the is dirty state change.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        public virtual void OnWindowDirtyStateChange(bool state)
        {
            WindowDirtyStateChange?.Invoke(this, new WindowDirtyStateChangeEventArgs(state));
        }


        #endregion

        #region Constructors

        /// <summary>
        /// Window class
        /// </summary>
        public Window(Priority priority, LogicDorveroParameter parameter) : this(priority, parameter, 0, FormType.Normal, null)
        {

        }

        /// <summary>
        /// Window class
        /// </summary>
        public Window(Priority priority, LogicDorveroParameter parameter, int aktivId, FormType systemForm) : this(priority, parameter, aktivId, systemForm, null)
        {

        }

        /// <summary>
        /// Window class
        /// </summary>
        public Window(Priority priority, LogicDorveroParameter parameter, int aktivId, FormType systemForm, object targetField)
        {

            this.Priority = priority ?? throw new ArgumentNullException("Priority");

            _parameter = parameter;
            _entryId = Guid.NewGuid().ToString();
            AktivId = aktivId;
            SystemForm = systemForm;
            TargetField = targetField;
            _focusId = Parameter.AktivUnit.Fields.FocusField == null ? new Point(0, 0) : new Point(Parameter.AktivUnit.Fields.FocusField.X, Parameter.AktivUnit.Fields.FocusField.Y);
            _state = WindowState.Show;
            _locked = false;
            _dirtyState = Parameter.AktivUnit.Dirty;


            this.LibreOffice = new LibreOffice(this.Priority.SessionLogic.LibreOffice);
            SetLibreOfficeCulture();
            this.ChangeTimer.Start();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.IsDirty.ToString() + "." + this.Title + " : " + this.EntryId;
        }


        /// <summary>
        /// Sets the libre office culture.
        /// </summary>
        public void SetLibreOfficeCulture()
        {
            if (this.Parameter.AktivUnit.Fields.LanguageField != null)
            {
                var culture = this.Priority.DictionaryTypes.GetDefault(this.Priority);
                if (!string.IsNullOrEmpty(this.Parameter.AktivUnit.Fields.LanguageField.Value))
                {
                    culture = this.Priority.DictionaryTypes.GetByCode(this.Parameter.AktivUnit.Fields.LanguageField.Value, this.Priority);
                }

                if (culture != null)
                {
                    try
                    {
                        this.LibreOffice.Culture = new System.Globalization.CultureInfo(culture.Culture_Code1);
                    }
                    catch (System.Globalization.CultureNotFoundException exeption)
                    {
                        Log.GetInstance().Message("Code1: " + culture.Culture_Code1 + " MSG: " + exeption.Message);
                    }
                }



            }

        }

        /// <summary>
        /// Sets the aktiv stamp.
        /// </summary>
        public void SetAktivStamp()
        {
            LastAktiv = DateTime.Now;
            this.Priority.SessionLogic.OnWindowLastAktivChange(this);
        }


        /// <summary>
        /// Gets the field by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public ParameterField GetFieldById(int id)
        {
            var field = Parameter.AktivUnit.Fields.GetField(id);

            if (field == null)
            {
                return Parameter.AktivUnit.Fields.FocusField;
            }

            return field;
        }


        /// <summary>
        /// Handles the Elapsed event of the ChangeTimer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
        private void ChangeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_dirtyLock)
            {
                bool dirty = this.IsDirty;
                if (_dirtyState != dirty)
                {
                    _dirtyState = dirty;
                    OnWindowDirtyStateChange(dirty);
                }
            }
        }


        #endregion
    }


    /// <summary>
    /// The WindowCollection
    /// </summary>
    public class WindowCollection : List<Window>
    {
        /// <summary>
        /// Priority priority.
        /// </summary>
        private Priority _priority;

        /// <summary>
        /// Aktiv window.
        /// </summary>
        private Window _aktiv;

        /// <summary>
        /// Occurs when [aktiv window updated].
        /// </summary>
        [Description("Occurs when the Aktiv Window is Updated/Change")]
        public event EventHandler<WindowItemEventArgs> AktivWindowChange;

        /// <summary>
        /// Ons the control updated.
        /// </summary>
        /// <param name="item">The item.</param>
        protected virtual void OnAktivWindowChange(Window item)
        {
            AktivWindowChange?.Invoke(this, new WindowItemEventArgs(item));
        }

        /// <summary>
        /// The WindowCollection
        /// </summary>
        public WindowCollection(Priority priority)
        {
            _priority = priority ?? throw new ArgumentNullException("Priority");
        }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        public Priority Priority { get { return _priority; } }


        /// <summary>
        /// Gets/Sets the aktiv.
        /// </summary>
        /// <value>
        /// The aktiv.
        /// </value>
        public Window Aktiv
        {
            get
            {

                if (_aktiv == null)
                {
                    if (Count.Equals(0))
                    {
                        return null;
                    }

                    _aktiv = this.Last();
                }

                return _aktiv;
            }

            private set
            {
                if (!ReferenceEquals(_aktiv, value))
                {
                    OnAktivWindowChange(value);
                }

                _aktiv = value;
            }
        }

        /// <summary>
        /// Gets the locked.
        /// </summary>
        /// <value>
        /// The locked.
        /// </value>
        public Window Locked
        {
            get
            {
                return this.Find(x => x.Locked.Equals(true));
            }
        }



        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public new void Add(Window item)
        {
            foreach (Window window in FindAll(x => !x.SystemForm.Equals(FormType.Normal)))
            {
                window.State = WindowState.Close;
            }
            Aktiv = item;
            base.Add(item);
            item?.ChangeTimer.Start();
            this.Priority.SessionLogic.OnWindowAdded(item);
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public new void Remove(Window item)
        {
            base.Remove(item);
            item?.ChangeTimer.Stop();
            this.Priority.SessionLogic.OnWindowRemoved(item);
        }


        public List<Window> UserForms
        {
            get
            {
                return FindAll(x => x.SystemForm.Equals(FormType.Normal));
            }
        }

        /// <summary>
        /// Gets the windws in order by descending.
        /// </summary>
        /// <returns></returns>
        public List<Window> GetWindwsInOrderByDescending()
        {
            return this.UserForms.OrderByDescending(b => b.Parameter.AktivUnit.Dirty).ThenByDescending(a => a.LastAktiv).Take(20).ToList();
        }

        /// <summary>
        /// Gets the last aktiv.
        /// </summary>
        /// <returns></returns>
        public Window GetLastAktiv()
        {
            return GetWindwsInOrderByDescending().First();
        }


        /// <summary>
        /// Gets the last aktiv window.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <returns></returns>
        public Window GetLastAktivWindow(Window window)
        {
            var windowSorted = this.UserForms.FindAll(x => !x.EntryId.Equals(window.EntryId)).OrderByDescending(a => a.LastAktiv).Take(5).ToList();
            if (windowSorted.Count > 0)
            {
                return windowSorted.First();
            }
            return null;
        }

        /// <summary>
        /// Sets the aktiv.
        /// </summary>
        /// <param name="item">The item.</param>
        public void SetAktiv(Window item)
        {
            Aktiv = item;
        }

    }

    /// <summary>
    /// WindowItemEventArgs
    /// </summary>
    public class WindowItemEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the window.
        /// </summary>
        /// <value>
        /// The window.
        /// </value>
        public Window Window { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowItemEventArgs"/> class.
        /// </summary>
        /// <param name="window">The window.</param>
        public WindowItemEventArgs(Window window)
        {
            this.Window = window;
        }
    }


    /// <summary>
    /// WindowStateChangeEventArgs
    /// </summary>
    public class WindowStateChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowStateChangeEventArgs"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
        public WindowStateChangeEventArgs(WindowState state)
        {
            State = state;
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public WindowState State { get; }

    }
    /// <summary>
    /// WindowDirtyStateChangeEventArgs
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class WindowDirtyStateChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowDirtyStateChangeEventArgs"/> class.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        public WindowDirtyStateChangeEventArgs(bool state)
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
}
