/*
 * The options of one line. Add re-creates each incoming option with this line as Owner, so the
 * stored instance is not the one passed in. GetFirstFree picks an alternative option that a rule
 * does not exclude, and IsSet finds the options whose rules exclude a given line and option pair.
 * GreenPageItem and GreenPageCollection use these two lookups in their conflict checks.
 */
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    public class GreenPageOptionItemCollection : List<GreenPageOptionItem>
    {
        public GreenPageOptionItemCollection(GreenPageItem owner)
        {
            Owner = owner ?? throw new System.ArgumentNullException("GreenPageItem");
        }
        public GreenPageItem Owner { get; }
        /// <summary>
        /// True when no option has a non-empty title.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return FindAll(x => !string.IsNullOrEmpty(x.Title)).Count == 0;
            }
        }
        public new void Add(GreenPageOptionItem item)
        {
            base.Add(new GreenPageOptionItem(Owner, item));
        }
        /// <summary>
        /// Walks the options in insertion order and returns the first one whose Index is absent
        /// from options; it returns null when every option is listed.
        /// </summary>
        public GreenPageOptionItem GetFirstFree(List<int> options)
        {
            for (int index = 0; index < Count; index++)
            {
                if (options.FindAll(x => x == this[index].Index).Count > 0)
                {
                    continue;
                }

                return this[index];
            }
            return null;
        }
        /// <summary>
        /// Uses Find, so only the first rule an option has for lineIndex is checked; a later rule
        /// for the same line is ignored.
        /// </summary>
        public List<GreenPageOptionItem> IsSet(int lineIndex, int optionIndex)
        {
            List<GreenPageOptionItem> result = new List<GreenPageOptionItem>();
            foreach (GreenPageOptionItem optionItemig in this)
            {
                var ex = optionItemig.Excludes.Find(x => x.LineIndex == lineIndex);
                if (ex == null)
                {
                    continue;
                }

                var list = ex.Options.FindAll(x => x == optionIndex);
                if (list.Count == 0)
                {
                    continue;
                }
                result.Add(optionItemig);
            }
            return result;
        }
    }
}
