/*
 * Standard EventArgs subclass carrying a read-only Visible flag set by the constructor.
 */
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class VisibleStateChangeEventArgs : EventArgs
    {
        public bool Visible { get; }

        public VisibleStateChangeEventArgs(bool visible)
        {
            Visible = visible;
        }
    }
}
