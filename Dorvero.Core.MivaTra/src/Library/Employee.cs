/*
 * Holds one employee's details and display state, and signals state changes through
 * EmployeeItemStateChange. The Aktiv and Visible setters and SetChecked raise that event only on
 * an actual change, and Checked reads true only while the employee is also active. Update copies
 * details from another instance without raising events. The online fields and UpdateTime are
 * written by the owning collection's who-is-online pass.
 */
using Dorvero.Core.Constants.Library;
using Dorvero.Core.MivaTra.Calendar.Library;
using System;

namespace Dorvero.Core.MivaTra.Library
{
    public class Employee
    {
        public WorkTimeSpan[] WorkTimeSpan { get; set; }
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

        public Employee(string initials)
        {
            _initials = initials;
            _name = string.Empty;
            _email = string.Empty;
            _backup = string.Empty;
            _supersedBy = string.Empty;
            _capacity = string.Empty;
            _aktiv = false;
            // Starts checked, but Checked still reads false until Aktiv is set.
            _checked = true;
            _ipAdresse = string.Empty;
            _updateTime = DateTime.Now;
            // Seven slots; EmployeeCollection replaces this array with the spans for the
            // employee's capacity.
            WorkTimeSpan = new WorkTimeSpan[7];
        }

        public event EventHandler<EmployeeItemStateChangeEventArgs> EmployeeItemStateChange;
        protected virtual void OnEmployeeItemStateChange()
        {
            EmployeeItemStateChange?.Invoke(this, new EmployeeItemStateChangeEventArgs(this));
        }

        public string Initials { get => _initials; }
        public string Name { get => _name; set => _name = value; }
        public string Email { get => _email; set => _email = value; }
        public string BackUp { get => _backup; set => _backup = value; }
        public string SupersedBy { get => _supersedBy; set => _supersedBy = value; }
        public string Capacity { get => _capacity; set => _capacity = value; }
        public bool Aktiv {
            get => _aktiv;
            set
            {
                if (_aktiv.Equals(value))
                    return;
                _aktiv = value;
                OnEmployeeItemStateChange();
            }
        }
        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnEmployeeItemStateChange();
                }
            }
        }

        /// <summary>
        /// Combines both flags, so an inactive employee never reads as checked, whatever SetChecked
        /// stored.
        /// </summary>
        public bool Checked { get => _checked && _aktiv; }
        public bool Online { get => _online; set => _online = value; }
        public string IpAdresse { get => _ipAdresse; set => _ipAdresse = value; }
        public DateTime UpdateTime { get => _updateTime; }

        /// <summary>
        /// Copies details only; Initials, Aktiv, Visible, IpAdresse, UpdateTime and WorkTimeSpan
        /// are kept. _checked takes the source's Checked, so copying from an inactive employee
        /// clears it. No event is raised.
        /// </summary>
        public void Update(Employee employee)
        {
            _name = employee.Name;
            _email = employee.Email;
            _backup = employee.BackUp;
            _supersedBy = employee.SupersedBy;
            _capacity = employee.Capacity;
            _checked = employee.Checked;
            _online = employee.Online;
        }
        public void SetChecked(bool @checked)
        {
            if (_checked.Equals(@checked))
                return;

            _checked = @checked;
            OnEmployeeItemStateChange();
        }

        /// <summary>
        /// Internal: set by code in this assembly, such as the online refresh in
        /// EmployeeCollection.
        /// </summary>
        internal void SetUpdateTime(DateTime time)
        {
            this._updateTime = time;
        }
    }

    public class EmployeeAddedEventArgs : EventArgs
    {
        private Employee _item;
        public EmployeeAddedEventArgs(Employee item)
        {
            _item = item;
        }
        public Employee Item { get => _item; }
    }
}
