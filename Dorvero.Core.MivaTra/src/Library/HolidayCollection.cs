/*
 * Collects holidays read from the calendar parameter records that GetComparyKalanderById returns,
 * and answers which holiday, if any, covers a date. GetHoliday fetches the records for ids 0 and
 * 32 through LogicMivaTra and turns each block of five fields into a Holiday. It adds each one
 * through Add, which skips repeats and raises HolidayItemAdded for every new entry.
 */
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.Debugging;
using System;
using System.Collections.Generic;
using static Dorvero.Core.Constants.Functions;

namespace Dorvero.Core.MivaTra.Library {
    public class HolidayCollection : List<Holiday> {
        private LogicMivaTra _mivaTra;
        private Log Debuglog { get; } = Log.GetInstance();
        public event EventHandler<HolidayItemAddedEventArgs> HolidayItemAdded;
        protected void OnHolidayItemAdded(Holiday item) {
            this.HolidayItemAdded?.Invoke(this, new HolidayItemAddedEventArgs(item));
        }
        public HolidayCollection(LogicMivaTra mivaTra) {
            // A null LogicMivaTra throws ArgumentNullException at construction, so GetHoliday can
            // call MivaTra without a null check.
            _mivaTra = mivaTra ?? throw new ArgumentNullException("LogicMivaTra");
        }
        public LogicMivaTra MivaTra {
            get {
                return _mivaTra;
            }
        }
        public new void Add(Holiday item) {
            // Duplicates are judged by Holiday.Equals, and a repeat is dropped without raising the
            // event.
            if (Find(x => x.Equals(item)) != null) { return; }
            base.Add(item);
            OnHolidayItemAdded(item);
        }
        public Holiday ByDate(DateTime date) {
            // Returns the first holiday in list order whose range covers the date, or null if none
            // does; the start is compared by date only.
            return Find(holiday => holiday.StartDate.Date <= date.Date && holiday.EndDate >= date.Date);
        }

        public void GetHoliday() {
            Debuglog.Message("#GetHoliday");
            int infoId = 0;
            do {
                LogicDorveroParameter dorveroParameter = MivaTra.GetComparyKalanderById(infoId);
                // Fields come in blocks of five: fields i and i+1 give the start through
                // ConvertDorveroDateTime, i+2 and i+3 give the end, and i+4 is the first Holiday
                // argument. An empty first field ends the record.
                for (int i = 0; i < dorveroParameter.AktivUnit.Fields.Count; i += 5) {
                    if (string.IsNullOrEmpty(dorveroParameter.AktivUnit.Fields[i].Value)) {
                        break;
                    }
                    Add(new Holiday(dorveroParameter.AktivUnit.Fields[i + 4].Value,
                                    ConvertDorveroDateTime(dorveroParameter.AktivUnit.Fields[i].Value,
                                                        dorveroParameter.AktivUnit.Fields[i + 1].Value),
                                    ConvertDorveroDateTime(dorveroParameter.AktivUnit.Fields[i + 2].Value,
                                                        dorveroParameter.AktivUnit.Fields[i + 3].Value)));
                }
                // The first pass reads id 0, then continue restarts the loop for id 32; after that
                // pass the loop breaks, so exactly two records are read.
                if (infoId.Equals(0)) {
                    infoId = 32;
                    continue;
                }
                break;
            } while (true);
        }
    }
    public class HolidayItemAddedEventArgs : EventArgs {
        private Holiday _item;

        public HolidayItemAddedEventArgs(Holiday item) {
            _item = item;
        }
        public Holiday Item {
            get {
                return _item;
            }
        }
    }
}
