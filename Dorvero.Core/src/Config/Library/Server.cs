/*
 * Wraps a single server path that is set once at construction.
 */
namespace Dorvero.Core.Config.Library
{
    public class Server
    {
      public Server(string _path)
        {
        Path = _path;
        }


      public string Path { get; private set; }
    }
}
