/*
 * Switches the GreenPage view between Kalkule and Input.
 */
namespace Dorvero.Core.MivaTra.GreenPage
{
  public enum DisplayMode
  {
    Kalkule,
    Input
  }

}
