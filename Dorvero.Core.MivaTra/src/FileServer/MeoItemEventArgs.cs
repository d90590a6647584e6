namespace Dorvero.Core.MivaTra.FileServer
{
    /// <summary>
    /// Eventargs ved ændring af MeoItem
    /// </summary>
    public class MeoItemEventArgs
    {
        #region Constructors

        /// <summary>
        /// Initialisering af en instance af klassen
        /// </summary>
        /// <param name="item">Det tilføjede element</param>
        public MeoItemEventArgs(MeoItem item)
        {
            // Carries the item to listeners unchanged.
            Item = item;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Det tilføjede element
        /// </summary>
        public MeoItem Item { get; }
        #endregion
    }
}
