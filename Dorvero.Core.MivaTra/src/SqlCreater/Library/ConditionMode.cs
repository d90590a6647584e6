namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    /// <summary>
    /// Include or exclude a condition.
    /// </summary>
    public enum ConditionMode
    {
        /// <summary>
        /// Include
        /// </summary>
        Include,
        /// <summary>
        /// Exclude
        /// </summary>
        Exclude
    }
}
