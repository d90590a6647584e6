/*
 * Event data holding one read-only flag, State, which is set in the constructor.
 */
using System;

namespace Dorvero.Core.Session
{
    public class LockedStateChangeEventArgs : EventArgs
    {
        private bool _state;

        public LockedStateChangeEventArgs(bool state) 
        {
            _state = state;
        }

        public bool State => _state;
    }
}
