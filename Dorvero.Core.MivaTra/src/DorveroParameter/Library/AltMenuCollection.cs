/*
 * Rebuilds a list of pAltMenuText entries from newline-separated text, all tagged with the same
 * page number, and raises AltMenuChanged once after each rebuild.
 */
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// AltMenu Collection
    /// </summary>
    public class AltMenuCollection : List<pAltMenuText>
    {
        /// <summary>
        /// AltMenuChanged Event
        /// </summary>
        public event System.EventHandler<System.EventArgs> AltMenuChanged;

        /// <summary>
        /// AltMenuChanged
        /// </summary>
        protected virtual void OnAltMenuChanged()
        {
            AltMenuChanged?.Invoke(this, new System.EventArgs());
        }

        /// <summary>
        /// SetList
        /// </summary>
        /// <param name="text"></param>
        /// <param name="iPage"></param>
        public void SetList(string text, int iPage)
        {
            // SetList replaces the contents rather than appending. Empty segments between
            // consecutive '\n' are skipped, but a line holding only '\r' still becomes an entry
            // with empty text.
            Clear();
            foreach (string item in text.Split('\n'))
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }

                string newItem = item;

                // A trailing carriage return is stripped, so CRLF text gives the same entries as
                // LF text: "A\r\nB" yields "A" and "B".
                if (item[item.Length - 1] == '\r')
                {
                    newItem = item.Substring(0, item.Length - 1);
                }
                Add(new pAltMenuText(newItem, iPage));
            }
            OnAltMenuChanged();
        }
    }
}
