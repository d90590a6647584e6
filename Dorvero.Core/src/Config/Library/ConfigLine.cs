/*
 * Holds one configuration entry, split into group, key and value. All three are read-only once the
 * instance is constructed.
 */
namespace Dorvero.Core.Config.Library
{
  internal class ConfigLine
  {
    #region Fields (3) 

    private string _group;
    private string _key;
    private string _value;

    /// <summary>
    /// No validation is done, so null parts are stored as given.
    /// </summary>
    internal ConfigLine(string group, string key, string value)
    {
      _group = group;
      _key = key;
      _value = value;
    }

    #endregion Fields 

    #region Methods (3) 

    // Public Methods (3) 

    internal string Group
    {
      get { return _group; }
    }


    internal string Key
    {
      get { return _key; }
    }


    internal string Value
    {
      get { return _value; }
    }

    #endregion Methods 
  }
}
