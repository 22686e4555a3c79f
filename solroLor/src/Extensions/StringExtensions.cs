using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace solroLor.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 bytes; always 32 characters, because MD5 yields 16 bytes.
        /// </summary>
        public static string GetMd5Hash(this string input)
        {
            using (MD5 md5Hash = MD5.Create())
            {
                // Convert the input string to a byte array and compute the hash. 
                byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

                // Create a new Stringbuilder to collect the bytes 
                // and create a string.


                StringBuilder builder = new StringBuilder();
                // Loop through each byte of the hashed data  
                // and format each one as a hexadecimal string. 
                for (int i = 0; i < data.Length; i++)
                {
                    builder.Append(data[i].ToString("x2"));
                }
                // Return the hexadecimal string. 
                return builder.ToString();
            }

        }

        /// <summary>
        /// Percent-encodes every UTF-8 byte, letters and digits included, in lowercase hex: "a b"
        /// becomes "%61%20%62".
        /// </summary>
        public static string UrlEncode(this string str)
        {
            return Encoding.GetEncoding("UTF-8").GetBytes(str).Aggregate("", (current, b) => current + ("%" + b.ToString("x2")));
        }
    }
}
