/*
 * Carries the new Color for a profile color change event.
 */
using Dorvero.Core.Constants.Library;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ProfileColorChangeEventArgs
    {
        public Color Color { get; private set; }
        public ProfileColorChangeEventArgs(Color color) : base()
        {
            Color = color;
        }
    }
}
