/*
 * Encrypts text into Base64 and back; both directions run through Transform, which pushes the
 * bytes through a CryptoStream into a memory buffer.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace solroLor.Common
{
    /// <summary>
    /// DES in CBC mode; the first 8 bytes of the key serve as key and IV. The cipher text is Base64.
    /// </summary>
    public static class SecureHelper
    {
        public static string EncryptDES(string text, string key)
        {
            return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(text), key, true));
        }

        public static string DecryptDES(string text, string key)
        {
            return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(text), key, false));
        }

        private static byte[] Transform(byte[] data, string key, bool encrypt)
        {
            // The key needs at least 8 characters, or Substring throws; those 8 must encode to
            // exactly 8 UTF-8 bytes for DES, so non-ASCII characters among them fail.
            byte[] k = Encoding.UTF8.GetBytes(key.Substring(0, 8));
            using (var des = new DESCryptoServiceProvider())
            using (var ms = new MemoryStream())
            {
                var transform = encrypt ? des.CreateEncryptor(k, k) : des.CreateDecryptor(k, k);
                using (var cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                }
                // Read only after the CryptoStream is disposed, which writes the final padded
                // block; 5 bytes of text thus give 8 cipher bytes, or 12 Base64 characters.
                return ms.ToArray();
            }
        }
    }
}
