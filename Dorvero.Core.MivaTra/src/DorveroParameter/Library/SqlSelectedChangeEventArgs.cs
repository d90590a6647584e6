/*
 * Carries a single boolean state for an SQL selection change event.
 */
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class SqlSelectedChangeEventArgs
    {
        public bool State { get; private set; }
        public SqlSelectedChangeEventArgs(bool state) : base()
        {
            State = state;
        }
    }
}
