/*
 * Passes one integer value to event handlers; the value is fixed at construction.
 */
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class NumberOfScreensChangeEventArgs : EventArgs
    {
        public NumberOfScreensChangeEventArgs(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
