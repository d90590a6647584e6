/*
 * Bundles settings switches with defaults; several setters are internal, so only this assembly can
 * change them.
 */
using Dorvero.Core.Constants.Library;

namespace Dorvero.Core.Config.Library
{
  public class Switches
  {

    #region Fields (21) 

    public int MENU { get; set; }

    public bool MESU { get; set; }

    public bool MLSA { get; set; }

    public bool OUTA { get; internal set; }

    public int PRSC { get; internal set; }

    public int ROCE { get; internal set; }

    public int PLAN { get; internal set; }

    public int DISB { get; internal set; }

    /// <summary>
    /// Defaults to 964 until it is assigned.
    /// </summary>
    public int LGNB { get; set; } = 964;

    public int FOSZ { get; set; } = 8;

    /// <summary>
    /// Default background colour with components 0, 128, 128.
    /// </summary>
    public Color DefaultBackGoundColor { get; set; } = new Color(0, 128, 128);
    #endregion Fields 

  }
}
