/*
 * Keeps the employees of a calendar, loaded one by one from the server, and tracks which of them
 * are active, visible, checked and online. Adding by initials either reactivates a known employee
 * or fetches a new one. A new employee gets its visibility from the owner's saved view and its
 * work spans from a shared capacity cache. Item events from each employee are forwarded, and
 * EmployeeLoaded fires once the active count reaches the TotalCount set by GetAndAddEmployee. A
 * 50-second timer, started by the constructor, refreshes online state on a pool thread while
 * anyone listens to EmployeeOnlineStateChange.
 */
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.Calendar;
using Dorvero.Core.MivaTra.Calendar.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace Dorvero.Core.MivaTra.Library
{
    public class EmployeeCollection : List<Employee>
    {
        private LogicMivaTra _logicMivaTra;
        private CapacityWorkTableCollection _capacityWorkTables;
        private System.Timers.Timer _whoIsOnlineTimer;

        /// <summary>
        /// Without an owner, every fetched employee is visible.
        /// </summary>
        public EmployeeCollection(LogicMivaTra logicMivaTra): this(null, logicMivaTra) { }
        public EmployeeCollection(LogicCalendar owner, LogicMivaTra logicMivaTra)
        {
            Owner = owner;
            _logicMivaTra = logicMivaTra;
            _capacityWorkTables = new CapacityWorkTableCollection(logicMivaTra);
            // The property getter creates the timer on first access, so this line both builds and
            // starts it.
            WhoIsOnlineTimer.Start();
        }

        public event EventHandler<EmployeeAddedEventArgs> EmployeeAdded;
        public event EventHandler<EventArgs> EmployeeLoaded;
        public event EventHandler<EventArgs> EmployeeCollectionStateChange;
        public event EventHandler<EmployeeItemStateChangeEventArgs> EmployeeItemStateChange;
        public event EventHandler<EmployeeOnlineStateChangeEventArgs> EmployeeOnlineStateChange;

        protected virtual void OnEmployeeOnlineStateChange(Employee item)
        {
            EmployeeOnlineStateChange?.Invoke(this, new EmployeeOnlineStateChangeEventArgs(item));
        }

        protected virtual void OnEmployeeItemStateChange(object sender, EmployeeItemStateChangeEventArgs e)
        {
            EmployeeItemStateChange?.Invoke(sender, e);
        }
        protected virtual void OnEmployeeAdded(Employee item)
        {
            EmployeeAdded?.Invoke(this, new EmployeeAddedEventArgs(item));
        }

        protected virtual void OnEmployeeLoaded()
        {
            EmployeeLoaded?.Invoke(this, new EventArgs());
        }

        protected virtual void OnEmployeeCollectionStateChange()
        {
            EmployeeCollectionStateChange?.Invoke(this, new EventArgs());
        }

        public Timer WhoIsOnlineTimer
        {
            get
            {
                if (_whoIsOnlineTimer == null)
                {
                    // Created disabled and only once, so the elapsed handler is attached a single
                    // time.
                    _whoIsOnlineTimer = new Timer
                    {
                        Interval = 50 * 1000,
                        Enabled = false
                    };
                    _whoIsOnlineTimer.Elapsed += WhoIsOnlineTimer_ElapsedAsync;
                }
                return _whoIsOnlineTimer;
            }
        }

        /// <summary>
        /// The expected number of employees; Add compares the active count with it to decide when
        /// to raise EmployeeLoaded.
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// Compares against Checked (which includes Aktiv) only for active employees, so calling it
        /// on an inactive employee always updates the flag.
        /// </summary>
        public void SetChecked(string initials, bool state)
        {
            var employee = Get(initials);
            if (employee == null || (employee.Aktiv && employee.Checked.Equals(state)))
                return;
            
            employee.SetChecked(state);
            OnEmployeeCollectionStateChange();
        }
        public CapacityWorkTableCollection Capacitys { get => _capacityWorkTables; }
        public List<Employee> EmployeeOrderByList { 
            get
            {
                return this.Items.OrderBy(x => x.Initials).ToList();
            }
        }
        public List<Employee> Selected
        {
            get
            {
                // Items already limits to active employees, and Checked itself requires Aktiv.
                return Items.FindAll(x => x.Checked.Equals(true));
            }
        }
        public List<Employee> Items { 
            get
            {
                return FindAll(x => x.Aktiv.Equals(true));
            }
        }
        private LogicMivaTra LogicMivaTra { get => _logicMivaTra; }
        public LogicCalendar Owner { get; }

        public bool SingleChecked { 
            get
            {
                // True for zero or one visible checked employee; the count runs over all entries,
                // not only active ones.
                return FindAll(x => x.Visible && x.Checked).Count <= 1;
            }
        }

        public Employee Get(string initials)
        {
            return Find(x => x.Initials.Equals(initials));
        }

        public new void Add(string initials)
        {
            if (Get(initials) != null)
            {
                // A known employee that is already active is left alone, and no events are raised.
                if (Get(initials).Aktiv.Equals(true)) return;
                // Reactivation raises the employee's own change event through Aktiv and Visible,
                // then the collection's added and state events.
                Get(initials).Aktiv = true;
                Get(initials).Visible = true;
                OnEmployeeAdded(Get(initials));
                OnEmployeeCollectionStateChange();
            }
            else
            {
                Employee employee = this.LogicMivaTra.GetEmployeeExtented(initials);
                if(Owner != null)
                {
                    // An empty saved employee list shows everyone; otherwise only initials listed
                    // in the view settings are visible.
                    if (Owner.CalendarLoadViewSettings.Employees.Count == 0) employee.Visible = true;
                    else employee.Visible = Owner.CalendarLoadViewSettings?.Employees.Find(x => x == initials) != null;
                }
                else
                {
                    employee.Visible = true;
                }
                // Looked up by capacity code, so the server is asked once per distinct capacity.
                employee.WorkTimeSpan = Capacitys.Get(employee.Capacity);
                employee.EmployeeItemStateChange += Employee_EmployeeItemStateChange;
                // Goes through Add(Employee), which raises the added and state events and possibly
                // the loaded event.
                Add(employee);
            }
        }

        private void Employee_EmployeeItemStateChange(object sender, EmployeeItemStateChangeEventArgs e)
        {
            OnEmployeeItemStateChange(sender, e);
        }

        public new void Add(Employee employee)
        {
            // Duplicate initials are ignored silently, with no events.
            if (Find(x => x.Initials.Equals(employee.Initials)) != null) return;
            base.Add(employee);
            OnEmployeeAdded(employee);
            OnEmployeeCollectionStateChange();
            // Because of >=, the event fires for the add that reaches TotalCount and again for
            // every add after it.
            if (Items.Count >= TotalCount) OnEmployeeLoaded();
        }

        public void ResetState()
        {
            for (int i = 0; i < Count; i++)
            {
                // Each assignment that changes a value raises the employee's item event; the
                // collection event follows once, at the end.
                this[i].Aktiv = false;
                this[i].SetChecked(true);
                this[i].Visible = false;
            }
            OnEmployeeCollectionStateChange();
        }

        public void GetAndAddEmployee()
        {
            var dorveroParameter = this.LogicMivaTra.GetEmployeeList();
            // The first list entry is skipped below, so it is left out of the count.
            TotalCount = dorveroParameter.EmployeeItems.Count - 1;
            foreach (var employee in dorveroParameter.EmployeeItems)
            {
                if (employee == dorveroParameter.EmployeeItems[0])
                    continue;
                // Each add runs on a pool thread without waiting, so this returns before the
                // employees are present; the adds take turns.
                GetAndAddEmployee(employee.Initials);
            }
        }

        public async void GetAndAddEmployee(string initials)
        {
            // The lock on the collection is what serializes the queued adds; any other code
            // locking this collection waits as well.
            await System.Threading.Tasks.Task.Run(() => { lock (this) Add(initials); });
        }

        public void UpdateWhoIsOneline()
        {
            var time = DateTime.Now;
            var data = this.LogicMivaTra.WhoIsOnline();
            // A null result skips the loop. Each line holds the initials and an IP address,
            // separated by a comma.
            for (int i = 0; i < data?.Length; i++)
            {
                if (string.IsNullOrEmpty(data[i]))
                    continue;
                string[] colums = data[i].Split(',');
                var e = Get(colums[0].TrimEnd());
                if (e == null)
                    continue;
                e.Online = true;
                e.IpAdresse = colums[1].TrimEnd();
                // Stamped with the time read before the server call, so the offline pass below
                // skips everyone reported here.
                e.SetUpdateTime(time);
                OnEmployeeOnlineStateChange(e);
            }
            // Employees not stamped in this pass are marked offline and restamped, and each one
            // raises an online-state event.
            var _offlinePlanners = this.FindAll(x => x.UpdateTime < time);
            for (int i = 0; i < _offlinePlanners.Count; i++)
            {
                if (_offlinePlanners[i].UpdateTime.Equals(true))
                    continue;
                _offlinePlanners[i].Online = false;
                _offlinePlanners[i].SetUpdateTime(time);
                OnEmployeeOnlineStateChange(_offlinePlanners[i]);
            }
        }
        private async void WhoIsOnlineTimer_ElapsedAsync(object sender, ElapsedEventArgs e)
        {
            // With no listener attached, the server is not polled at all.
            if (EmployeeOnlineStateChange == null)
                return;
            await System.Threading.Tasks.Task.Run(() => UpdateWhoIsOneline());
        }
    }
}
