/*
 * Converts between strings, bytes and chars using Windows code page 1252. Every helper reads the
 * EncodingCode property on each call, so all three share one encoding.
 */
using System.Text;

namespace Dorvero.Core.Constants
{
    public static class DorveroEncoding
    {
        public static Encoding EncodingCode => Encoding.GetEncoding(1252) ?? Encoding.ASCII;

        public static byte[] StrToByteArray(string str)
        {
            return EncodingCode.GetBytes(str);
        }

        public static string ByteArrayToStr(byte[] byteA)
        {
            return EncodingCode.GetString(byteA);
        }

        public static char[] ByteArrayToChars(byte[] byteA)
        {
            return EncodingCode.GetChars(byteA);
        }
    }
}
