/*
 * A list of structure items that ignores an added item whose EntryId is already present.
 */
using Dorvero.Core.MivaTra.DocumentStructure.Library;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.DocumentStructure
{
    public class DocumentStructureTreeViewItemCollection : List<StructureItem>
    {
        /// <summary>
        /// Because this hides List.Add instead of overriding it, calls through a
        /// List&lt;StructureItem&gt; reference skip the check.
        /// </summary>
        public new void Add(StructureItem item)
        {
            var ts = Find(x => x.EntryId == item.EntryId);
            if (ts is object)
                return;
            base.Add(item);
        }
    }
}
