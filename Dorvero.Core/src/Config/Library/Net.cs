/*
 * Describes one web link entry with a key code, a display label and the address it points to.
 */
namespace Dorvero.Core.Config.Library
{
    public class Net
    {
      public string KeyCode { get; set; }
      public string Label { get; set; }
      public string WebAdresse { get; set; }

      /// <summary>
      /// Values are stored as given; every property remains publicly settable afterwards.
      /// </summary>
      public Net (string _keyCode, string _label, string _webAdresse)
        {
        KeyCode = _keyCode;
        Label = _label;
        WebAdresse = _webAdresse;
        }

    }
}
