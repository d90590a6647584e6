/*
 * Immutable pair of a lookup key and a file path.
 */
namespace Dorvero.Core.Config.Library
{
  public class Files
  {
    public Files(string key, string path)
    {
      Key = key;
      Path = path;
    }

    public string Key { get; }

    public string Path { get; }
  }
}
