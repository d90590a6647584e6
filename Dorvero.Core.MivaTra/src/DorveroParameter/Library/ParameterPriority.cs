/*
 * Holds a priority number and its converted description, parsed from the first two values.
 */
using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ParameterPriority
    {
        public int Number { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// Needs at least two values; indexing a shorter array throws.
        /// </summary>
        public ParameterPriority(string[] values)
        {
            Number = Functions.GetIntValue(values[0], 0);
            Description = Functions.ConvertDorveroString(values[1]);
        }
    }
}
