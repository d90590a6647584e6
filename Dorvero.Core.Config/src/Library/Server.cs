/*
 * Holds a path that only the constructor sets, since the setter is private.
 */
namespace Dorvero.Core.Config.Library
{
 public class Server
 {
  public string Path
  {
   get;
   private set;
  }

  public Server(string _path)
  {
   Path = _path;
  }
 }
}
