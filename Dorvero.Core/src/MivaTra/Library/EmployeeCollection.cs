/*
 * Keeps the employees known to the client, keyed by initials, and tracks which of them are active,
 * visible, checked and online. GetAndAddEmployee fetches the server's employee list and adds each
 * entry on a background task under a lock. Add(string) either reactivates a stored employee or
 * fetches a new one through LogicMivaTra and sets its visibility and work times. Add(Employee)
 * then stores it and raises the add events, and EmployeeLoaded fires once the active count reaches
 * TotalCount. A timer polls the server for who is online and raises one event for each employee it
 * stamps.
 */
using Dorvero.Core.MivaTra.Calendar;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace Dorvero.Core.MivaTra.Library
{
    public class EmployeeCollection : List<Employee>
    {
        private LogicMivaTra _logicMivaTra;
        private CapacityWorkTableCollection _capacityWorkTables;

        /// <summary>
        /// Created on first access with a 50-second interval and started by the constructor. Its
        /// handler skips the poll while EmployeeOnlineStateChange has no subscribers.
        /// </summary>
        private Timer _whoIsOnlineTimer;

        public EmployeeCollection(LogicMivaTra logicMivaTra) : this(null, logicMivaTra)
        {
        }

        /// <summary>
        /// With a null owner, every newly fetched employee starts visible.
        /// </summary>
        public EmployeeCollection(LogicCalendar owner, LogicMivaTra logicMivaTra)
        {
            Owner = owner;
            _logicMivaTra = logicMivaTra;

            _capacityWorkTables = new CapacityWorkTableCollection(logicMivaTra);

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
                    _whoIsOnlineTimer = new Timer()
                    {
                        Interval = 50_000,
                        Enabled = false
                    };

                    _whoIsOnlineTimer.Elapsed += WhoIsOnlineTimer_ElapsedAsync;
                }
                return _whoIsOnlineTimer;
            }
        }

        /// <summary>
        /// Compared with the active count after each add, so while it is 0 every add raises
        /// EmployeeLoaded.
        /// </summary>
        public int TotalCount { get; set; }

        public void SetChecked(string initials, bool state)
        {
            Employee item = Get(initials);

            // Returns early for unknown initials, and for an active employee already in the
            // requested state. An inactive employee is always updated and the change event is
            // raised.
            if (item == null || (item.Aktiv && item.Checked.Equals(state))) return;

            item.SetChecked(state);

            OnEmployeeCollectionStateChange();
        }

        public CapacityWorkTableCollection Capacitys
        {
            get { return _capacityWorkTables; }
        }

        public List<Employee> EmployeeOrderByList
        {
            get { return Items.OrderBy(x => x.Initials).ToList(); }
        }

        public List<Employee> Selected
        {
            get { return Items.FindAll(x => x.Checked.Equals(true)); }
        }

        public List<Employee> Items
        {
            // Holds active employees only. EmployeeOrderByList and Selected build on this, so
            // employees deactivated by ResetState stay stored but are not seen through these
            // views.
            get { return FindAll(x => x.Aktiv.Equals(true)); }
        }

        private LogicMivaTra LogicMivaTra
        {
            get { return _logicMivaTra; }
        }

        public LogicCalendar Owner { get; }

        public bool SingleChecked
        {
            get
            {
                // Counts visible, checked employees whether they are active or not. It is also
                // true when none is checked.
                return FindAll(x => x.Visible && x.Checked).Count <= 1;
            }
        }

        public Employee Get(string initials)
        {
            // An exact, case-sensitive match, returning null when no employee has these initials.
            return Find(x => x.Initials.Equals(initials));
        }

        public void Add(string initials)
        {
            // A stored employee is reactivated without a server call: it becomes active and
            // visible and both add events fire. Its checked state and work times stay as they
            // were.
            if (Get(initials) != null)
            {
                if (Get(initials).Aktiv.Equals(true)) return;

                Get(initials).Aktiv = true;
                Get(initials).Visible = true;
                OnEmployeeAdded(Get(initials));
                OnEmployeeCollectionStateChange();
                return;
            }

            Employee item = LogicMivaTra.GetEmployeeExtented(initials);
            if (Owner != null)
            {
                // An empty list in the owner's view settings shows everyone; otherwise only the
                // initials listed there start visible.
                if (Owner.CalendarLoadViewSettings.Employees.Count == 0)
                {
                    item.Visible = true;
                }
                else
                {
                    item.Visible = Owner.CalendarLoadViewSettings?.Employees.Find(x => x == initials) != null;
                }
            }
            else
            {
                item.Visible = true;
            }
            item.WorkTimeSpan = Capacitys.Get(item.Capacity);
            // Forwards this employee's state changes as the collection's EmployeeItemStateChange.
            // Only employees fetched here are subscribed.
            item.EmployeeItemStateChange += Employee_EmployeeItemStateChange;

            Add(item);
        }

        private void Employee_EmployeeItemStateChange(object sender, EmployeeItemStateChangeEventArgs e)
        {
            OnEmployeeItemStateChange(sender, e);
        }

        /// <summary>
        /// Hides List&lt;Employee&gt;.Add, so the duplicate check and the events apply only when
        /// called through an EmployeeCollection reference. For example, with TotalCount 12,
        /// EmployeeLoaded fires when the 12th active employee is added and again on every later
        /// add.
        /// </summary>
        public new void Add(Employee employee)
        {
            if (Find(x => x.Initials.Equals(employee.Initials)) != null) return;

            base.Add(employee);
            OnEmployeeAdded(employee);
            OnEmployeeCollectionStateChange();
            if (Items.Count >= TotalCount)
            {
                OnEmployeeLoaded();
            }
        }

        public void ResetState()
        {
            // Leaves every employee stored but inactive, checked and hidden, so Add(string) can
            // later reactivate them without a server call.
            for (int i = 0; i < Count; i++)
            {
                this[i].Aktiv = false;
                this[i].SetChecked(true);
                this[i].Visible = false;
            }
            OnEmployeeCollectionStateChange();
        }

        public void GetAndAddEmployee()
        {
            LogicDorveroParameter parameter = LogicMivaTra.GetEmployeeList();
            // The first entry is skipped below, so a list of 13 entries gives a TotalCount of 12.
            TotalCount = parameter.EmployeeItems.Count - 1;
            foreach (pEmployee item in parameter.EmployeeItems)
            {
                // Each remaining entry starts its own background add, so this method returns
                // before the employees are loaded.
                if (parameter.EmployeeItems[0] != item)
                    GetAndAddEmployee(item.Initials);
            }
        }

        public async void GetAndAddEmployee(string initials)
        {
            await Task.Run(() =>
            {
                // One employee at a time: the lookups share this list and the capacity table.
                lock (this) Add(initials);
            });
        }

        public void UpdateWhoIsOneline()
        {
            // Taken before the query and stamped on each employee seen online, so it also serves
            // as the cutoff for the offline pass below.
            DateTime time = DateTime.Now;
            string[] data = LogicMivaTra.WhoIsOnline();

            for (int i = 0; i < data?.Length; i++)
            {
                if (!string.IsNullOrEmpty(data[i]))
                {
                    // Each non-blank line is read as initials, a comma and the address, with
                    // trailing spaces trimmed from both parts.
                    string[] item = data[i].Split(',');
                    Employee user = Get(item[0].TrimEnd());

                    if (user != null)
                    {
                        user.Online = true;
                        user.IpAdresse = item[1].TrimEnd();
                        user.SetUpdateTime(time);
                        OnEmployeeOnlineStateChange(user);
                    }
                }
            }

            // Employees not stamped in this pass are marked offline and restamped, and the online
            // event is raised for each of them.
            List<Employee> offline = FindAll(x => x.UpdateTime < time);
            for (int i = 0; i < offline.Count; i++)
            {
                Employee item = offline[i];
                if (!item.UpdateTime.Equals(true))
                {
                    item.Online = false;
                    item.SetUpdateTime(time);
                    OnEmployeeOnlineStateChange(item);
                }
            }
        }

        private async void WhoIsOnlineTimer_ElapsedAsync(object sender, ElapsedEventArgs e)
        {
            if (EmployeeOnlineStateChange == null) return;

            await Task.Run(() =>
            {
                UpdateWhoIsOneline();
            });
        }
    }
}
