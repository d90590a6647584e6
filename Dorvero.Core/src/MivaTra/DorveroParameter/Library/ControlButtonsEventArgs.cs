/*
 * Event data carrying one boolean state, set once in the constructor.
 */
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ControlButtonsEventArgs
    {
        public ControlButtonsEventArgs(bool state)
        {
            State = state;
        }

        public bool State { get; }
    }
}
