/*
 * Event data raised when an option's Included flag changes, carrying that option and its new
 * state.
 */
using System;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    public class IncludeStateEventArgs : EventArgs
    {
        public IncludeStateEventArgs(GreenPageOptionItem optionItem, bool state)
        {
            OptionItem = optionItem;
            State = state;
        }
        public GreenPageOptionItem OptionItem { get; }
        public bool State { get; }
    }
}
