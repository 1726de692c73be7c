/*
 * Encrypts and decrypts strings with DES, using a fixed IV and taking the key from the public key
 * token of whichever assembly calls in.
 */
using System.Reflection;
using Sage.LinkedSourceCodeFiles;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// CipherText and PlainText Encryption/Decryption
    /// </summary>
    static class Crypto
    {
        /// <summary>
        /// The encryption initialization vector.
        /// </summary>
        static private byte[] EncryptionIV
        {
            get
            {
                byte[] key = {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08};
                return key;
            }
        }
        
        /// <summary>
        /// Get ciphertext from plTxt using DES and the PKT.
        /// </summary>
        /// <param name="rawData">Plaintext string to encrypt.</param>
        /// <returns>Ciphertext string of plaintext argument.</returns>
        static public string GetEncryptedString(string rawData)
        {
            // GetCallingAssembly is read here so that the key belongs to the assembly that called
            // this method. Text encrypted by one assembly decrypts only when GetDecryptedString is
            // called from an assembly with the same token.
            Assembly caller = Assembly.GetCallingAssembly();
            byte[] pkt = caller.GetName().GetPublicKeyToken();
            
            return Cryptography.EncryptString(rawData, CryptoAlgorithm.DES, pkt, EncryptionIV);
        }
        
        /// <summary>
        /// Get plaintext from ctTxt using DES and the PKT.
        /// </summary>
        /// <param name="encryptedData">Ciphertext string to decrypt.</param>
        /// <returns>Plaintext string.</returns>
        static public string GetDecryptedString(string encryptedData)
        {
            // Must derive the key exactly as GetEncryptedString does, or decryption cannot recover
            // the text.
            Assembly caller = Assembly.GetCallingAssembly();
            byte[] pkt = caller.GetName().GetPublicKeyToken();
            
            return Cryptography.DecryptString(encryptedData, CryptoAlgorithm.DES, pkt, EncryptionIV);
        }
    }
}
