/*
 * Holds one StructureItem as event data, fixed at construction; the private setter keeps outside
 * code from replacing it.
 */
using Dorvero.Core.MivaTra.DocumentStructure.Library;

namespace Dorvero.Core.MivaTra.DocumentStructure
{
    public class DocumentStructureItemEventArgs
    {
        public StructureItem Item { get; private set; }

        public DocumentStructureItemEventArgs(StructureItem item)
        {
            Item = item;
        }
    }
}
