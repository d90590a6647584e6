/*
 * Builds a message record from positional values: three integer fields followed by text. StopError
 * reports whether the rollback field is set.
 */
using Dorvero.Core.Constants;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ParameterMessage
    {
        /// <summary>Not used</summary>
        public int ShortMessage { get; set; }
        /// <summary>Not used</summary>
        public int Coms { get; set; }
        public int Rollback { get; set; }
        private string _message;
        public string Message { get => _message; set
            {
                _message = value;
            }     
        }

        public ParameterMessage(string[] values)
        {
            for (int i = 0; i < values.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        this.ShortMessage = Functions.GetIntValue(values[i], 0);
                        break;
                    case 1:
                        this.Coms = Functions.GetIntValue(values[i], 0);
                        break;
                    case 2:
                        this.Rollback = Functions.GetIntValue(values[i], 0);
                        break;
                    case 3:
                        this.Message =  Functions.ConvertDorveroString(values[i]);
                        break;
                    // Every value after the fourth is converted and appended with a comma. For
                    // example, values "0","0","1","a","b" give Rollback 1 and Message "a,b".
                    default:
                        Message += $",{Functions.ConvertDorveroString(values[i])}";
                        break;
                }
            }
        }
        /// <summary>
        /// Any nonzero Rollback counts as a stop, negative values included.
        /// </summary>
        public bool StopError
        {
            get
            {
                if (Rollback != 0)
                    return true;
                return false;
            }
        }
    }
}
