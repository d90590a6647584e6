 namespace Dorvero.Core.MivaTra.Library
{
    /// <summary>
    /// The numeric values 0 and 10 are fixed explicitly.
    /// </summary>
    public enum SumbitType
    {
        /// <summary>
        /// The update file must be updated to server
        /// </summary>
        Update  = 0,
        /// <summary>
        /// The enquiry files must be updated to server
        /// </summary>
        Enqueries = 10
    }
}
