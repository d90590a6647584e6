namespace Dorvero.Core.MivaTra.Library
{

    /// <summary>
    /// Option for changins pages in an interactive program
    /// </summary>
    public enum ParameterPageType
    {
        /// <summary>
        /// no Option
        /// </summary>
        None = -1,
        /// <summary>
        /// Go to the previous page
        /// </summary>
        PreviousPage = 0,

        /// <summary>
        /// Go to the next page
        /// </summary>
        NextPage = 1,

        /// <summary>
        /// Go to the previous subpage. This must be supported by the page sequence.
        /// </summary>
        PreviousSubPage = 2,

        /// <summary>
        /// Go to the next subpage. This must be supported by the page sequence.
        /// </summary>
        NextSubPage = 3,

        /// <summary>
        /// Refresh the current page
        /// </summary>
        Refresh = 4
    }

}
