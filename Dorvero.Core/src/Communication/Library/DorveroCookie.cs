/*
 * Pairs a string identifier with a raw cookie byte array, and can print both as text.
 */
using System;

namespace Dorvero.Core.Communication.Library
{
  public class DorveroCookie
  {
    public DorveroCookie(string guid, byte[] cookie)
    {
      // The guid is required and a null throws at once; the cookie bytes are stored unchecked.
      Guid = guid ?? throw new ArgumentNullException(nameof(guid));
      Cookie = cookie;
    }


    public byte[] Cookie { get; set; }

    public string Guid { get; set; }

    public override string ToString()
    {
      // Prints the identifier and the byte count, for example "abc: 16".
      return $"{Guid}: {Cookie.Length}";
    }
  }
}
