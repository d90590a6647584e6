/*
 * Reads two integers by position: X from the first value and Y from the second. Missing values
 * leave 0 and extra values are ignored.
 */
using Dorvero.Core.Constants;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// 6.1.19	MEBI  value – Minimum amount of info per reply
    ///     1 3        Minimum data value
    /// </summary>
    public class pMebi
    {
        public int X;
        public int Y;
        public pMebi(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        X = Functions.GetIntValue(values[i], 0);
                        break;
                    case 1:
                        Y = Functions.GetIntValue(values[i], 0);
                        break;
                }
            }
        }
    }
}
