/*
 * Event argument that carries one DisplayMode value, set at construction and read-only through
 * Mode.
 */
using System;
using Dorvero.Core.MivaTra.Library;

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
