/*
 * Ordered list of GroupStructureItem entries, adding nothing to List<T>.
 */
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.GroupStructure.Library
{
    public class GroupStructureCollection : List<GroupStructureItem>
    {
    }
}
