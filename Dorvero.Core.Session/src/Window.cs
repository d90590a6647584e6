/*
 * Models one open form in a session and the collection that tracks such forms. A Window wraps a
 * LogicDorveroParameter and reads focus, cursor, error field, dirty state and auto-refresh
 * eligibility from its active unit. It also polls that unit's dirty flag on a 10 ms timer and
 * raises an event when the flag changes. WindowCollection adds and removes windows, tracks the
 * active one, and minimizes the system form when a new window arrives. It reports adds, removes
 * and activity stamps to Priority.SessionLogic, so callers should go through its own Add and
 * Remove.
 */
using Dorvero.Core.Communication;
using Dorvero.Core.Config;
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Dorvero.Core.Session
{
    [Serializable]
    public class Window
    {
        #region Var
        private Priority _priority;
        private string _entryId;
        private LogicDorveroParameter _parameter;
        private bool _hibernate;
        private bool _canClose;
        private bool _locked;
        private object _tag;
        /// <summary>
        /// Holds coordinates rather than a field reference, so FocusField re-resolves them against
        /// the active unit's fields at read time.
        /// </summary>
        private Config.Library.Point _focusId;
        private WindowState _state;
        /// <summary>
        /// Last dirty value reported; each timer tick compares against it so WindowDirtyStateChange
        /// fires only on transitions.
        /// </summary>
        private bool _dirtyState;
        /// <summary>
        /// Serializes timer ticks, which System.Timers.Timer raises on thread-pool threads and
        /// which can overlap.
        /// </summary>
        private readonly object _dirtyLock = new object();
        #endregion        
        #region IniT
        public Window(Priority priority, LogicDorveroParameter parameter)
            : this(priority, parameter, 0, false)
        { 
        
        }
        
        public Window(Priority priority, LogicDorveroParameter parameter, int aktivId, bool systemForm)
            : this(priority, parameter, aktivId, systemForm, null) { }

        public bool SelectMode { get; set; } = false;

        /// <summary>
        /// The parameter must be non-null and have an AktivUnit, because the constructor reads its
        /// focus field and dirty flag. The constructor also starts the dirty-polling timer, so the
        /// window reports changes from the moment it exists.
        /// </summary>
        public Window(Priority priority, LogicDorveroParameter parameter, int aktivId, bool systemForm, object targetField)
        {
            _priority = priority ?? throw new ArgumentNullException("Priority");

            _parameter = parameter;
            // A fresh GUID for each window; GetLastAktivWindow uses it to tell windows apart.
            _entryId = Guid.NewGuid().ToString();

            AktivId = aktivId;

            SystemForm = systemForm;
            TargetField = targetField;

            _focusId = Parameter.AktivUnit.Fields.FocusField == null ? new Config.Library.Point(0, 0) : 
                new Config.Library.Point(Parameter.AktivUnit.Fields.FocusField.X, Parameter.AktivUnit.Fields.FocusField.Y);
            _state = WindowState.Normal;
            _locked = false;
            // Seeded with the current flag so that a unit which is already dirty raises no event
            // on the first tick.
            _dirtyState = Parameter.AktivUnit.Dirty;
            ChangeTimer.Start();
        }
        #endregion
        #region Event
        public event EventHandler<WindowStateChangeEventArgs> WindowStateChange;
        protected virtual void OnWindowStateChange(WindowState state)
        {
            WindowStateChange?.Invoke(this, new WindowStateChangeEventArgs(state));
        }

        public event EventHandler<LockedStateChangeEventArgs> LockedStateChange;
        protected virtual void OnLockedStateChange(bool state)
        {
            LockedStateChange?.Invoke(this, new LockedStateChangeEventArgs(state));
        }

        public event EventHandler<WindowDirtyStateChangeEventArgs> WindowDirtyStateChange;
        /// <summary>
        /// Raised from the timer's thread-pool thread, so handlers that touch UI must marshal back
        /// themselves.
        /// </summary>
        public virtual void OnWindowDirtyStateChange(bool state)
        {
            WindowDirtyStateChange?.Invoke(this, new WindowDirtyStateChangeEventArgs(state));
        }
        #endregion
        #region Helper

        /// <summary>
        /// Not serialized; after deserialization the getter recreates the timer and its handler but
        /// does not start it.
        /// </summary>
        [NonSerialized]
        System.Timers.Timer changeTimer = null;
        public System.Timers.Timer ChangeTimer
        {
            get
            {
                if (changeTimer == null)
                {
                    changeTimer = new System.Timers.Timer { Interval = 10 };
                    changeTimer.Elapsed += ChangeTimer_Elapsed;
                }

                return changeTimer;
            }
        }

        public override string ToString()
        {
            // For example, a clean window titled Orders gives "False.Orders : " followed by its
            // GUID.
            return IsDirty.ToString() + "." + Title + " : " + EntryId;
        }

        public bool IsWindowStateChange { get => this.WindowStateChange != null; }
        public bool IsWelcomeScreen { get => Parameter.AktivUnit.Form.Number == 129; }
        public bool IsFilterScreen { get => Parameter.AktivUnit.Form.Number == 224; }
        /// <summary>
        /// True when at least one field has G equal to 11 and the parameter has a Mebi object.
        /// </summary>
        public bool IsEditForm
        {
            get
            {
                return Parameter.AktivUnit.Fields.FindAll(
                    x => x.G == 11).Count > 0
                    && Parameter.Mebi != null;
            }
        }
        #endregion
        #region Property
        public bool Locked 
        { 
            get => _locked;
            set
            {
                // Raises LockedStateChange only when the value actually changes.
                if (_locked != value)
                {
                    _locked = value;
                    OnLockedStateChange(value);
                }

            }
        }
        public int AktivId { get; }
        public bool Hibernate { get => _hibernate; set { _hibernate = value; } }

        public bool CanClose { get => _canClose; set => _canClose = value; }
        public DateTime LastAktiv { get; private set; }
        public Priority Priority { get => _priority; }
        public string EntryId { get => _entryId; }
        public LogicDorveroParameter Parameter { get => _parameter; }
        public object Tag { get => _tag; set { _tag = value; } }
        /// <summary>
        /// Raises WindowStateChange on every set, even when the value is unchanged.
        /// </summary>
        public WindowState State { get => _state; set { _state = value; OnWindowStateChange(value); } }
        public bool SystemForm { get; }
        public object TargetField { get; }
        public ParameterField FocusField
        {
            get
            {
                // GetField takes Y before X; if no field sits at the stored point, this falls back
                // to the unit's own FocusField.
                var focus = Parameter.AktivUnit.Fields.GetField(_focusId.Y, _focusId.X);

                return focus == null ? Parameter.AktivUnit.Fields.FocusField : focus;
            }
            set
            {
                _focusId = new Config.Library.Point(value.X, value.Y);
            }
        }
        /// <summary>
        /// An error field takes precedence; otherwise Form.CursorPosition indexes the openInput
        /// fields. With three openInput fields, position 2 gives the third one. Position 3 is out
        /// of range and yields the first of all fields rather than of the input fields, or null
        /// when the unit has no fields.
        /// </summary>
        public ParameterField CursorField
        {
            get
            {
                if (ErrorField != null)
                    return ErrorField;

                else
                {
                    var f = Parameter.AktivUnit.Fields.FindAll(x => x.Type == ParameterFieldType.openInput);
                    if (f.Count == 0 || Parameter.AktivUnit.Form.CursorPosition >= f.Count)
                        return Parameter.AktivUnit.Fields.Count() == 0 ? null : Parameter.AktivUnit.Fields.First();
                    else
                        return f[Parameter.AktivUnit.Form.CursorPosition];
                }
            }
        }
        public ParameterField ErrorField
        {
            get
            {
                // First field whose E text is non-empty, or null when there is none.
                var f = Parameter.AktivUnit.Fields.FindAll(x => !string.IsNullOrEmpty(x.E));
                if (f.Count == 0)
                    return null;
                else
                    return f.First();
            }
        }
        public string Title { get => Parameter.Title; }
        public bool IsDirty { get => Parameter.AktivUnit.Dirty; }
        /// <summary>
        /// Each branch vetoes auto-refresh, so the result is true only when every check passes. The
        /// window must be unlocked, refresh enabled, the parameter error-free with auto-update on,
        /// and the fields clean. The subform veto needs both subform flags set, so SubForm alone
        /// passes. The System veto uses equality, so it applies only when no other flag is combined
        /// with System.
        /// </summary>
        public bool AutoRefresh
        {
            get
            {
                if (Locked)
                    return false;

                else if ((Parameter.AktivUnit.Form.OverwriteParameter & (OverwriteParameter.SubFormUnclosable | OverwriteParameter.SubForm)) == (OverwriteParameter.SubFormUnclosable | OverwriteParameter.SubForm))
                    return false;

                else if (Parameter.AktivUnit.Buttons.RefreshEnabled.Equals(false))
                    return false;

                else if (Parameter.HasError)
                    return false;

                else if (Parameter.AutoUpdate.Equals(false))
                    return false;
                else if (Parameter.AktivUnit.Fields.Dirty.Equals(true))
                    return false;

                else if (Parameter.AktivUnit.Form.OverwriteParameter == OverwriteParameter.System)
                    return false;

                else
                    return true;

            }
        }
        #endregion
        /// <summary>
        /// The time is set before SessionLogic is notified, so its handler and the ordering in
        /// GetWindwsInOrderByDescending see the new stamp.
        /// </summary>
        public void SetAktivStamp()
        {
            LastAktiv = DateTime.Now;
            Priority.SessionLogic.OnWindowLastAktivChange(this);
        }
        /// <summary>
        /// Returns the unit's focus field when no field has this id.
        /// </summary>
        public ParameterField GetFieldById(int id)
        {

            var f = Parameter.AktivUnit.Fields.GetField(id);

            return f == null ? Parameter.AktivUnit.Fields.FocusField : f;

        }
        /// <summary>
        /// Reads IsDirty on each tick and raises WindowDirtyStateChange only when it differs from
        /// the last reported value. The work runs inside the lock so that overlapping ticks cannot
        /// report the same change twice.
        /// </summary>
        private void ChangeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (_dirtyLock)
            {
                bool dirty = IsDirty;
                if (_dirtyState != dirty)
                {
                    _dirtyState = dirty;
                    OnWindowDirtyStateChange(dirty);
                }
            }
        }
    }

    /// <summary>
    /// Add and Remove hide the List methods rather than override them, so calls made through a
    /// List&lt;Window&gt; reference skip the notifications and the active-window handling.
    /// </summary>
    public class WindowCollection : List<Window>
    {
        #region Var
        private Priority _priority;
        /// <summary>
        /// Cached active window; null until it is set or until Aktiv first falls back to the last
        /// item.
        /// </summary>
        private Window _aktiv;
        #endregion
        #region Event

        [Description("Occurs when the Aktiv Window is Updated/Change")]
        public event EventHandler<WindowItemEventArgs> AktivWindowChange;
        protected virtual void OnAktivWindowChange(Window item)
        {
            AktivWindowChange?.Invoke(this, new WindowItemEventArgs(item));
        }

        #endregion
        #region IniT
        public WindowCollection(Priority priority)
        {
            _priority = priority ?? throw new ArgumentNullException("Priority");
        }
        #endregion
        #region Property
        public Priority Priority { get => _priority; }
        public Window Aktiv
        {
            // Lazily takes the last added window when none is set; returns null on an empty list.
            get
            {
                if (_aktiv == null)
                {
                    if (this.Count.Equals(0))
                        return null;

                    _aktiv = this.Last();
                }

                return _aktiv;
            }
            // Raises AktivWindowChange before storing the value, so a handler reading Aktiv still
            // sees the previous window. Assigning the window that is already active raises
            // nothing.
            private set
            {
                if (_aktiv != value)
                    OnAktivWindowChange(value);

                _aktiv = value;
            }
        }
        #endregion
        #region Other
        /// <summary>
        /// First locked window, or null when none is locked.
        /// </summary>
        public Window Locked
        {
            get => this.Find(x => x.Locked.Equals(true));
        }
        /// <summary>
        /// Only the first system form found is minimized. The item becomes active before it is
        /// appended, so AktivWindowChange handlers see a list that does not yet contain it;
        /// SessionLogic is told last.
        /// </summary>
        public new void Add(Window item)
        {
            var x = this.Find(i => i.SystemForm);

            if (x != null)
                x.State = WindowState.Minimized;

            Aktiv = item;

            base.Add(item);

            Priority.SessionLogic.OnWindowAdded(item);
        }
        public new void Remove(Window item)
        {
            base.Remove(item);

            Priority.SessionLogic.OnWindowRemoved(item);
        }
        public List<Window> UserForms
        {
            get => FindAll(x => x.SystemForm.Equals(false));
        }
        /// <summary>
        /// Dirty windows come first because true sorts above false, then the most recently stamped,
        /// capped at 20 user forms with system forms excluded.
        /// </summary>
        public List<Window> GetWindwsInOrderByDescending()
        {
            return
                UserForms.OrderByDescending(b => b.Parameter.AktivUnit.Dirty)
                .ThenByDescending(a => a.LastAktiv)
                .Take(20)
                .ToList();
        }
        /// <summary>
        /// Throws InvalidOperationException when there are no user forms, because First is called
        /// on the ordered list.
        /// </summary>
        public Window GetLastAktiv()
        {
            return GetWindwsInOrderByDescending().First();
        }
        /// <summary>
        /// Most recently stamped user form other than the given one, matched by EntryId; null when
        /// the given window is the only user form.
        /// </summary>
        public Window GetLastAktivWindow(Window window)
        {
            var f = UserForms.FindAll(x => x.EntryId.Equals(window.EntryId) == false).
                OrderByDescending(a => a.LastAktiv)
                .Take(5)
                .ToList();

            return f.Count == 0 ? null : f.First();
        }
        /// <summary>
        /// Public route to the private Aktiv setter, so the change event still fires.
        /// </summary>
        public void SetAktiv(Window item)
        {
            Aktiv = item;
        }
        #endregion
    }
}
