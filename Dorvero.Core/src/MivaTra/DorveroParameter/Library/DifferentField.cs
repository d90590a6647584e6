/*
 * Immutable pairing of a ParameterField with a string value; the constructor throws
 * ArgumentNullException for a null in either, so neither property is ever null.
 */
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class DifferentField
    {
        public DifferentField(ParameterField destination, string value)
        {
            Destination = destination ?? throw new ArgumentNullException(nameof(destination));
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public ParameterField Destination { get; }
        public string Value { get; }
    }
}
