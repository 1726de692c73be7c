/*
 * Gives each symmetric algorithm the simple type name of its System.Security.Cryptography base
 * class, for example "TripleDES"; None gives an empty string.
 */
namespace Sage.LinkedSourceCodeFiles
{
	using System.Security.Cryptography;
	
	
	internal static class CryptoAlgorithmName
	{
		public static string None 		{ get{ return string.Empty; }}
		public static string DES 		{ get{ return typeof(System.Security.Cryptography.DES).Name; }}
		public static string RC2 		{ get{ return typeof(System.Security.Cryptography.RC2).Name; }}
		public static string Rijndael 	{ get{ return typeof(System.Security.Cryptography.Rijndael).Name; }}
		public static string TripleDES 	{ get{ return typeof(System.Security.Cryptography.TripleDES).Name; }}
	}
}
