/*
 * Keeps the known dictionaries in a list looked up by code: a lookup returns the first entry whose
 * code matches exactly, or null when none does, and the validity check is just that lookup.
 */
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.CognitiveServices
{
    public class DictionaryCollection : List<Dictionary>
    {
        #region Constructor
        public DictionaryCollection() { }
        #endregion Constructor

        public string url
        {
            get
            {
                return "https://cgit.freedesktop.org/libreoffice/dictionaries/plain/";
            }
        }

        #region Public Method
        public Dictionary GetDictionaries(string code)
        {
            return (Find(x => x.Code == code));
        }

        public bool IsDictionarieValid(string code)
        {
            return GetDictionaries(code) != null;
        }

        /// <summary>
        /// A code that is already present is skipped and the first entry is kept; the inherited Add
        /// and AddRange take Dictionary objects directly and do no such check.
        /// </summary>
        public void Add(string code, string path, string filepath, string description)
        {
            if (Find(x => x.Code == code) != null)
                return;
            Add(new Dictionary(code, path, filepath, description));
        }
        #endregion Public Method
    }
}
