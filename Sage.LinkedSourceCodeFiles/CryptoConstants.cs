namespace Sage.LinkedSourceCodeFiles
{
    /// <summary>
    /// Linked source: constants shared by the writers and readers of encrypted files.
    /// </summary>
    internal static class CryptoConstants
    {
        /// <summary>
        /// The 8-byte initialization vector used with DES.
        /// </summary>
        internal static readonly byte[] IV = { 0x3A, 0x91, 0x5C, 0x07, 0xE2, 0x4F, 0xB8, 0x16 };
    }
}
