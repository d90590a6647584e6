/*
 * Reads up to six special characters in fixed order through GetCharSet: page, split, line,
 * wildcard, CharX and language code.
 */
using Dorvero.Core.Constants;
using System.Linq;
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pChar
    {
        public char Page { get; private set; }
        public char Split { get; private set; }


        public char Line { get; private set; }

        public char WildCard { get; private set; }

        public char CharX { get; private set; }

        public char LanguageCode { get; private set; }

        /// <summary>
        /// Positions missing from a short array keep the default '\0' character. Values beyond the
        /// sixth are ignored without notice.
        /// </summary>
        public pChar(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        this.Page = Functions.GetCharSet(values[i]);
                        break;
                    case 1:
                        this.Split = Functions.GetCharSet(values[i]);
                        break;
                    case 2:
                        this.Line = Functions.GetCharSet(values[i]);
                        break;
                    case 3:
                        this.WildCard = Functions.GetCharSet(values[i]);
                        break;
                    case 4:
                        this.CharX = Functions.GetCharSet(values[i]);
                        break;
                    case 5:
                        this.LanguageCode = Functions.GetCharSet(values[i]);
                        break;
                }
            }
        }
    }
}
