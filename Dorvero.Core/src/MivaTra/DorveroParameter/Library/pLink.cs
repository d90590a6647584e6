/*
 * Wraps a single integer index that callers can read and change.
 */
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pLink
    {
        public int Index { get; set; }

        public pLink(int i)
        {
            Index = i;
        }
    }
}
