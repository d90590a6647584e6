/*
 * A plain list of GroupFilterItem, with no members beyond List's own.
 */
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.Library
{
    public class GroupFilterCollection : List<GroupFilterItem>
    {
        public GroupFilterCollection()
        {
        }
    }
}
