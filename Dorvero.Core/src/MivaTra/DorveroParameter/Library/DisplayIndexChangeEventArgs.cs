/*
 * Carries the new display index that a ParameterButton reports through its DisplayIndexChange
 * event.
 */
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class DisplayIndexChangeEventArgs : EventArgs
    {
        public DisplayIndexChangeEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }
}
