/*
 * Holds switch values; the int and bool ones start at 0 and false except LGNB at 964 and FOSZ at
 * 8, and the background colour starts as Color(0, 128, 128).
 */
using Dorvero.Core.Constants.Library;

namespace Dorvero.Core.Config.Library
{
 public class Switches
 {
  public int MENU { get; set; }

  public bool MESU { get; set; }

  public bool OUTA { get; set; }

  public int PRSC { get; set; }

  public int LGNB { get; set; } = 964;

  public int FOSZ { get; set; } = 8;
  public Color DefaultBackGoundColor { get; set; } = new Color(0, 128, 128);

  public Switches()
  {
  }
 }
}
