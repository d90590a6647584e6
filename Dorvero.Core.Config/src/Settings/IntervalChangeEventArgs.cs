/*
 * Event data carrying a single read-only integer interval set at construction.
 */
using System;

namespace Dorvero.Core.Config.Settings
{
    public class IntervalChangeEventArgs : EventArgs
    {
        public IntervalChangeEventArgs(int interval)
        {
            Interval = interval;
        }

        public int Interval { get; }
    }
}
