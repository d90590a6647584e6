/*
 * Splits a string on pipes and parses the first field into Type and the second into Number,
 * ignoring any further fields. A missing field leaves its property at 0, so input "7" sets only
 * Type.
 */
using System.Linq;
using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pAutoLog
    {
        public int Type { get; private set; }

        public int Number { get; private set; }

        public pAutoLog(string value)
        {
            var split = value.Split('|');
            for (int i = 0; i < split.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        Type = Functions.GetIntValue(split[0], 0);
                        break;

                    case 1:
                        Number = Functions.GetIntValue(split[1], 0);
                        break;
                }
            }
        }
    }
}
