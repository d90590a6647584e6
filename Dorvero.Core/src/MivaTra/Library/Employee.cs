/*
 * Holds one employee's identity fields, status flags, IP address, update time and seven
 * WorkTimeSpan slots. Aktiv, Visible and SetChecked raise EmployeeItemStateChange, but only when
 * the value really changes. The other setters, Update and SetUpdateTime change state without any
 * event. Initials are fixed at construction and have no setter.
 */
using Dorvero.Core.Debugging;
using System;

namespace Dorvero.Core.MivaTra.Library
{
    public class Employee
    {
        private string _initials;
        private string _name;
        private string _email;
        private string _backup;
        private string _supersedBy;
        private string _capacity;

        private bool _aktiv;
        private bool _online;
        private string _ipAdresse;
        private bool _visible;
        private bool _checked;
        private DateTime _updateTime;

        public WorkTimeSpan[] WorkTimeSpan { get; set; }

        public event EventHandler<EmployeeItemStateChangeEventArgs> EmployeeItemStateChange;

        #region "Constructor Destructor"

        public Employee(string initials)
        {
            _initials = initials;
            _name = string.Empty;
            _email = string.Empty;
            _backup = string.Empty;
            _supersedBy = string.Empty;
            _capacity = string.Empty;
            _aktiv = false;
            // _checked starts true, but Checked reports false until Aktiv is set, because the
            // getter combines both flags.
            _checked = true;
            _ipAdresse = string.Empty;
            _updateTime = DateTime.Now;

            // There are seven entries, each null until assigned.
            WorkTimeSpan = new WorkTimeSpan[7];
        }

        #endregion "Constructor Destructor"

        #region "Property"

        protected virtual void OnEmployeeItemStateChange()
        {
            EmployeeItemStateChange?.Invoke(this, new EmployeeItemStateChangeEventArgs(this));
        }

        public string Initials
        {
            get
            {
                return _initials;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
            }
        }

        public string BackUp
        {
            get
            {
                return _backup;
            }
            set
            {
                _backup = value;
            }
        }

        public string SupersedBy
        {
            get
            {
                return _supersedBy;
            }
            set
            {
                _supersedBy = value;
            }
        }

        public string Capacity
        {
            get
            {
                return _capacity;
            }
            set
            {
                _capacity = value;
            }
        }

        public bool Aktiv
        {
            get
            {
                return _aktiv;
            }
            set
            {
                // Assigning the current value is a no-op and raises no event.
                if (_aktiv.Equals(value)) return;

                _aktiv = value;
                OnEmployeeItemStateChange();
            }
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                // Visible starts false, so the first assignment of true raises the event.
                if (_visible == value) return;
                _visible = value;

                OnEmployeeItemStateChange();
            }
        }

        public bool Checked
        {
            get
            {
                // For example, _checked true and _aktiv false yields false.
                return _checked && _aktiv;
            }
        }

        public bool Online
        {
            get
            {
                return _online;
            }
            set
            {
                _online = value;
            }
        }

        public string IpAdresse
        {
            get
            {
                return _ipAdresse;
            }
            set
            {
                _ipAdresse = value;
            }
        }

        public DateTime UpdateTime
        {
            get
            {
                return _updateTime;
            }
        }

        #endregion "Property"

        /// <summary>
        /// Copies the profile of another instance without raising events. Initials, Aktiv, Visible,
        /// IpAdresse, UpdateTime and WorkTimeSpan are left unchanged.
        /// </summary>
        public void Update(Employee employee)
        {
            _name = employee.Name;
            _email = employee.Email;
            _backup = employee.BackUp;
            _supersedBy = employee.SupersedBy;
            _capacity = employee.Capacity;
            // This reads the other employee's combined Checked, so if that employee is inactive
            // this instance's _checked becomes false.
            _checked = employee.Checked;
            _online = employee.Online;

        }

        public void SetChecked(bool @checked)
        {
            if (_checked.Equals(@checked)) return;

            _checked = @checked;
            OnEmployeeItemStateChange();
        }

        /// <summary>
        /// Sets the timestamp silently; it is internal, so only code in this assembly can move it.
        /// </summary>
        internal void SetUpdateTime(DateTime time)
        {
            _updateTime = time;
        }
    }
}
