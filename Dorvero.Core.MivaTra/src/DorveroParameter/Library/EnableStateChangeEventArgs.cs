namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// State can only be set inside this class, and the code shown sets it only in the constructor.
    /// </summary>
    public class EnableStateChangeEventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="state"></param>
        public EnableStateChangeEventArgs(bool state)
        {
            State = state;
        }

        /// <summary>
        /// State
        /// </summary>
        public bool State { get; private set; }
    }
}
