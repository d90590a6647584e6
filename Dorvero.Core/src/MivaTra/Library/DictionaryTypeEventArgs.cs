/*
 * Event data carrying the DictionaryType that was just added to a DictionaryTypeCollection.
 */
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.Library
{
    public class DictionaryTypeEventArgs : EventArgs
    {
        public DictionaryTypeEventArgs(DictionaryType dictionary)
        {
            Dictionary = dictionary;
        }

        public DictionaryType Dictionary { get; }
    }
}
