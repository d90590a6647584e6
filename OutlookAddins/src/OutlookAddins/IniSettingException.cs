/*
 * Thrown by MERibbonTab.VaildSettings while no settings file has been chosen yet; the button
 * handlers answer it by returning.
 */
using System;

namespace OutlookAddins
{
    public class IniSettingException : Exception
    {
        public IniSettingException(string message) : base(message)
        {
        }
    }
}
