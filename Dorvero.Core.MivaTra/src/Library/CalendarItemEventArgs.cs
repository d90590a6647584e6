/*
 * Carries the calendar item an event is about, exposed read-only through Item.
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
