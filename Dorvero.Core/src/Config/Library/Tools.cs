/*
 * Pairs a tool key code with its display label.
 */
namespace Dorvero.Core.Config.Library
{
    public class Tools
    {
      public string keyCode { get; set; }
      public string Label { get; set; }

      public Tools(string _keyCode, string _label)
        {
        keyCode = _keyCode;
        Label = _label;
        }
    }
}
