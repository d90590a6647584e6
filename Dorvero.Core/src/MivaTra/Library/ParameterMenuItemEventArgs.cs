/*
 * Carries one ParameterMenuItem set at construction. Unlike DisplayModeEventArgs, it does not
 * derive from EventArgs.
 */
namespace Dorvero.Core.MivaTra.Library
{
    public class ParameterMenuItemEventArgs
    {
        public ParameterMenuItemEventArgs(DorveroParameter.Library.ParameterMenuItem item)
        {
            this.Item = item;
        }

        public DorveroParameter.Library.ParameterMenuItem Item { get; }

    }
}
