/*
 * Event data raised when an option's Excluded flag changes, carrying that option and its new
 * state.
 */
using System;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    public class ExcludeStateEventArgs : EventArgs
    {
        public ExcludeStateEventArgs(GreenPageOptionItem optionItem, bool state)
        {
            OptionItem = optionItem;
            State = state;
        }
        public bool State { get; }
        public GreenPageOptionItem OptionItem { get; }
    }
}
