/*
 * Event data for SelectedOptionUpdated, carrying the option just chosen, which may be null.
 */
using System;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    public class SelectedOptionEventArgs : EventArgs
    {
        public SelectedOptionEventArgs(GreenPageOptionItem item)
        {
            Item = item;
        }
        public GreenPageOptionItem Item { get; }
    }
}
