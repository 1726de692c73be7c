namespace Sage.LinkedSourceCodeFiles
{
    /// <summary>
    /// Supported symmetric encryption algorithms.
    /// </summary>
    internal enum CryptoAlgorithm : int
    {
        /// <summary>
        /// These integer values may be stored or exchanged. Renumbering would change what existing
        /// values mean.
        /// </summary>
        None = 0,
        DES = 1,
        RC2 = 2,
        Rijndael = 3,
        TripleDES = 4,
    }
}
