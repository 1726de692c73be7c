using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Sage.IO
{
    /// <summary>
    /// Path helpers.
    /// </summary>
    public static class PathUtils
    {
        /// <summary>
        /// Turns a folder on a mapped network drive ("X:\dir") into its UNC form ("\\server\share\dir");
        /// any other folder, and any folder where the system has no mapped drives, is returned as given.
        /// </summary>
        public static string UNCPathFromMappedFolder(string folder)
        {
            if (string.IsNullOrEmpty(folder) || folder.Length < 2 || folder[1] != ':' || Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return folder;
            }
            StringBuilder remote = new StringBuilder(1024);
            int length = remote.Capacity;
            try
            {
                if (WNetGetConnection(folder.Substring(0, 2), remote, ref length) != 0)
                {
                    return folder;
                }
            }
            catch (DllNotFoundException)
            {
                return folder;
            }
            return remote.ToString().TrimEnd('\\') + folder.Substring(2);
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);
    }
}
