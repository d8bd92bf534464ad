/*
 * Produces the MD5 digest of a string as lowercase hexadecimal, hashing the text with the caller's
 * chosen encoding or with UTF-16 by default.
 */
namespace Cynevex.Framework.Core.Utilities.Cryptography
{
    #region Using Directives

    using System.Security.Cryptography;
    using System.Text;

    #endregion Using Directives

    public sealed class MD5
    {
        #region Constructors and Destructors

        private MD5() 
        { 
        }

        #endregion Constructors and Destructors

        #region Methods

        private static string GetHash(string plainTextString, Encoding encoding)
        { 
            // A null plaintext makes GetBytes throw ArgumentNullException before any hashing
            // starts.
            var bytes = encoding.GetBytes(plainTextString);
            using (var md5 = new MD5CryptoServiceProvider())
            {
                var result = md5.ComputeHash(bytes);
                md5.Clear();

                var sb = new StringBuilder();
                for (int i = 0, length = result.Length; i < length; i++)
                {
                    // The x2 format writes each byte as two lowercase digits, so 0x0A becomes "0a"
                    // and the 16-byte digest gives 32 characters.
                    sb.AppendFormat("{0:x2}", result[i]);
                }

                return sb.ToString();
            }
        }

        #endregion Methods

        #region Public Methods

        /// <summary>
        /// Hashes the string.
        /// </summary>
        /// <param name="plaintext">The plaintext.</param>
        public static string HashString(string plaintext)
        {
            // Encoding.Unicode is UTF-16 little-endian, so "A" is hashed as bytes 41 00 and the
            // result differs from hashing the same text as UTF-8. Values being compared must come
            // from the same overload.
            return GetHash(plaintext, Encoding.Unicode);
        }

        /// <summary>
        /// Hashes the string.
        /// </summary>
        /// <param name="plaintext">The plaintext.</param>
        /// <param name="encoding">The encoding.</param>
        public static string HashString(string plaintext, Encoding encoding)
        {
            return GetHash(plaintext, encoding);
        }

        #endregion Public Methods
    }
}
