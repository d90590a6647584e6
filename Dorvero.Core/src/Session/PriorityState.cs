/*
 * Two-valued show/hide state; Show is zero, so it is the default value.
 */
namespace Dorvero.Core.Session
{
    public enum PriorityState
    {
        Show = 0,
        Hide = 1
    }
}
