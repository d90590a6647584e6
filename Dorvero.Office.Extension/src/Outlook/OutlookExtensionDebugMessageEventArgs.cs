/*
 * Wraps a single message string that is set in the constructor and only read afterwards.
 */
namespace Dorvero.Office.Extension.Outlook
{
    public class OutlookExtensionDebugMessageEventArgs
    {
        public string Message { get; private set; }

        public OutlookExtensionDebugMessageEventArgs(string message)
        { 
            this.Message = message; 
        }
    }
}
