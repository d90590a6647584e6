/*
 * Event payload bundling a priority, a parameter, a menu item and a sender identifier; the setters
 * are private, so all four are set only by the constructor and handlers see fixed values.
 */
using System;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;

namespace Dorvero.Core.Session
{
    public class CrossRoadEventArgs : System.EventArgs
    {
        public Priority Priority
        {
            get; private set;
        }

        public LogicDorveroParameter Parameter
        {
            get; private set;
        }

        public ParameterMenuItem DorveroItem
        {
            get; private set;
        }

        /// <summary>
        /// Stored exactly as passed, since the constructor does no null or empty check on this or
        /// the other arguments.
        /// </summary>
        public string SenderId
        {
            get; private set;
        }

        public CrossRoadEventArgs( Priority priority, LogicDorveroParameter parameter, ParameterMenuItem dorveroItem, string senderId )
        {
            this.Priority = priority;
            this.Parameter = parameter;
            this.DorveroItem = dorveroItem;
            this.SenderId = senderId;
        }
    }
}
