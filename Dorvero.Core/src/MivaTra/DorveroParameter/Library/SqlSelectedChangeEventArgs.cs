/*
 * Carries a single boolean State, set once at construction, to event handlers.
 */
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class SqlSelectedChangeEventArgs
    {
        public bool State { get; private set; }

        public SqlSelectedChangeEventArgs(bool state)
        {
            State = state;
        }
    }
}
