/*
 * Wraps a single link index.
 */
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pLink
    {
        public pLink(int i)
        {
            Index = i;
        }

        public int Index { get; set; }
    }
}
