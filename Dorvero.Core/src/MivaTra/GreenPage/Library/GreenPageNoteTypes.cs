/*
 * Implicit values 0 to 3, so IncludeAndExclude equals Include combined with Exclude.
 */
using System;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
  [Flags]
  public enum GreenPageNoteTypes
  {
    None,
    Include,
    Exclude,
    IncludeAndExclude
  }
}
