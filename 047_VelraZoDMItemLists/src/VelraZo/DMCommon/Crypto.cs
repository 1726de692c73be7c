/*
 * Crypto encrypts and decrypts strings with DES through the Cryptography class. The key comes from
 * the public key token of the assembly that calls in, and the IV comes from EncryptionIV. Because
 * the key depends on the calling assembly, a string can only be decrypted by code in an assembly
 * with the same public key token as the one that encrypted it.
 */
using System.Reflection;
using Sage.LinkedSourceCodeFiles;

namespace VelraZo.DMCommon
{
	/// <summary>
	/// Defines the Crypto class.
	/// </summary>
	internal static class Crypto
	{
		#region Public Methods
		/// <summary>
		/// Gets an encrypted string.
		/// </summary>
		/// <param name="rawData">Raw data to encrypt.</param>
		/// <returns>An encrypted string.</returns>
		public static string GetEncryptedString(string rawData)
		{
			// GetCallingAssembly gives the assembly that called this method, not this one, so the
			// key changes with the caller's public key token.
			byte[] key = Assembly.GetCallingAssembly().GetName().GetPublicKeyToken();
			return Cryptography.EncryptString(rawData, CryptoAlgorithm.DES, key, EncryptionIV);
		}

		/// <summary>
		/// Gets a decrypted String.
		/// </summary>
		/// <param name="encryptedData">Encrypted data.</param>
		/// <returns>A decrypted string.</returns>
		public static string GetDecryptedString(string encryptedData)
		{
			// This must derive its key the same way as GetEncryptedString, or decryption will not
			// match the encryption.
			byte[] key = Assembly.GetCallingAssembly().GetName().GetPublicKeyToken();
			return Cryptography.DecryptString(encryptedData, CryptoAlgorithm.DES, key, EncryptionIV);
		}
		#endregion // Public Methods

		#region Private Methods

		/// <summary>
		/// Gets the IV (Initialization Vector) that is used by the Cryptography class to encrypt and decrypt strings.
		/// </summary>
		private static byte[] EncryptionIV
        {
			// A fresh array is returned on each read, so callers cannot change the IV seen by
			// later calls. Its length of 8 matches the block size of the DES algorithm used above.
			get
			{
				// This must be an array of length 8. 
				return new byte[]{0, 0, 0, 0, 0, 0, 0, 0}; // Length of 8.
			}
        }
        #endregion // Private Methods
	}
}
