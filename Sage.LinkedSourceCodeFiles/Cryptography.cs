/*
 * Encrypts and decrypts strings and byte arrays with a symmetric algorithm picked by a
 * CryptoAlgorithm value, using a key and IV from the caller. The string methods wrap the shared
 * Transform with UTF-8 and Base64 conversion, so DecryptString reverses EncryptString only with
 * the same algorithm, key and IV. Every call creates and disposes its own algorithm and transform
 * objects, so calls share no state.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Sage.LinkedSourceCodeFiles
{
    /// <summary>
    /// Linked source (compiled into each part that holds it): symmetric encryption of strings,
    /// the cipher text as Base64 of the UTF-8 text.
    /// </summary>
    internal static class Cryptography
    {
        internal static string EncryptString(string plainText, CryptoAlgorithm algorithm, byte[] key, byte[] iv)
        {
            // A null plainText makes Encoding.UTF8.GetBytes throw ArgumentNullException.
            byte[] plain = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(Transform(plain, algorithm, key, iv, true));
        }

        internal static string DecryptString(string encryptedText, CryptoAlgorithm algorithm, byte[] key, byte[] iv)
        {
            // Text that is not valid Base64 throws FormatException before any decryption.
            byte[] encrypted = Convert.FromBase64String(encryptedText);
            return Encoding.UTF8.GetString(Transform(encrypted, algorithm, key, iv, false));
        }

        internal static byte[] EncryptBytes(byte[] plain, CryptoAlgorithm algorithm, byte[] key, byte[] iv)
        {
            return Transform(plain, algorithm, key, iv, true);
        }

        internal static byte[] DecryptBytes(byte[] encrypted, CryptoAlgorithm algorithm, byte[] key, byte[] iv)
        {
            return Transform(encrypted, algorithm, key, iv, false);
        }

        /// <summary>
        /// Mode and padding are the algorithm's defaults, CBC and PKCS7 in .NET, and the key and IV
        /// lengths must suit the chosen algorithm or creating the transform throws.
        /// </summary>
        private static byte[] Transform(byte[] data, CryptoAlgorithm algorithm, byte[] key, byte[] iv, bool encrypt)
        {
            using (SymmetricAlgorithm symmetric = CreateAlgorithm(algorithm))
            using (ICryptoTransform transform = encrypt ? symmetric.CreateEncryptor(key, iv) : symmetric.CreateDecryptor(key, iv))
            {
                // TransformFinalBlock processes the whole buffer in one call, adding padding when
                // encrypting and removing it when decrypting.
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private static SymmetricAlgorithm CreateAlgorithm(CryptoAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case CryptoAlgorithm.DES: return DES.Create();
                case CryptoAlgorithm.RC2: return RC2.Create();
                case CryptoAlgorithm.Rijndael: return Rijndael.Create();
                case CryptoAlgorithm.TripleDES: return TripleDES.Create();
                // Any value not listed above throws here, before the key or IV is used.
                default: throw new ArgumentException("No encryption algorithm given.", "algorithm");
            }
        }
    }
}
