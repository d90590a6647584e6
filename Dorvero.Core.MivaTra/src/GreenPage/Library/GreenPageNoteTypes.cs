using Dorvero.Core.Constants;
using System;
using Dorvero.Core.MivaTra.Library;

namespace Dorvero.Core.MivaTra.GreenPage.Library {
    
    /// <summary>
    /// Note types for account postings
    /// </summary>
    [Flags]
    public enum GreenPageNoteTypes {
        /// <summary>
        /// No notes
        /// </summary>
        None = 0,
        /// <summary>
        /// Include notes for account spses
        /// </summary>
        Include = 1,
        /// <summary>
        /// Exclude note
        /// </summary>
        Exclude = 2,
        /// <summary>
        /// Included and exclude note
        /// </summary>
        IncludeAndExclude = 3
    }

}
