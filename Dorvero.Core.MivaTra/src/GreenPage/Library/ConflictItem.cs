/*
 * Wraps a single option item so it can be handed on as a conflict.
 */
namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    public class ConflictItem
    {
        public ConflictItem(GreenPageOptionItem item)
        {
            Item = item;
        }

        public GreenPageOptionItem Item { get; }
    }
}
