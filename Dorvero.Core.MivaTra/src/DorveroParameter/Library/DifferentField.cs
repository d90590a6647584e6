/*
 * Immutable pairing of a ParameterField with a string value. Both are required: a null for either
 * throws ArgumentNullException at construction, while an empty string value is accepted.
 */
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class DifferentField
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="destination"></param>
        /// <param name="value"></param>
        public DifferentField(ParameterField destination, string value)
        {
            Destination = destination ?? throw new ArgumentNullException(nameof(destination));
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }
        /// <summary>
        /// Dest
        /// </summary>
        public ParameterField Destination { get; }

        /// <summary>
        /// NewValue
        /// </summary>
        public string Value { get; }


    }
}
