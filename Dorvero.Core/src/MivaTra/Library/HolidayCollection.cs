/*
 * Holds company holidays read from the server through LogicMivaTra, ignoring duplicates and
 * raising HolidayItemAdded for each new one. GetHoliday makes two calendar requests of 32 slots
 * each and turns each filled slot into a Holiday, and ByDate then finds the holiday covering a
 * given day.
 */
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.DorveroParameter;
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.Library
{
    public class HolidayCollection : List<Holiday>
    {
        private LogicMivaTra _mivaTra;

        public event EventHandler<HolidayItemAddedEventArgs> HolidayItemAdded;

        protected void OnHolidayItemAdded(Holiday item)
        {
            HolidayItemAdded?.Invoke(this, new HolidayItemAddedEventArgs(item));
        }

        private Log Debuglog { get; } = Log.GetInstance();

        public HolidayCollection(LogicMivaTra mivaTra)
        {
            _mivaTra = mivaTra ?? throw new ArgumentNullException("LogicMivaTra");
        }

        public LogicMivaTra MivaTra
        {
            get { return _mivaTra; }
        }

        public new void Add(Holiday item)
        {
            // A holiday with the same start, end and subject as a stored one is ignored, and no
            // event is raised.
            if (Find(x => x.StartDate == item.StartDate && x.EndDate == item.EndDate && x.Subject == item.Subject) != null) return;

            base.Add(item);
            OnHolidayItemAdded(item);
        }

        public Holiday ByDate(DateTime date)
        {
            // The argument is cut to midnight but EndDate is not, so an end at any time of a day
            // still covers that day.
            return Find(holiday => holiday.StartDate.Date <= date.Date && holiday.EndDate >= date.Date);
        }

        public void GetHoliday()
        {
            Debuglog.Message("#GetHoliday");
            int index = 0;
            while (true)
            {
                LogicDorveroParameter parameter = MivaTra.GetComparyKalanderById(index);
                // Each slot is five fields in request order: start date, start time, end date, end
                // time and the subject passed first. The first slot with an empty start date ends
                // the pass.
                for (int i = 0; i < parameter.AktivUnit.Fields.Count; i += 5)
                {
                    if (string.IsNullOrEmpty(parameter.AktivUnit.Fields[i].Value)) break;

                    Add(new Holiday(parameter.AktivUnit.Fields[i + 4].Value,
                        Core.Constants.Functions.ConvertDorveroDateTime(parameter.AktivUnit.Fields[i].Value, parameter.AktivUnit.Fields[i + 1].Value),
                        Core.Constants.Functions.ConvertDorveroDateTime(parameter.AktivUnit.Fields[i + 2].Value, parameter.AktivUnit.Fields[i + 3].Value)));
                }

                // The first pass reads slots 0 to 31. The index is then set to 32 for a second
                // pass, after which the loop stops.
                if (!index.Equals(0)) break;

                index = 32;
            }
        }
    }
}
