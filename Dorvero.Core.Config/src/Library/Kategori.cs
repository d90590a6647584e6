/*
 * Holds a category as a code paired with its description.
 */
using System;

namespace Dorvero.Core.Config.Library
{
 public class Kategori
 {
  public string Code;
  public string Description;

  public Kategori(String _code, String _description)
  {
   Code = _code;
   Description = _description;
  }
 }
}
