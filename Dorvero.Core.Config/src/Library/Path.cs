/*
 * Gives the working folders, each read from Folder and created on disk when it does not yet exist.
 * Each getter checks and creates again on every access, so a folder deleted while running is
 * rebuilt on the next read. The ghost folder is the only one that depends on DomainName.
 */
using Dorvero.Core.Constants;
using Dorvero.Core.Constants.Library;
using System;
using System.IO;

namespace Dorvero.Core.Config.Library
{
 public class Path
 {
  public string DomainName { get; set; } = String.Empty;
  public Path()
  {
  }

  public DirectoryInfo GhostFolder
  {
   get
   {
    DirectoryInfo mghostDir = new DirectoryInfo(Folder.MeraghostPath.FullName);
    if (!mghostDir.Exists) mghostDir.Create();

    // With a DomainName such as "corp", the folder returned is a "corp" subfolder of MeraghostPath
    // rather than MeraghostPath itself; both are created.
    if (!string.IsNullOrEmpty(DomainName))
    {
     mghostDir = new DirectoryInfo(System.IO.Path.Combine(Folder.MeraghostPath.FullName, DomainName));
     if (!mghostDir.Exists) mghostDir.Create();
    }
    return mghostDir;
   }
  }

  public DirectoryInfo UdFolder
  {
   get
   {
    DirectoryInfo mudDir = new DirectoryInfo(Folder.MeraudPath.FullName);
    if (!mudDir.Exists) mudDir.Create();

    return mudDir;
   }
  }

  public DirectoryInfo IndFolder
  {
   get
   {
    DirectoryInfo mindDir = new DirectoryInfo(Folder.MeraindPath.FullName);
    if (!mindDir.Exists) mindDir.Create();

    return mindDir;
   }
  }

  public DirectoryInfo SavFolder
  {
   get
   {
    DirectoryInfo msavDir = new DirectoryInfo(Folder.MerasavPath.FullName);
    if (!msavDir.Exists) msavDir.Create();

    return msavDir;
   }
  }
 }
}
