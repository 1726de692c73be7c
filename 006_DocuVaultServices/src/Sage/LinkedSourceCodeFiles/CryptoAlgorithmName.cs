/*
 * Supplies symmetric algorithm names as strings taken from the simple type names of the .NET
 * cryptography base classes, plus an empty string that stands for no algorithm.
 */
using System;
using System.Security.Cryptography;

namespace Sage.LinkedSourceCodeFiles
{
    /// <summary>
    /// Provides a list of algorithm names. Helper class.
    /// </summary>
    internal static class CryptoAlgorithmName
    {
        #region Properties
        /// <summary>
        /// Callers can test for no algorithm by comparing against this empty string.
        /// </summary>
        public static string None
        {
            get
            {
                return String.Empty;
            }
        }

        public static string DES
        {
            get
            {
                // Type.Name omits the namespace, so this yields "DES" rather than
                // "System.Security.Cryptography.DES", and the other properties follow the same
                // pattern.
                return typeof(DES).Name;
            }
        }

        public static string RC2
        {
            get
            {
                return typeof(RC2).Name;
            }
        }

        public static string Rijndael
        {
            get
            {
                return typeof(Rijndael).Name;
            }
        }

        public static string TripleDES
        {
            get
            {
                return typeof(TripleDES).Name;
            }
        }
        #endregion Props
    }
}
