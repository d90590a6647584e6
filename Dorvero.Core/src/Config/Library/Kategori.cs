/*
 * A simple pair of code and description, exposed as public writable fields.
 */
namespace Dorvero.Core.Config.Library
{
  public class Kategori
  {
    public string Code;
    public string Description;

    public Kategori(string _code, string _description)
    {
      Code = _code;
      Description = _description;
    }

  }
}
