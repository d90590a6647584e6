/*
 * A list of Files that can be looked up by file name.
 */
using System.Collections.Generic;

namespace Dorvero.Core.Config.Library
{
  public class FileCollection : List<Files>
  {

    public Files Get(string name)
    {
      // Matches only the part before the first dot, so "config.xml" finds key "config"; returns
      // null if nothing matches.
      return this.Find(x => x.Key == name.Split('.')[0]);
    }
  }
}
