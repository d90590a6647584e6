/*
 * Turns a string into Base64 AES ciphertext and back. The key and IV are derived from fixed
 * inputs, so the same text always gives the same output, and Decrypt reverses Encrypt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Dorvero.Core.Constants.Library
{
    /// <summary>
    /// Encrypts the password kept in the profile settings file, and decrypts it for the login form.
    /// </summary>
    public static class Cryption
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("Dorvero.Core.Cryption");

        private static SymmetricAlgorithm CreateAlgorithm()
        {
            var aes = Aes.Create();
            using (var key = new Rfc2898DeriveBytes(typeof(Cryption).FullName, Salt, 1000))
            {
                // Both come from one derivation stream: the first 32 bytes form the key and the
                // next 16 form the IV.
                aes.Key = key.GetBytes(32);
                aes.IV = key.GetBytes(16);
            }
            return aes;
        }

        public static string Encrypt(string text)
        {
            // In both methods, null or empty input returns an empty string without touching the
            // cipher.
            if (string.IsNullOrEmpty(text)) return string.Empty;
            using (var aes = CreateAlgorithm())
            using (var encryptor = aes.CreateEncryptor())
            {
                var data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            using (var aes = CreateAlgorithm())
            using (var decryptor = aes.CreateDecryptor())
            {
                // Text that is not valid Base64 throws here.
                var data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
