/*
 * Pairs a key code with a path kept in Value; Message starts empty and can be set later.
 */
using Dorvero.Core.Constants.Library;

namespace Dorvero.Core.Config.Library
{
 public class Outlook
 {
  public string KeyCode { get; set; }
  public string Value { get; set; }
  public string Message { get; set; }

  public Outlook(int id, string _keyCode, string _path)
  {
   KeyCode = _keyCode;
   Value = _path;
   Message = string.Empty;
  }
 }
}
