/*
 * Event data reporting a new visibility flag, fixed at construction.
 */
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class VisibleStateChangeEventArgs : EventArgs
    {
        public VisibleStateChangeEventArgs(bool visible) { Visible = visible; }
        public bool Visible { get; }
    }
}
