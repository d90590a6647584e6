using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    /// <summary>
    /// Einzel Funktion
    /// </summary>
    public class FunctionItemCollection : List<FunctionItem>
    {
        /// <summary>
        /// Sucht nach einen realen Key
        /// </summary>
        /// <param name="key">Key wonach gesucht ist</param>
        /// <returns>Der gefundene Eintrag oder Null</returns>
        public FunctionItem GetRealValueKey(string key)
        {
            // Uses ordinal string equality, so the key must match Key0 exactly, including case and
            // padding. The first match wins.
            return this.Find(x => x.Key0 == key);
        }
        /// <summary>
        /// Gebe Item ab
        /// </summary>
        public string GetConForDefaultValue(string key)
        {
            // Maps a Key1 value back to its Key0. An unknown key gives an empty string rather than
            // null, so callers can concatenate without a check.
            var result = this.Find(x => x.Key1 == key);
            return result == null ? string.Empty : result.Key0;
        }
    }
}
