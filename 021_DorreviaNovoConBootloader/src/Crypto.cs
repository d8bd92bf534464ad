/*
 * Encrypts and decrypts 128-byte packets with AES-128 in ECB mode, using a 16-byte key and IV. The
 * constructor builds one Aes instance and one encryptor, and every Encrypt_Aes call reuses that
 * encryptor. SetParameters rebuilds the encryptor for a new key. Decrypt_Aes builds a fresh
 * decryptor on each call from the current Key field, so a key change reaches both directions.
 */
using Dorrevia.NovoCon.Bootloader.Firmware;
using System;
using System.IO;
using System.Security.Cryptography;

namespace Dorrevia.NovoCon.Bootloader
{
    public class Crypto
    {

        // Input/Output Data
        private byte[] IV;
        private byte[] Key;
        Aes aesAlg;
        ICryptoTransform encryptor;

        public Crypto(byte[] SetIV, byte[] SetKey)
        {
            // Both must be exactly 16 bytes, the AES-128 block and key size.
            if ((SetIV.Length != 16) || (SetKey.Length != 16))
                throw new ArgumentNullException("Key or IV are not set");

            IV = SetIV;
            Key = SetKey;

            aesAlg = Aes.Create();
            aesAlg.KeySize = 128;
            // ECB encrypts each 16-byte block on its own, so the IV does not affect the output.
            aesAlg.Mode = CipherMode.ECB;
            aesAlg.Key = Key;

            encryptor = aesAlg.CreateEncryptor(Key, IV);
        }
        /// <returns>True means that input parameters IV and Key where correct</returns>
        public bool SetParameters(byte[] SetIV, byte[] SetKey)
        {
            // On a wrong length nothing is changed and the previous key stays in use.
            if ((SetIV.Length != 16) || (SetKey.Length != 16))
            {
                return false;
            }
            else
            {
                Key = SetKey;
                IV = SetIV;

                aesAlg.Key = Key;
                // Disposes the encryptor built for the previous key before building its
                // replacement.
                encryptor.Dispose();
                encryptor = aesAlg.CreateEncryptor(Key, IV);

                return true;
            }
        }

        /// <summary>
        /// Encrypts Using AES Algorithm
        /// </summary>
        /// <param name="byte_to_encrypt">BytePacket to be encrypted</param>
        /// <returns>Outputs encrypted packet</returns>

        public byte[] Encrypt_Aes(byte[] byte_to_encrypt)
        {
            if (IV == null || Key == null)
                throw new ArgumentNullException("Key or IV are not set");
            byte[] returnByte = new byte[128];

            // Transforms exactly the first 128 bytes (eight AES blocks) and ignores anything after
            // them; a shorter input makes TransformBlock throw.
            encryptor.TransformBlock(byte_to_encrypt, 0, 128, returnByte, 0);

            return returnByte;
        }

        /// <summary>
        /// Decrypts Using AES Algorithm
        /// </summary>
        /// <param name="byte_to_decrypt">BytePacket to be decrypted</param>
        public byte[] Decrypt_Aes(byte[] byte_to_decrypt)
        {
            if (IV == null || Key == null)
                throw new ArgumentNullException("Key or IV are not set");

            byte[] bytes = new byte[128];
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Mode = CipherMode.ECB;
                aesAlg.Padding = PaddingMode.None;
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(Key, IV);
                decryptor.TransformBlock(byte_to_decrypt, 0, 128, bytes, 0);
            }

            return bytes;
        }
    }
}
