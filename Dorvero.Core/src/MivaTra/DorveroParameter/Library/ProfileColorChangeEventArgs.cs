/*
 * Carries a Color to event handlers; it is set once at construction and read-only outside the
 * class.
 */
using Dorvero.Core.Constants.Library;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ProfileColorChangeEventArgs
    {
        public Color Color { get; private set; }

        public ProfileColorChangeEventArgs(Color color)
        {
            Color = color;
        }
    }
}
