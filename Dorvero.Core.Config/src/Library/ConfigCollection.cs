/*
 * Reads a grouped key-value text file into a list of group, key and value entries. Lines are read
 * with DorveroEncoding.EncodingCode; blank lines and lines starting with '#' or '//' are skipped, a
 * bracketed line sets the current group, and later key=value lines are filed under it. Entries are
 * looked up by group or by group and key.
 */
using Dorvero.Core.Constants;
using System;
using System.Collections.Generic;
using System.IO;

namespace Dorvero.Core.Config.Library
{
 #region ConfigCollection

 internal class ConfigCollection : List<ConfigLine>
 {
  internal ConfigCollection(String file)
  {
   Clear();

   // Fails before anything is read, so an instance always has a ConfigFile.
   if (!File.Exists(file)) throw new FileNotFoundException(file);

   _configFile = new FileInfo(file);

   string[] lines = File.ReadAllLines(ConfigFile.FullName, DorveroEncoding.EncodingCode);
   // Starts empty, so key-value lines before the first bracketed group are dropped.
   string group = string.Empty;

   foreach (string line in lines)
   {
    // skip empty lines
    if (string.IsNullOrEmpty(line)) { continue; }

    // skip comments
    if (line[0] == '#') { continue; }

    // skip comments
    if (line.Length > 1 && line[0] == '/' && line[1] == '/') { continue; }

    // get the group
    if (line[0] == '[' && line[line.Length - 1] == ']')
    { group = line.Substring(1, line.Length - 2); }
    else
    {
     if (string.IsNullOrEmpty(group)) { continue; }
     int indexOfEquals = line.IndexOf('=');
     // Skips lines with no '=' and lines where '=' comes first, which would give an empty key.
     if (indexOfEquals <= 0) { continue; }

     // Splits on the first '=' only and trims nothing: "Port = 80=x" gives key "Port " and value "
     // 80=x".
     string key = line.Substring(0, indexOfEquals);
     string value = line.Substring(indexOfEquals + 1);

     this.Add(new ConfigLine(group, key, value));
    }
   }
  }

  private FileInfo _configFile;
  internal FileInfo ConfigFile => _configFile;

  /// <summary>
  /// The first entry for a group and key pair wins; later duplicates are ignored without notice.
  /// </summary>
  internal new void Add(ConfigLine item)
  {
   // don't allow duplicate entries (group, key)
   if (!(this.GetConfig(item.Group, item.Key) is null)) return;

   base.Add(item);
  }

  internal List<ConfigLine> GetItemsByGroup(string group) =>
    FindAll(x => x.Group.Equals(group));

  internal ConfigLine GetConfig(string group, string key) =>
    Find(x => x.Group.Equals(group) && x.Key.Equals(key));
 }
 #endregion ConfigCollection

 #region ConfigLine

 internal class ConfigLine
 {
  private readonly string _group;
  private readonly string _key;
  private readonly string _value;

  internal ConfigLine(string group, string key, string value)
  {
   _group = group;
   _key = key;
   _value = value;
  }

  internal string Group => _group;
  internal string Key => _key;
  internal string Value => _value;
 }

 #endregion ConfigLine
}
