/*
 * Parses a single integer condition code from text with GetIntValue.
 */
using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pCond
    {
        public int Condition;
        public pCond(string p)
        {
            Condition = Functions.GetIntValue(p, 0);
        }
    }
}
