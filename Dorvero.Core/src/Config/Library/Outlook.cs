/*
 * Holds a key code with an associated path value and a message text.
 */
namespace Dorvero.Core.Config.Library
{
  public class Outlook
  {

    #region Properties (3) 

    public string KeyCode { get; set; }

    public string Value { get; set; }

    public string Message { get; set; }

    #endregion Properties 


    #region Constructors (1) 

    /// <summary>
    /// The path goes into Value and Message starts empty; id is accepted but not stored.
    /// </summary>
    public Outlook(int id, string _keyCode, string _path)
    {

      KeyCode = _keyCode;
      Value = _path;
      Message = string.Empty;
    }



    #endregion Constructors 
  }
}
