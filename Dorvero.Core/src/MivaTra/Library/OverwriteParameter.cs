/*
 * Overwrite flags; OverwriteAllowed (0x3) equals Create combined with Amend.
 */
using System;

namespace Dorvero.Core.MivaTra.Library
{
  [Flags]
  public enum OverwriteParameter
  {
    Note = 0,
    Create = 0x1,
    Amend = 0x2,
    OverwriteAllowed = 0x3,
    Ok = 0x4
  }
}
