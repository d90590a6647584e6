namespace Dorvero.Core.MivaTra.FileServer
{
    /// <summary>
    /// Carries the new status text to listeners.
    /// </summary>
    public class StatusTextChangeEventArgs 
    {
        /// <summary>
        /// Den opdaterede statustekst
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Initialiser en ny instance af klassen.
        /// </summary>
        /// <param name="text">Statustext</param>
        public StatusTextChangeEventArgs(string text)
        {
            Text = text;
        }


    }
}
