/*
 * Event data carrying one CalendarItem, which is set at construction and read-only to subscribers.
 */
using Dorvero.Core.MivaTra.Calendar.Library;
using System;

namespace Dorvero.Core.MivaTra.Library
{
    public class CalendarItemEventArgs : EventArgs
    {
        public CalendarItem Item { get; private set; }

        public CalendarItemEventArgs(CalendarItem item)
        {
            Item = item;
        }
    }
}
