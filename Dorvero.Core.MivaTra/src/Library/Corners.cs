using System;

namespace Dorvero.Core.MivaTra.Library
{

    /// <summary>
    /// The direction in which a corner must be toogled if it is possible.
    /// </summary>
    [Flags]
    public enum Corners
    {
        /// <summary>
        /// Bits start at 1 &lt;&lt; 1, so the value 1 is never used. All is 30.
        /// </summary>
        None = 0,
        /// <summary>Toggle left top corner in the direction north-west.</summary>
        
        NorthWest = 1 << 1,
        /// <summary>Toggle right top corner in the direction north-east.</summary>

        NorthEast = 1 << 2,
        /// <summary>Toggle right bottom corner in the direction south-east.</summary>

        SouthEast = 1 << 3,
        /// <summary>Toggle the left bottom corner if it is possible in the direction south-west.</summary>

        SouthWest = 1 << 4,
        /// <summary>
        /// Composite values cover two corners on one side, e.g. North is 6.
        /// </summary>
        All = NorthWest | NorthEast | SouthEast | SouthWest,

        North = NorthWest | NorthEast,
        South = SouthEast | SouthWest,
        East = NorthEast | SouthEast,
        West = NorthWest | SouthWest
    }

}
