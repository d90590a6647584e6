/*
 * Provides working directories and creates each one on disk the first time it is read. GhostFolder
 * puts an optional DomainName subfolder under its base folder, so each domain gets its own folder.
 * The other three getters just ensure their fixed base folder exists. Every access re-checks the
 * file system.
 */
using System.IO;
using static Dorvero.Core.Constants.Folder;

namespace Dorvero.Core.Config.Library
{
  public class Path
  {

    #region Fields (1) 

    public string DomainName { get; set; } = string.Empty;
    #endregion Fields 

    #region Operations (2) 

    // Public Methods (2) 


    public Path()
    {
    }

    public DirectoryInfo GhostFolder
    {
      get
      {
        DirectoryInfo dir = new DirectoryInfo(MeraghostPath.FullName);
        if (!dir.Exists)
        {
          dir.Create();
        }

        // With no domain set, the base folder itself is returned.
        if (string.IsNullOrEmpty(DomainName))
        {
          return dir;
        }

        // For example, DomainName "x" gives the subfolder "x" under the ghost base path.
        dir = new DirectoryInfo(System.IO.Path.Combine(MeraghostPath.FullName, DomainName));
        if (!dir.Exists)
        {
          dir.Create();
        }

        return dir;
      }
    }

    public DirectoryInfo UdFolder
    {
      get
      {
        DirectoryInfo dir = new DirectoryInfo(MeraudPath.FullName);
        if (!dir.Exists)
        {
          dir.Create();
        }

        return dir;
      }
    }

    public DirectoryInfo IndFolder
    {
      get
      {
        DirectoryInfo dir = new DirectoryInfo(MeraindPath.FullName);
        if (!dir.Exists)
        {
          dir.Create();
        }

        return dir;
      }
    }

    public DirectoryInfo SavFolder
    {
      get
      {
        DirectoryInfo dir = new DirectoryInfo(MerasavPath.FullName);
        if (!dir.Exists)
        {
          dir.Create();
        }

        return dir;
      }
    }

    #endregion Operations 
  }
}
