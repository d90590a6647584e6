/*
 * Wraps a StructureCollection reference as event data; the constructor sets it and the private
 * setter keeps callers from replacing it.
 */
using Dorvero.Core.MivaTra.DocumentStructure.Library;

namespace Dorvero.Core.MivaTra.DocumentStructure
{
    public class DocumentStructureEventArgs
    {
        public StructureCollection Structure { get; private set; }

        public DocumentStructureEventArgs(StructureCollection structure)
        {
            Structure = structure;
        }
    }
}
