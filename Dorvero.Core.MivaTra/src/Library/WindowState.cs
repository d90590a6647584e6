/*
 * Declares three window states a caller can request: show, hide or close.
 */
namespace Dorvero.Core.MivaTra.Library {
    public enum WindowState {
        Show,
        Hide,
        Close
    }
}
