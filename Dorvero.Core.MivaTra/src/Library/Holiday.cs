/*
 * Immutable holiday entry: a subject with start and end dates, all fixed in the constructor and
 * exposed through read-only properties.
 */
using System;

namespace Dorvero.Core.MivaTra.Library
{
    public class Holiday
    {
        private DateTime _startDate;
        private DateTime _endDate;
        private string _subject;

        public Holiday(string subject, DateTime startDate, DateTime endDate)
        {
            _startDate = startDate;
            _endDate = endDate;
            _subject = subject;
        }
        public DateTime StartDate { get => _startDate; }
        public DateTime EndDate { get => _endDate; }
        public string Subject { get => _subject; }
    }
}
