/*
 * Parses a config file into group, key and value lines. Blank lines and lines starting with # or
 * // are skipped. A [name] line sets the group for the lines after it, and lines before the first
 * group are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dorvero.Core.Constants;

namespace Dorvero.Core.Config.Library
{
  internal class ConfigCollection : List<ConfigLine>
  {
    private FileInfo _configFile;

    internal ConfigCollection(string file) : base()
    {
      Clear();

      if (!File.Exists(file))
      {
        throw new FileNotFoundException(file);
      }

      _configFile = new FileInfo(file);

      String[] list = File.ReadAllLines(ConfigFile.FullName, DorveroEncoding.EncodingCode);
      string group = string.Empty;

      foreach (string line in list)
      {
        if (string.IsNullOrEmpty(line) || (line[0] == '#') || (line[0] == '/' && line.Length > 1 && line[1] == '/'))
        {
          continue;
        }

        if ((line[0] == '[') && (line[line.Length - 1] == ']'))
        {
          group = line.Substring(1, line.Length - 2);
          continue;
        }

        if (string.IsNullOrEmpty(group))
        {
          continue;
        }

        // Splits at the first '=' and trims nothing. For example, "Port=80" gives key "Port" and
        // value "80", and "a=b=c" gives value "b=c". A line that starts with '=' or holds none is
        // skipped.
        int index = line.IndexOf('=');
        if (index <= 0)
        {
          continue;
        }

        string key = line.Substring(0, index);
        string valu = line.Substring(index + 1);

        Add(new ConfigLine(group, key, valu));
      }
    }

    #region Methods (3) 

    // Public Methods (3) 

    internal FileInfo ConfigFile
    {
      get { return _configFile; }
    }


    #endregion Methods 


    #region Operations (2) 

    // Internal Methods (2) 


    internal void Add(ConfigLine item)
    {
      // The constructor's Add calls bind to this method, so when a group and key repeat, the first
      // value read is kept.
      if (GetConfig(item.Group, item.Key) != null)
      {
        return;
      }

      base.Add(item);
    }

    internal List<ConfigLine> GetItemsByGroup(string group)
    {
      return this.FindAll(x => x.Group.Equals(group));
    }

    internal ConfigLine GetConfig(string group, string key)
    {
      return this.Find(x => x.Group.Equals(group) && x.Key.Equals(key));
    }

    #endregion Operations 
  }
}
