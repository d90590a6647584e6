/*
 * Declares a show/hide priority state and a combinable set of calendar display flags.
 */
using System;

namespace Dorvero.Core.Session
{
    public enum PriorityState
    {
        Show,
        Hide
    }

    [Flags]
    public enum ShowCalendarState
    {
        Normal = 0,
        PreLoad = 1,
        Reload = 2,
    }
}
