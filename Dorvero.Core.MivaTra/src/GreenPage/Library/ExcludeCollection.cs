using System;
using System.Collections.Generic;

using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    public class ExcludeCollection : List<ExcludeItem>
    {
        public ExcludeCollection(GreenPageOptionItem owner)
        {
            // A null owner is rejected, and the exception names "GreenPageOptionItem" as the
            // parameter.
            Owner = owner ?? throw new ArgumentNullException("GreenPageOptionItem");
        }
        public GreenPageOptionItem Owner { get; }
        public bool IsExcluded(int lineIndex, int optionIndex)
        {
            foreach (ExcludeItem excludeItem in this)
            {
                if (!excludeItem.Aktiv)
                    continue;
                if (excludeItem.LineIndex != lineIndex)
                    continue;
                if (excludeItem.Options.FindAll(x => x == optionIndex).Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Inactive rules get their minus sign back, so passing the result to Add(string) should
        /// restore the same active and inactive rules.
        /// </summary>
        public string ExcludedCode
        {
            get
            {
                string code = string.Empty;
                foreach (ExcludeItem excludeItem in this)
                {
                    if (!excludeItem.Aktiv)
                        code += "-";
                    code += $"{excludeItem.LineIndex}(";
                    int index = 0;
                    foreach (int optionIndex in excludeItem.Options)
                    {
                        if (index > 0)
                            code += ",";
                        code += $"{optionIndex}";
                        index++;
                    }
                    code += ")";
                }
                return code;
            }
        }
        public override string ToString() => base.ToString();
        /// <summary>
        /// Replaces the whole contents rather than appending, which is why the constructor of
        /// GreenPageOptionItem can pass its raw exclude text straight in. Splitting on ')' leaves a
        /// trailing empty piece that is skipped.
        /// </summary>
        public void Add(string exclude)
        {
            Clear();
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
                ExcludeItem excludeItem = new ExcludeItem(index, aktiv);
                foreach (string option in options)
                {
                    if (string.IsNullOrEmpty(option))
                        continue;
                    excludeItem.Options.Add(Functions.GetIntValue(option, 0));
                }
                // The call resolves to the inherited List.Add(ExcludeItem), not back into this
                // string overload.
                Add(excludeItem);
            }
        }
    }
}
