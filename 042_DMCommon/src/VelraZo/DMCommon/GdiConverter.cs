using System;
using System.Runtime.InteropServices;
using System.Security;
using System.IO;
using System.Drawing;
using Sage.PInvoke;

namespace VelraZo.DMCommon
{
	/// <summary>
	/// Converts a bitmap to a GDI type (used by Office Automation) since DocuVent cannot handle .NET Bitmaps)
	/// </summary>
	public static class GdiConverter
	{
		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);
		/// <summary>
		/// Converts the .NET bitmap to GDI.
		/// </summary>
		/// <param name="bitmapData">The bitmap data.</param>
		[SecurityCritical]
		public unsafe static byte[] ConvertBitmapToGdi(byte[] bitmapData)
		{
			// Create the Bitmap.
			Bitmap image = null;
			using (MemoryStream ms = new MemoryStream(bitmapData))
			{
				// pass the byte array into a memory stream image of the data. 
				image = new Bitmap(ms);
			}
			int numBytes;
			IntPtr bmpInfo;
			IntPtr newBmpInfo;
			// Get the DC.
			IntPtr Dc = Gdi32.CreateDC("DISPLAY", IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			// Obtain a compatible DC.
			IntPtr compDc;
			compDc = Gdi32.CreateCompatibleDC(Dc);
			// Release the DC.
			Gdi32.DeleteDC(Dc);
			// Create the bitmap info header.
			BitmapInfoHeader bmpih = new BitmapInfoHeader();
			// 24 bits per pixel with no compression, so no colour table follows the header.
			bmpih.BitCountFormat = 24;
			bmpih.BitmapInfoColorImportant = 0;
			bmpih.BitmapInfoColorUsed = 0;
			bmpih.BitmapInfoCompressionFormat = 0;
			bmpih.BitmapInfoHeight = image.Height;
			bmpih.BitmapInfoNumPlanes = 1;
			// The header size is the first field of the block and the offset at which pixel data
			// begins later.
			bmpih.BitmapInfoSize = Marshal.SizeOf(bmpih);
			bmpih.BitmapInfoImageSize = 0;
			bmpih.BitmapInfoWidth = image.Width;
			// Converts dots per inch to pixels per metre (39.37 inches per metre), so 96 dpi gives
			// 3779.
			bmpih.BitmapInfoXPixelsPerMeter = (int)(image.HorizontalResolution * 39.37);
			bmpih.BitmapInfoYPixelsPerMeter = (int)(image.VerticalResolution * 39.37);
			// Set the initial number of bytes.
			numBytes = bmpih.BitmapInfoSize;

			// Allocate a memory block for the header.
			bmpInfo = Marshal.AllocHGlobal(numBytes);
			if (bmpInfo == IntPtr.Zero)
			{
				// Release the DC.
				Gdi32.DeleteDC(compDc);
			}

			// Write header values into the memory block.
			Marshal.WriteInt32(bmpInfo, Marshal.SizeOf(bmpih));
			// Offsets follow the BITMAPINFOHEADER layout: width at 4, height at 8, planes at 12,
			// bit count at 14, compression at 16, image size at 20.
			Marshal.WriteInt32(bmpInfo, 4, bmpih.BitmapInfoWidth);
			Marshal.WriteInt32(bmpInfo, 8, bmpih.BitmapInfoHeight);
			Marshal.WriteInt16(bmpInfo, 12, 1);
			Marshal.WriteInt16(bmpInfo, 14, 24);
			Marshal.WriteInt32(bmpInfo, 16, 0);
			Marshal.WriteInt32(bmpInfo, 20, 0);
			Marshal.WriteInt32(bmpInfo, 24, bmpih.BitmapInfoXPixelsPerMeter);
			Marshal.WriteInt32(bmpInfo, 28, bmpih.BitmapInfoYPixelsPerMeter);
			Marshal.WriteInt32(bmpInfo, 32, bmpih.BitmapInfoColorUsed);
			Marshal.WriteInt32(bmpInfo, 36, bmpih.BitmapInfoColorImportant);

			// Get device dependent bitmap handle.
			IntPtr hBitmap = image.GetHbitmap();

			// Get size of memory block needed to fetch the image data to.
			Gdi32.GetDIBits(compDc, hBitmap, 0, bmpih.BitmapInfoHeight, IntPtr.Zero, bmpInfo, 0);

			// Adjust the memory block size according to the obtained size of the image.
			numBytes = numBytes + Marshal.ReadInt32(bmpInfo, 20);

			// Re-allocate the block size.
			newBmpInfo = Marshal.ReAllocHGlobal(bmpInfo, new IntPtr(numBytes));
			if (newBmpInfo != IntPtr.Zero)
			{
				// Overwrite the block pointer.
				bmpInfo = newBmpInfo;
			}
			else
			{
				// Free the allocated memory block.
				Marshal.FreeHGlobal(bmpInfo);
				// Release the DC.
				Gdi32.DeleteDC(compDc);
			}
			// Retrieve pointer to the bitmap data by finding the end of the bitmap info header.
			int bmpData = Gdi32.GetDIBits(compDc, hBitmap, 0, bmpih.BitmapInfoHeight, 
				new IntPtr(bmpInfo.ToInt64() + bmpih.BitmapInfoSize), bmpInfo, 0);
			// Release the device dependent bitmap handle.
			DeleteObject(hBitmap);
			// Check result.
			if (bmpData == 0)
			{
				// Free the allocated memory block.
				Marshal.FreeHGlobal(bmpInfo);
				// Release the DC.
				Gdi32.DeleteDC(compDc);
				image.Dispose();
				return null;
			}
			// Release the DC.
			Gdi32.DeleteDC(compDc);
			// Convert to bytes and place in array.
			byte[] retbytes = new byte[numBytes];
			// The copy covers header and pixels together, using the enlarged size.
			Marshal.Copy(bmpInfo, retbytes, 0, numBytes);
			// Free the allocated memory block.
			Marshal.FreeHGlobal(bmpInfo);
			image.Dispose();
			// Success.
			return retbytes;

		}
	}
}
