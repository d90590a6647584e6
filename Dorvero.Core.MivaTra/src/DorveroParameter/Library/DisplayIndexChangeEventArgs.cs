using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// DisplayIndexChange EventArgs
    /// </summary>
    public class DisplayIndexChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="index"></param>
        public DisplayIndexChangeEventArgs(int index)
        {
            // The index is fixed when the object is created.
            Index = index;
        }

        /// <summary>
        /// Index
        /// </summary>
        public int Index { get; }
    }
}
