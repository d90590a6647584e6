/*
 * Event data that carries one integer, set at construction and read through Value.
 */
using Dorvero.Core.Communication;
using Dorvero.Core.Debugging;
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
