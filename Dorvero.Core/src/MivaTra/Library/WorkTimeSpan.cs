/*
 * Working-time window for one weekday. The day is fixed at construction, while the start and end
 * times can be changed.
 */
using System;

namespace Dorvero.Core.MivaTra.Library
{
    public class WorkTimeSpan
    {
        private DayOfWeek _dayOfWeek;
        private TimeSpan _startTime;
        private TimeSpan _endTime;

        /// <summary>
        /// Leaves DayOfWeek at Sunday, the enum default, and both times at zero.
        /// </summary>
        public WorkTimeSpan() { }
        public WorkTimeSpan(DayOfWeek day, TimeSpan startTime, TimeSpan endTime) : this()
        {
            _dayOfWeek = day;
            _startTime = startTime;
            _endTime = endTime;
        }

        public TimeSpan StartTime { get => _startTime; set => _startTime = value; }
        public TimeSpan EndTime { get => _endTime; set => _endTime = value; }
        public DayOfWeek DayOfWeek => _dayOfWeek;


    }
}
