/*
 * Carries one rejected word to MisspelledWord handlers: its text, its character offset in the
 * checked text and any suggestions.
 */
using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.CognitiveServices
{
    public class OnInCorrectWordFoundEventArgs
    {
        #region Constructor
        public OnInCorrectWordFoundEventArgs(string word, int index, IEnumerable<string> suggestions)
        {
            this.Word = word;
            this.Index = index;
            this.Suggestions = suggestions;
        }
        #endregion Constructor

        #region Property
        public string Word { get; }

        /// <summary>
        /// Offset in characters from the start of the checked text, taken from the regex match in
        /// SpellChecking.
        /// </summary>
        public int Index { get; }

        public IEnumerable<string> Suggestions { get; }
        #endregion Property
    }
}
