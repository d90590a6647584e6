/*
 * Lists window states with implicit values: Show 0, Hide 1, Close 2.
 */
namespace Dorvero.Core.MivaTra.Library
{
    public enum WindowState
    {
        Show,
        Hide,
        Close
    }
}
