/*
 * Encrypts and decrypts strings with DES through Cryptography, keyed by the calling assembly's
 * public key token and a fixed eight-byte IV.
 */
using System.Reflection;

using Sage.LinkedSourceCodeFiles;


namespace VelraZo.DMCommon
    {
    static class Crypto
        {
        public static string GetEncryptedString(string rawData)
            {
            // Because the key comes from the calling assembly, a string decrypts correctly only
            // when the decrypting caller has the same token as the encrypting one.
            byte[] keyBytes = Assembly.GetCallingAssembly().GetName().GetPublicKeyToken();
            return Cryptography.EncryptString(rawData, CryptoAlgorithm.DES, keyBytes, EncryptionIV);
            }

        public static string GetDecryptedString(string encryptedData)
            {
            byte[] keyBytes = Assembly.GetCallingAssembly().GetName().GetPublicKeyToken();
            return Cryptography.DecryptString(encryptedData, CryptoAlgorithm.DES, keyBytes, EncryptionIV);
            }

        private static byte[] EncryptionIV
            {
            get
                {
                // A new array is built on every read, so no caller can alter the IV that others
                // use.
                return new byte[8] { 0x5c, 0x10, 0x6f, 0xb4, 0x18, 0x40, 0xd8, 0xee, };
                }
            }
        }
    }
