using System.Text;
using System.IO;
using System.IO.Compression;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// Compresses and decompresses strings with GZip.
    /// </summary>
    public static class StringCompressor
    {
        #region Public methods

        /// <summary>
        /// Compress the given string into zip content.
        /// </summary>
        /// <param name="value">Content to zip</param>
        /// <returns>zip content</returns>
        public static string Compress(string value)
        {
            // Transform string into byte[].
            // UTF-8, so every character round-trips (Decompress decodes it).
            byte[] bytValue = Encoding.UTF8.GetBytes(value);

            // Establsh memory stream.
            MemoryStream ms = new MemoryStream();
            // Establish compression stream (constructor overload
            // takes memory stream to store the compress stream info).
            GZipStream gs = new GZipStream(ms, CompressionMode.Compress);
            // Write the byte[] data to the compression stream.
            gs.Write(bytValue, 0, bytValue.Length);
            // Explicitly close the stream.
            gs.Close();
            // Fill the byte[] value with the compress byte[] (zip byte[]).
            bytValue = ms.ToArray();
            // Instantiate a StringBuilder of the exact needed length to
            // hold to converted string.
            StringBuilder sb = new StringBuilder(bytValue.Length);
            // Fill char by char the new zip string.
            foreach (byte bTemp in bytValue)
                sb.Append((char)bTemp);

            // Explicitlty close the memory stream.
            ms.Close();
            // Do NOT forget to dispose the compressed stream.
            gs.Dispose();
            // Do NOT forget to dispose the memory stream.
            ms.Dispose();
            // The result holds one char per compressed byte (values 0-255), not text; it must be
            // passed unchanged to Decompress.
            return (sb.ToString());
        }

        /// <summary>
        /// Decompress the given string that represents zip content.
        /// </summary>
        /// <param name="value">Zip content</param>
        /// <returns>unzip content</returns>
        public static string Decompress(string value)
        {
            // Transform string into byte[].
            byte[] bytValue = new byte[value.Length];
            int intCount = 0;

            // Reverses the one-char-per-byte mapping made by Compress.
            foreach (char chrTemp in value.ToCharArray())
                bytValue[intCount++] = (byte)chrTemp;

            // Establsh memory stream.
            MemoryStream ms = new MemoryStream(bytValue);
            // Establish compression stream (constructor overload
            // takes memory stream to store the compress stream info).
            GZipStream gs = new GZipStream(ms, CompressionMode.Decompress);
            // Fill the byte[] value with the compress byte[] (zip byte[])
            bytValue = new byte[bytValue.Length];
            // Unzip the zip byte[] transofming it into string.
            StringBuilder sb = new StringBuilder();
            // Read the stream copy its content to the byte[] 
            intCount = gs.Read(bytValue, 0, bytValue.Length);
            // Loop till the nomber of char red to build the ASCII string
            // from bytes.
            do
            {
                // Loop to build the non zip content string.
                for (int intLoop = 0; intLoop < intCount; intLoop++)
                    sb.Append((char)bytValue[intLoop]);

                // at the end of the loopm re-read the stream to
                // fill the bytes.
                intCount = gs.Read(bytValue, 0, bytValue.Length);
                // Exit if no content to read.
            } while (intCount != 0);

            // Explicitly close the compression stream.
            gs.Close();
            // Explicitly close the memory stream.
            ms.Close();
            // Do NOT forget to dispose the compressed stream.
            gs.Dispose();
            // Do NOT forget to dispose the memory stream.
            ms.Dispose();
            return Encoding.UTF8.GetString(Encoding.GetEncoding(28591).GetBytes(sb.ToString()));
        }

        #endregion Public methods
    }
}
