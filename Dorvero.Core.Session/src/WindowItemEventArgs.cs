/*
 * Carries the window that WindowCollection.AktivWindowChange reports as becoming active.
 */
using System;

namespace Dorvero.Core.Session
{
    public class WindowItemEventArgs : EventArgs
    {
        public Window Window { get; private set; }
        public WindowItemEventArgs(Window window)
        {
            this.Window = window;
        }
    }
}
