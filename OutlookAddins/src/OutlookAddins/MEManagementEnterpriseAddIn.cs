/*
 * The add-in class, which Outlook's add-in loader creates with the Outlook Application it runs in.
 * It keeps that Application (read through Globals.MEManagementEnterpriseAddIn) and hands Outlook
 * the ribbon object, MERibbonTab, whose GetCustomUI and callbacks the ribbon XML names.
 */
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookAddins
{
    public class MEManagementEnterpriseAddIn
    {
        public MEManagementEnterpriseAddIn(Outlook.Application application)
        {
            this.Application = application;
            Globals.MEManagementEnterpriseAddIn = this;
        }

        public Outlook.Application Application { get; private set; }

        /// <summary>
        /// Outlook asks for the ribbon object once, when the add-in starts.
        /// </summary>
        public IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new MERibbonTab();
        }
    }

    internal static class Globals
    {
        internal static MEManagementEnterpriseAddIn MEManagementEnterpriseAddIn { get; set; }
    }
}
