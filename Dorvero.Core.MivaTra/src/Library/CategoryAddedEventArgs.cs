/*
 * Carries the category an added-category event reports, set once in the constructor.
 */
using Dorvero.Core.Debugging;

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
