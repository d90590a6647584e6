/*
 * Reads Page, SubPage and HelpPage from the first three array entries by direct index, so an array
 * shorter than three throws IndexOutOfRangeException.
 */
using Dorvero.Core.Constants;
using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pPage
    {
        public int Page { get; set; }

        public int SubPage { get; set; }

        public int HelpPage { get; set; }

        public pPage(String[] values)
        {
            Page = Functions.GetIntValue(values[0], 0);
            SubPage = Functions.GetIntValue(values[1], 0);
            HelpPage = Functions.GetIntValue(values[2], 0);
        }
    }
}
