/*
 * Chooses whether document structure displays by date or by reference.
 */
namespace Dorvero.Core.MivaTra.DocumentStructure
{
  public enum DocumentStructureDisplayMode
  {
    Date,
    Ref
  }
}
