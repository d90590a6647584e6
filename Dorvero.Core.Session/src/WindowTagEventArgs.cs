/*
 * Holds a read-only tag object; a plain class that does not derive from EventArgs.
 */
namespace Dorvero.Core.Session
{
    public class WindowTagEventArgs
    {
        public WindowTagEventArgs(object tag)
        {
            Tag = tag;
        }
        public object Tag { get; }
    }
}
