/*
 * Wraps a ParameterMessage as event data; the constructor sets the message once and callers can
 * only read it.
 */
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;

namespace Dorvero.Core.Session
{
    public class WindowParameterMessageEventArgs : EventArgs
    {
        public ParameterMessage Message { get; private set; }

        public WindowParameterMessageEventArgs(ParameterMessage message)
        {
            Message = message;
        }
    }
}
