/*
 * Holds the calendar view mode, the day count and a list of employee ids, defaulting to mode 3,
 * one day and an empty list. AddEmployees skips ids already present, but Employees exposes the
 * list itself, so a direct Add or Clear bypasses that check.
 */
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.Calendar.Library {
    
    public class CalendarLoadViewSettings {

        private int _displayMode;
        private int _dayCount;
        private List<String> _employees;

        public CalendarLoadViewSettings(){
            _displayMode = 3;
            _dayCount = 1;
            _employees = new List<string>();
        }

        public int DisplayMode {
            get => _displayMode;
            set => _displayMode = value;
        }

        public int DayCount {
            get => _dayCount;
            set => _dayCount = value;
        }

        public List<String> Employees => _employees;

        public void AddEmployees(string employee){
            if (Employees.Find(x => x.Equals(employee)) != null)
                return;
            Employees.Add(employee);
        }

    }
}
