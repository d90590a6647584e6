/*
 * Bit flags for the four corners, starting at 0x2, plus named combinations for all corners and for
 * each side.
 */
using System;

namespace Dorvero.Core.MivaTra.Library
{
  [Flags]
  public enum Corners
  {
    None = 0x0,
    NorthWest = 0x2,
    NorthEast = 0x4,
    SouthEast = 0x8,
    SouthWest = 0x10,
    /// <summary>
    /// All sums to 0x1E, combining every single-corner bit.
    /// </summary>
    All = NorthWest | NorthEast | SouthEast | SouthWest,
    North = NorthWest | NorthEast,
    South = SouthWest | SouthEast,
    East = NorthEast | SouthEast,
    West = NorthWest | SouthWest
  }
}
