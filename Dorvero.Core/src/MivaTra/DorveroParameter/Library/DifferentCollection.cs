/*
 * List of field/value pairs; HasDifferent is true as soon as one entry exists.
 */
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class DifferentCollection : List<DifferentField>
    {
        /// <summary>
        /// Throws ArgumentNullException for a null field or value, through the DifferentField
        /// constructor.
        /// </summary>
        internal void Add(ParameterField destination, string value)
        {
            Add(new DifferentField(destination, value));
            
        }
        public bool HasDifferent
        {
            get
            {
                return Count > 0;
            }
        }
    }
}
