/*
 * Carries one ParameterMessage to event handlers as EventArgs; the constructor sets it, and
 * handlers can only read it.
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
            // Stored as given, with no null check.
            Message = message;
        }
    }

}
