/*
 * Carries the new DisplayMode to handlers of a display-mode change notification.
 */
using System;

namespace Dorvero.Core.MivaTra.GreenPage
{
    public class DisplayModeEventArgs : EventArgs
    {
        public DisplayModeEventArgs(DisplayMode mode)
        {
            Mode = mode;
        }

        public DisplayMode Mode { get; }
    }
}
