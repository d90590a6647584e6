/*
 * Event data holding the added DorveroCategory; this class does not derive from EventArgs.
 */
namespace Dorvero.Core.MivaTra.Library
{
    public class CategoryAddedEventArgs
    {
        public DorveroCategory Item { get; private set; }

        public CategoryAddedEventArgs(DorveroCategory item)
        {
            Item = item;
        }
    }
}
