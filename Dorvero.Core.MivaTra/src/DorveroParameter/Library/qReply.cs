/*
 * Holds a question reply, a number, a button code and an identifier, built directly or parsed by
 * position. It formats the reply as one comma-separated string.
 */
using Dorvero.Core.Debugging;
using Dorvero.Core.Constants;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// send this to the form
    /// </summary>
    public class qReply
    {
        public int Number { get; set; }
        public int ButtonReply { get; set; }
        public string Identifier { get; set; }
        public string ReplyString
        {
            get
            {
                // For example, 5, 0 and "ABC" give "5,0,ABC". A null identifier gives "5,0,".
                return $"{Number},{ButtonReply},{Identifier}";
            }
        }
        Log debugLog = Log.GetInstance();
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
                        this.Number = Functions.GetIntValue(values[i], 0);
                        break;
                    case 1:
                        this.ButtonReply = Functions.GetIntValue(values[i], 0);
                        break;
                    case 2:
                        this.Identifier = values[i];
                        break;
                    // Values after the third are logged and dropped.
                    default:
                        debugLog.Message($"qReply switch({i}) is missing");
                        break;
                }
            }
        }
    }
}
