/*
 * The rest of LogicSynkronisering: the Outlook extension the constructor takes and LogicOutlook hands out.
 */
using Dorvero.Office.Extension.Outlook;

namespace Dorvero.Outlook.Synkronisering
{
    public partial class LogicSynkronisering
    {
        private readonly LogicOutlookExtension _logicOutlook;
    }
}
