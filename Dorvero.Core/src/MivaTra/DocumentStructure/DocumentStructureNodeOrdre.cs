/*
 * Options for which document structure nodes are included or ordered.
 */
namespace Dorvero.Core.MivaTra.DocumentStructure
{
  public enum DocumentStructureNodeOrdre
  {
    AllNote,
    BelowSelected,
    RefOnly
  }
}
