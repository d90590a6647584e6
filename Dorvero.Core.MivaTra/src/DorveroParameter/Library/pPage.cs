using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// 1. page – nuber of page
    /// 2. subpage – number of subpage
    /// 3. help page
    /// </summary>
    public class pPage
    {
        public int Page { get; set; }
        public int SubPage { get; set; }
        public int HelpPage { get; set; }
        /// <summary>
        /// Needs three values. Text that does not parse becomes 0.
        /// </summary>
        public pPage(string[] values)
        {
            Page = Functions.GetIntValue(values[0], 0);
            SubPage = Functions.GetIntValue(values[1], 0);
            HelpPage = Functions.GetIntValue(values[2], 0);
        }
    }
}
