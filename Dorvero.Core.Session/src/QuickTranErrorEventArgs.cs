/*
 * Error data for QuickTranError: a number, a type and a message, set in the constructor and
 * read-only to handlers.
 */
using System;

namespace Dorvero.Core.Session
{
    public class QuickTranErrorEventArgs : EventArgs
    {
        public int ErrorNo { get; private set; }

        public int ErrorType { get; private set; }

        public string ErrorMsg { get; private set; }

        public QuickTranErrorEventArgs(int errorNo, int errorType, string errorMsg)
        {
            ErrorNo = errorNo;
            ErrorType = errorType;
            ErrorMsg = errorMsg;
        }
    }
}
