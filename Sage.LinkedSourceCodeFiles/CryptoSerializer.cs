/*
 * Reads and writes whole binary files, and decrypts an encrypted file into text. The caller picks
 * one of four symmetric algorithms, which CreateAlgorithm builds, and passes a key and IV that
 * must fit that algorithm's sizes. The whole file is held in memory.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Sage.LinkedSourceCodeFiles
{
    /// <summary>
    /// Linked source (compiled into each part that holds it): reads encrypted files.
    /// </summary>
    internal static class CryptoSerializer
    {
        /// <summary>
        /// Decrypts a whole file written with the given algorithm, key and IV and returns its UTF-8 text.
        /// </summary>
        internal static string DecryptBinaryFileToString(string fileName, CryptoAlgorithm algorithm, byte[] key, byte[] iv)
        {
            byte[] encrypted = File.ReadAllBytes(fileName);
            // The algorithm and the decryptor are both disposed when the block ends, even when
            // decryption throws.
            using (SymmetricAlgorithm symmetric = CreateAlgorithm(algorithm))
            using (ICryptoTransform decryptor = symmetric.CreateDecryptor(key, iv))
            {
                // One TransformFinalBlock call over the whole array decrypts and strips the
                // padding together. It can throw a CryptographicException when the key, IV or
                // padding differ from the writer's.
                byte[] plain = decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }

        internal static void WriteBytesToBinaryFile(string fileName, byte[] bytes)
        {
            File.WriteAllBytes(fileName, bytes);
        }

        internal static byte[] ReadBytesFromBinaryFile(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }

        private static SymmetricAlgorithm CreateAlgorithm(CryptoAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case CryptoAlgorithm.DES: return DES.Create();
                case CryptoAlgorithm.RC2: return RC2.Create();
                case CryptoAlgorithm.Rijndael: return Rijndael.Create();
                case CryptoAlgorithm.TripleDES: return TripleDES.Create();
                // Any other enum value throws here, before a key is used.
                default: throw new ArgumentException("No encryption algorithm given.", "algorithm");
            }
        }
    }
}
