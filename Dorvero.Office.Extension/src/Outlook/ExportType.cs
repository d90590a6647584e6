namespace Dorvero.Office.Extension.Outlook
{
    /// <summary>
    /// Version numbers written to the filed item's .meo (the values Dorvero.Outlook.Extension writes as literals).
    /// </summary>
    public enum ExportType
    {
        ExportWaitForImport = 2,
        ExportIncomingMail = 6,
        ExportSentMail = 7,
        ExportNone = 8
    }
}
