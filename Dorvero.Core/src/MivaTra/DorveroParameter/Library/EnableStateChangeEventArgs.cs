/*
 * Carries the new enable state raised by EnableStateChange; unlike its sibling argument types, it
 * does not derive from EventArgs.
 */
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class EnableStateChangeEventArgs
    {
        public EnableStateChangeEventArgs(bool state)
        {
            State = state;
        }

        public bool State { get; private set; }
    }
}
