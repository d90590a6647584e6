/*
 * Calendar state as bit flags: PreLoad | Reload combine to 3; Normal means no bits.
 */
using System;

namespace Dorvero.Core.Session
{
    [Flags]
    public enum ShowCalendarState
    {
        Normal = 0,
        PreLoad = 1,
        Reload = 2
    }
}
