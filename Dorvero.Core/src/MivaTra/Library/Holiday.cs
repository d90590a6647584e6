/*
 * An immutable holiday entry with a subject, a start date and an end date.
 */
using System;

namespace Dorvero.Core.MivaTra.Library
{
    public class Holiday
    {
        private DateTime _startDate;
        private DateTime _endDate;
        private string _subject;

        /// <summary>
        /// The dates are stored as given, with no check that the end date falls on or after the
        /// start date.
        /// </summary>
        public Holiday(string subject, DateTime startDate, DateTime endDate)
        {
            _startDate = startDate;
            _endDate = endDate;
            _subject = subject;
        }

        public DateTime StartDate { get { return _startDate; } }
        public DateTime EndDate { get { return _endDate; } }
        public string Subject { get { return _subject; } }
    }
}
