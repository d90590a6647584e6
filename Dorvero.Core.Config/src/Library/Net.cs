/*
 * Describes a link by its key code, display label and web address, all set by the constructor and
 * writable afterwards.
 */
using System;

namespace Dorvero.Core.Config.Library
{
 public class Net
 {
  public string KeyCode { get; set; }
  public string Label { get; set; }
  public string WebAdresse { get; set; }

  public Net(String _keyCode, String _label, String _webAdresse)
  {
   KeyCode = _keyCode;
   Label = _label;
   WebAdresse = _webAdresse;
  }
 }
}
