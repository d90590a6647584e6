/*
 * Immutable carrier of one message string, used by Status change events.
 */
namespace Dorvero.Core.MivaTra.Notification {
    public class MessageEventArgs {

        public MessageEventArgs(string message) {
            this.Message = message;
        }

        public string Message {
            get;
        }
    }
}
