/*
 * Gathers DifferentField entries, each pairing a target ParameterField with a value; HasDifferent
 * turns true once one is added.
 */
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class DifferentCollection : List<DifferentField>
    {
        internal void Add(ParameterField destination, string value)
        {
            base.Add(new DifferentField(destination, value));
        }

        /// <summary>
        /// Has different
        /// </summary>
        public bool HasDifferent => this.Count > 0;
    }
}
