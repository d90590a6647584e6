/*
 * Carries the new dirty flag for Window.WindowDirtyStateChange, raised by the window's polling
 * timer only when the flag changes.
 */
using System;

namespace Dorvero.Core.Session
{
    public class WindowDirtyStateChangeEventArgs : EventArgs
    {
        #region Init
        public WindowDirtyStateChangeEventArgs(bool state)
        {
            State = state;
        }
        #endregion

        #region property
        public bool State { get; }
        #endregion
    }
}
