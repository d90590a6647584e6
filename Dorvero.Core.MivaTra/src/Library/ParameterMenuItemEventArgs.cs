/*
 * Carries one ParameterMenuItem to handlers of a menu-item event; unlike DisplayModeEventArgs, it
 * does not derive from EventArgs.
 */
using Dorvero.Core.MivaTra.DorveroParameter.Library;

namespace Dorvero.Core.MivaTra.Library
{
    public class ParameterMenuItemEventArgs
    {
        public ParameterMenuItemEventArgs(ParameterMenuItem item)
        {
            Item = item;
        }

        public ParameterMenuItem Item { get; }
    }
}
