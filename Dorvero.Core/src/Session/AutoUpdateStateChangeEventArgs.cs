/*
 * Event payload holding one boolean state, set once in the constructor and read-only afterwards.
 */
using System;

namespace Dorvero.Core.Session
{
    public class AutoUpdateStateChangeEventArgs : EventArgs
    {
        public AutoUpdateStateChangeEventArgs( bool state )
        {
            State = state;
        }

        public bool State { get; }
    }
}
