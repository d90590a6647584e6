/*
 * Holds a reply as Number, ButtonReply and Identifier, built either from values directly or from a
 * positional string array. ReplyString joins the three with commas in the same order the array
 * constructor reads them, so 4, 1 and "OK" give "4,1,OK".
 */
using System.Linq;
using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class qReply
    {
        private Log debugLog = Log.GetInstance();

        public int Number { get; set; }

        public int ButtonReply { get; set; }

        public string Identifier { get; set; }

        public string ReplyString
        {
            get
            {
                // An Identifier containing a comma is written unescaped, so splitting the result
                // on commas yields more than three parts; a null Identifier becomes empty text.
                return string.Format("{0},{1},{2}", Number, ButtonReply, Identifier);
            }
        }

        public qReply(int number, int buttonReply, string identifier)
        {
            Number = number;
            ButtonReply = buttonReply;
            Identifier = identifier;
        }

        public qReply(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        Number = Functions.GetIntValue(values[i], 0);
                        break;

                    case 1:
                        ButtonReply = Functions.GetIntValue(values[i], 0);
                        break;

                    case 2:
                        Identifier = values[i];
                        break;

                    default:
                        // Entries past the third are written to the shared Log and otherwise
                        // ignored.
                        debugLog.Message(string.Format("qReply switch({0}) is missing", i));
                        break;
                }
            }
        }
    }
}
