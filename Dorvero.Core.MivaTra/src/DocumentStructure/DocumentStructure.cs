/*
 * Declares document structure display modes, date or reference, and node order options.
 */
using Dorvero.Core.MivaTra.DocumentStructure.Library;

namespace Dorvero.Core.MivaTra.DocumentStructure {

    public enum DocumentStructureDisplayMode{
        Date,
        Ref
    }

    public enum DocumentStructureNodeOrdre{
        AllNote,
        BelowSelected,
        RefOnly
    }

}
