/*
 * Carries a status text as event data, fixed at construction.
 */
namespace Dorvero.Core.MivaTra.FileServer
{
    public class StatusTextChangeEventArgs
    { 
        public string Text { get; private set; }

        public StatusTextChangeEventArgs(string text)
        { 
            Text = text; 
        }
    }
}
