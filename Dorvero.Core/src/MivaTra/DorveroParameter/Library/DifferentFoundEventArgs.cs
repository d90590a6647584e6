/*
 * Passes a DifferentCollection and a replace flag to event handlers; both are fixed at
 * construction and read-only.
 */
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class DifferentFoundEventArgs : EventArgs
    {
        public DifferentFoundEventArgs(DifferentCollection fields, bool replace)
        {
            Fields = fields;
            Replace = replace;
        }

        public DifferentCollection Fields { get; }

        public bool Replace { get; }
    }
}
