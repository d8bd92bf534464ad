/*
 * Encrypts strings with Triple DES under a key and IV held as constants and returns Base64 text;
 * Decode reverses this. Both methods encode the constants with UTF-8 and stream the data through a
 * CryptoStream into a MemoryStream. They rely on the provider's default cipher mode and padding,
 * so output decodes only with the same constants and defaults.
 */
namespace Cynevex.Framework.Core.Utilities.Cryptography
{
    #region Using Directives

    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    #endregion Using Directives

    /// <summary>
    /// Triple DES encoding/decoding class
    /// </summary>
    public sealed class Des3
    {
        #region Constants and Fields

        /// <summary>
        /// Both constants are turned into bytes with UTF-8. Triple DES accepts only 16- or 24-byte
        /// keys and an 8-byte IV, so any replacement must keep those lengths, and any change makes
        /// earlier output undecodable.
        /// </summary>
        private const string key = "PLACEHOLDER_KEY!";
        private const string iv = "IV_PLHDR";

        #endregion Constants and Fields

        #region Constructors and Destructors

        private Des3() 
        { 
        }

        #endregion Constructors and Destructors

        #region Public Methods

        /// <summary>
        /// Decodes the specified value via TripleDESCryptoServiceProvider
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// decoded string
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public static string Decode(string value)
        {
            using (var tripleDes = new TripleDESCryptoServiceProvider())
            {
                using (var output = new MemoryStream())
                {
                    var encoding = new UTF8Encoding();
                    // Throws FormatException if value is not valid Base64. FlushFinalBlock below
                    // throws CryptographicException when the padding does not check out, as
                    // happens with a different key.
                    var encryptedBytes = Convert.FromBase64String(value);
                    tripleDes.Key = encoding.GetBytes(key);
                    tripleDes.IV = encoding.GetBytes(iv);
                    using (var cryptoStream = new CryptoStream(output, tripleDes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        var length = encryptedBytes.Length;
                        cryptoStream.Write(encryptedBytes, 0, length);
                        cryptoStream.FlushFinalBlock();
                        cryptoStream.Close();
                        // Closing the crypto stream also closes output, but MemoryStream.ToArray
                        // still returns its bytes after close. The usings then dispose objects
                        // that are already closed, which is the double dispose the suppressed
                        // CA2202 warning reports.
                        return encoding.GetString(output.ToArray());
                    }
                }
            }
        }
        /// <summary>
        /// Encodes the specified value via TripleDESCryptoServiceProvider.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// encoded string
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public static string Encode(string value)
        {
            using (var tripleDes = new TripleDESCryptoServiceProvider())
            {
                using (var output = new MemoryStream())
                {
                    var encoding = new UTF8Encoding();
                    var bytes = encoding.GetBytes(value);
                    tripleDes.Key = encoding.GetBytes(key);
                    tripleDes.IV = encoding.GetBytes(iv);
                    using (var cryptoStream = new CryptoStream(output, tripleDes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        tripleDes.Clear();
                        var length = bytes.Length;
                        cryptoStream.Write(bytes, 0, length);
                        // Pads up to the 8-byte block size: a 5-byte input gives 8 bytes of
                        // ciphertext (12 Base64 characters), and an 8-byte input gives 16, since a
                        // full block still gains a padding block.
                        cryptoStream.FlushFinalBlock();
                        cryptoStream.Close();
                        return Convert.ToBase64String(output.ToArray());
                    }
                }
            }
        }

        #endregion Public Methods
    }
}
