/*
 * One toolbar entry with a name and a visibility flag.
 */
namespace Dorvero.Core.Config.Library
{
  public class Toolbar
  {
    public Toolbar(string Name, int Value)
    {
      NameId = Name;
      Visible = false;
      // Only a value of exactly 1 makes the entry visible; any other number hides it.
      if (Value == 1)
      {
        Visible = true;
      }
    }

    public string NameId { get; private set; }

    public bool Visible { get; private set; }
  }
}
