/*
 * One exclusion rule: a target line index, an active flag and the option indexes on that line that
 * it excludes. The string constructor reads the same "line(opt,...)" format that ExcludeCollection
 * uses, while the (index, active) constructor starts with an empty option list that the caller
 * fills. HasIndex is the membership test that the collection and page code use to match a rule
 * against a chosen option.
 */
using System.Collections.Generic;

using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    public class ExcludeItem
    {
        public ExcludeItem(string exclude)
        {
            if (string.IsNullOrEmpty(exclude))
                return;
            string[] excludes = exclude.Split(')');
            foreach (string ex in excludes)
            {
                if (string.IsNullOrEmpty(ex))
                    continue;
                string[] skydAndOptions = ex.Split('(');
                if (skydAndOptions.Length < 1)
                    continue;
                int index = Functions.GetIntValue(skydAndOptions[0], 0);
                bool aktiv = true;
                if (index < 0)
                {
                    index *= -1;
                    aktiv = false;
                }
                string[] options = skydAndOptions[1].Split(',');
                LineIndex = index;
                Aktiv = aktiv;
                Options = new List<int>();
                foreach (string option in options)
                {
                    if (string.IsNullOrEmpty(option))
                        continue;
                    Options.Add(Functions.GetIntValue(option, 0));
                }
            }
        }
        public ExcludeItem(int lindIndex, bool aktiv)
        {
            LineIndex = lindIndex;
            Aktiv = aktiv;
            Options = new List<int>();
        }
        public int LineIndex { get; }
        public bool Aktiv { get; }
        public List<int> Options { get; }
        /// <summary>
        /// Linear scan of Options; duplicates in the list make no difference to the result.
        /// </summary>
        public bool HasIndex(int index)
        {
            foreach (int item in Options)
            {
                if (item == index)
                    return true;
            }
            return false;
        }
    }
}
