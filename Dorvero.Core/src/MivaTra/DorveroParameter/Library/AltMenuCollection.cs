/*
 * Stores one page's menu text lines, rebuilt from newline-separated text; each rebuild replaces
 * all lines and then raises AltMenuChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class AltMenuCollection : List<pAltMenuText>
    {
        public event EventHandler<EventArgs> AltMenuChanged;

        protected virtual void OnAltMenuChanged()
        {
            AltMenuChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Throws InvalidOperationException when the list is empty, for example after SetList got
        /// text with no non-empty lines.
        /// </summary>
        public pAltMenuText LoadForm => this.First();

        public void SetList(string text, int iPage)
        {
            Clear();
            foreach (var s in text.Split('\n'))
            {
                if (string.IsNullOrEmpty(s)) continue;
                var line = s;
                // Drops a trailing \r so that CRLF input yields the same lines as LF input.
                if (s[s.Length - 1] == '\r')
                {
                    line = s.Substring(0, s.Length - 1);
                }
                Add(new pAltMenuText(line, iPage));
            }
            OnAltMenuChanged();
        }
    }
}
