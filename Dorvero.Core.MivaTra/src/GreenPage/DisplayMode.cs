/*
 * Declares two display modes, Kalkule and Input, for the green page.
 */
namespace Dorvero.Core.MivaTra.GreenPage {

    public enum DisplayMode {
        Kalkule,
        Input
    }

}
