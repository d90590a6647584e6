/*
 * List of DorveroItem. GetStartDate returns the earliest Start minus 30 days, and on an empty list
 * it throws InvalidOperationException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Dorvero.Core.Debugging;

namespace Dorvero.Core.MivaTra.Library
{
    public class DorveroItemCollection : List<DorveroItem>
    {
        public DateTime GetStartDate()
        {
            return this.Min(x => x.Start).AddDays(-30);
        }
    }
}
