/*
 * Thrown by MERibbonTab.VaildSettings when the Outlook, user or profile settings, the server, the
 * company or the password are missing; the button handlers answer it with the settings window.
 */
using System;

namespace OutlookAddins
{
    public class MissingSettingException : Exception
    {
        public MissingSettingException(string message) : base(message)
        {
        }
    }
}
