/*
 * A list of toolbar entries, looked up by exact, case-sensitive name.
 */
using System.Collections.Generic;

namespace Dorvero.Core.Config.Library
{
  public class ToolbarCollection : List<Toolbar>
  {
    public bool IsEnabled(string nameId)
    {
      Toolbar temp = Get(nameId);
      // An unknown name counts as enabled, so only listed entries can be hidden.
      if (temp == null)
      {
        return true;
      }
      return temp.Visible;
    }

    public Toolbar Get(string nameId)
    {
      return this.Find(x => x.NameId.Equals(nameId));
    }

    public int GetIndex(string nameId)
    {
      // Returns -1 when no entry has that name.
      return IndexOf(Get(nameId));
    }

  }
}
