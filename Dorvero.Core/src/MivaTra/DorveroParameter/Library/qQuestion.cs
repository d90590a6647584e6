/*
 * Parses a positional string array into a question with a Number, Type, Identifier and message.
 * The message is stored raw and passed through Functions.ConvertDorveroString on every read, so
 * the text read back can differ from the text set. Entries past the fourth are logged, not thrown.
 */
using System.Linq;
using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class qQuestion
    {
        private string _message;

        private Log debugLog = Log.GetInstance();

        public int Number { get; set; }

        public int Type { get; set; }

        public string Identifier { get; set; }

        public string Message
        {
            get
            {
                // The conversion runs on each get, so repeated reads repeat the work, and a later
                // setter call shows up on the next read.
                return Functions.ConvertDorveroString(_message);
            }

            set
            {
                _message = value;
            }
        }

        public qQuestion(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        Number = Functions.GetIntValue(values[i], 0);
                        break;

                    case 1:
                        Type = Functions.GetIntValue(values[i], 0);
                        break;

                    case 2:
                        Identifier = values[i];
                        break;

                    case 3:
                        Message = values[i];
                        break;

                    default:
                        debugLog.Message(string.Format("qQuestion switch({0}) is missing", i));
                        break;
                }
            }
        }
    }
}
