/*
 * Field protection kinds, with Empty as -1 and KeyWord as 9.
 */
namespace Dorvero.Core.MivaTra.Library
{
  public enum ParameterFieldType
  {
    Empty = -0x1,
    Unprotected = 0x00,
    Protected = 0x01,
    ProtectedButUsed = 0x02,
    KeyWord = 0x09
  }
}
