/*
 * Reads X and Y integers from the first two entries of a string array and ignores further entries.
 * A missing entry leaves its coordinate at 0, so a one-element array sets only X.
 */
using System.Linq;
using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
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
