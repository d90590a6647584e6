/*
 * Carries the WindowState assigned to a window; Window.State raises it on every assignment,
 * including one that repeats the current state.
 */
using Dorvero.Core.MivaTra.Library;
using System;

namespace Dorvero.Core.Session
{
    public class WindowStateChangeEventArgs : EventArgs
    {
        #region Init
        public WindowStateChangeEventArgs(WindowState state)
        {
            State = state;
        }
        #endregion

        #region property
        public WindowState State { get; }
        #endregion
    }

}
