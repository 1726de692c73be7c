/*
 * P/Invoke declarations from gdi32.dll for creating and deleting device contexts and reading
 * bitmap bits, plus the header structure GetDIBits works with. A DC from CreateDC or
 * CreateCompatibleDC is released with DeleteDC. GetDIBits takes the bitmap info as a raw pointer,
 * so a caller marshals a BitmapInfoHeader into unmanaged memory with BitmapInfoSize set to 40
 * before the call.
 */
using System;
using System.Runtime.InteropServices;

namespace Sage.PInvoke
{
    /// <summary>
    /// Declarations of gdi32.dll functions.
    /// </summary>
    public static class Gdi32
    {
        /// <summary>
        /// CharSet.Unicode passes the driver name as UTF-16 to the wide-character entry point.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateDC(string driver, IntPtr device, IntPtr output, IntPtr initData);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern int GetDIBits(IntPtr hdc, IntPtr hbmp, int startScan, int scanLines, IntPtr bits, IntPtr bitmapInfo, int usage);
    }

    /// <summary>
    /// The BITMAPINFOHEADER structure (40 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BitmapInfoHeader
    {
        /// <summary>
        /// Must hold the structure's own size, 40, for GDI to accept it.
        /// </summary>
        public int BitmapInfoSize;
        public int BitmapInfoWidth;
        public int BitmapInfoHeight;
        public short BitmapInfoNumPlanes;
        /// <summary>
        /// Bits per pixel.
        /// </summary>
        public short BitCountFormat;
        public int BitmapInfoCompressionFormat;
        public int BitmapInfoImageSize;
        public int BitmapInfoXPixelsPerMeter;
        public int BitmapInfoYPixelsPerMeter;
        public int BitmapInfoColorUsed;
        public int BitmapInfoColorImportant;
    }
}
