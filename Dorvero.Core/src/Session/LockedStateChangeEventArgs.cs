/*
 * Event payload carrying one locked-state boolean, kept in a private field behind a getter-only
 * property so it cannot change after construction.
 */
using System;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;

namespace Dorvero.Core.Session
{
    public class LockedStateChangeEventArgs : System.EventArgs
    {
        bool _state;
        public bool State
        {
            get { return _state; }
        }
        public LockedStateChangeEventArgs( bool state )
        {
            _state = state;
        }
    }
}
