namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// ControlButtons EventArgs
    /// </summary>
    public class ControlButtonsEventArgs
    {
        /// <summary>
        /// ControlButtonsEventArgs Event
        /// </summary>
        public ControlButtonsEventArgs(bool state)
        {
            // The state is fixed when the object is created.
            State = state;
        }

        /// <summary>
        /// State
        /// </summary>
        public bool State { get; }
    }
}
