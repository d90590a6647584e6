/*
 * Parses one comma-separated line into a dictionary entry and builds its culture from the first
 * field.
 */
using System.Globalization;

namespace Dorvero.Core.Config.Library
{
  public class DictionaryItem
  {
    public DictionaryItem(string value)
    {
      // Expects at least four fields: code, path, file path and description.
      string[] x = value.Split(',');
      Code = x[0];
      Path = x[1];
      FilePath = x[2];
      Description = x[3];
      // The code doubles as the culture name, so "da-DK,..." gives the Danish culture; an unknown
      // name throws here.
      Culture = new CultureInfo(x[0]);
    }


    public string Code { get; }

    public string Path { get; }

    public string FilePath { get; }

    public string Description { get; }

    public CultureInfo Culture { get; }
  }
}
