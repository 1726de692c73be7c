using System.Xml.XPath;
using System.Xml.Serialization;

namespace Sage.LinkedSourceCodeFiles
{
    ///<summary>choices for symmetric encryption/decryption algorithms</summary>
    internal enum CryptoAlgorithm
    {
        ///<summary>this is a sentinel for crypto algorithms which
        /// do not use encryption</summary>
        None,

        ///<summary>Data Encryption Standard — also known as the DEA (Data Encryption Algorithm) by ANSI and DEA-1 (Data Encryption Algorithm 1) by the ISO.
        ///it's a block cipher that can operate in a variety of modes.</summary>
        DES,

        ///<summary>block cipher similar to DES. RFC 2268.</summary>
        RC2,

        ///<summary>Rijndael Block Cipher; AKA; the AES (Advanced Encryption Standard).</summary>
        Rijndael,

        ///<summary>TripleDES;  AKA; TDEA, TDES and the 3DES Block Cipher.</summary>
        TripleDES
    };
}
