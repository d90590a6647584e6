/*
 * Holds a general message and a center message and notifies listeners each time either is set.
 * Each setter stores the value first and then calls its protected virtual raiser. The raiser wraps
 * the value in MessageEventArgs, so handlers reading the property already see the new text. Events
 * fire on every set, even when the value is unchanged, and are skipped when nobody subscribes.
 */
using System;

namespace Dorvero.Core.MivaTra.Notification
{
    public class Status
    {
        #region constructor
        public Status()
        { }
        #endregion

        #region event
        public event EventHandler<MessageEventArgs> MessageChanged;

        protected virtual void OnMessageChanged(string message)
        {
            this.MessageChanged?.Invoke(this, new MessageEventArgs(message));
        }
        public event EventHandler<MessageEventArgs> CenterMessageChanged;

        protected virtual void OnCenterMessageChanged(string message)
        {
            this.CenterMessageChanged?.Invoke(this, new MessageEventArgs(message));
        }

        #endregion
        #region public properties

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnMessageChanged(value);
            }
        }

        public string CenterMessage
        {
            get { return _centerMessage; }
            set
            {
                _centerMessage = value;
                OnCenterMessageChanged(value);
            }
        }
        #endregion

        #region private properties
        private string _message;
        private string _centerMessage;
        #endregion
    }
}
