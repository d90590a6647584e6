/*
 * Stand-in for the Office shared library (Microsoft.Office.Core): the ribbon interfaces through which
 * Office (here the Outlook host program in stubs/) drives an add-in's ribbon, and the text encoding
 * that BrevFlet hands to Word.
 */
namespace Microsoft.Office.Core
{
    /// <summary>Implemented by the add-in: gives the ribbon XML for a ribbon id, or null.</summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>Implemented by the host and handed to the ribbon's onLoad callback.</summary>
    public interface IRibbonUI
    {
        /// <summary>Makes the host ask the callbacks for every control again.</summary>
        void Invalidate();
    }

    /// <summary>Implemented by the host: the control whose callback runs and the window it sits in.</summary>
    public interface IRibbonControl
    {
        string Id { get; }
        /// <summary>The Explorer or the Inspector that shows the control.</summary>
        object Context { get; }
    }

    public enum MsoEncoding
    {
        msoEncodingISO88591Latin1
    }
}
