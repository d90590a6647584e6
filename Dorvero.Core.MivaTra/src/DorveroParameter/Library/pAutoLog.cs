/*
 * Wraps one auto-log value as a settable string.
 */
using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pAutoLog
    {
        public string Value { get; set; }
        public pAutoLog(string value)
        {
            Value = value;
        }
    }
}
