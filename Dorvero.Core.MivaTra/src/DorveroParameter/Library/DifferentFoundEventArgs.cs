/*
 * Event data that carries a DifferentCollection together with a Replace flag, both fixed at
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
