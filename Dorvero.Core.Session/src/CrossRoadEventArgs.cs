/*
 * Event data that carries a Priority, its parameter, a menu item and a sender id. The values are
 * stored exactly as given, and the private setters keep handlers from replacing them.
 */
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;

namespace Dorvero.Core.Session
{
    public class CrossRoadEventArgs : EventArgs
    {
        public CrossRoadEventArgs(Priority priority, LogicDorveroParameter parameter, ParameterMenuItem dorveroItem, string senderId)
        {
            Priority = priority;
            Parameter = parameter;
            DorveroItem = dorveroItem;
            SenderId = senderId;
        }

        public Priority Priority { get; private set; }

        public LogicDorveroParameter Parameter { get; private set; }

        public ParameterMenuItem DorveroItem { get; private set; }

        public string SenderId { get; private set; }
    }
}
