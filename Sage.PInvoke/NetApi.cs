/*
 * P/Invoke declarations from netapi32.dll for finding domain controllers, enumerating users and
 * servers, reading group membership and freeing API buffers. Each lookup returns 0 on success or
 * an error code, and hands back a buffer that the API allocates and the caller must release with
 * NetApiBufferFree. The entry arrays in those buffers are read as structures such as
 * GROUP_USERS_INFO_0.
 */
using System;
using System.Runtime.InteropServices;

namespace Sage.PInvoke
{
    /// <summary>
    /// Declarations of netapi32.dll functions (domain controllers and group membership).
    /// </summary>
    public static class NetApi
    {
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetGetDCName(string serverName, string domainName, out IntPtr buffer);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetGetAnyDCName(string serverName, string domainName, out IntPtr buffer);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetUserGetGroups(string serverName, string userName, int level, out IntPtr buffer,
            int prefMaxLen, out int entriesRead, out int totalEntries);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetUserGetLocalGroups(string serverName, string userName, int level, int flags, out IntPtr buffer,
            int prefMaxLen, out int entriesRead, out int totalEntries);

        /// <summary>
        /// Passing resumeHandle by ref lets repeated calls continue from where the last batch
        /// ended.
        /// </summary>
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetUserEnum(string serverName, int level, int filter, out IntPtr buffer,
            int prefMaxLen, out int entriesRead, out int totalEntries, ref int resumeHandle);

        /// <summary>
        /// The resume handle is a plain IntPtr, so passing IntPtr.Zero asks for no resumption.
        /// </summary>
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetServerEnum(string serverName, int level, out IntPtr buffer, int prefMaxLen,
            out int entriesRead, out int totalEntries, uint serverType, string domain, IntPtr resumeHandle);

        [DllImport("netapi32.dll")]
        public static extern int NetApiBufferFree(IntPtr buffer);
    }

    /// <summary>The GROUP_USERS_INFO_0 structure: a group name.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct GROUP_USERS_INFO_0
    {
        /// <summary>
        /// Marshaled from a pointer to a Unicode string in the API's buffer.
        /// </summary>
        public string grui0_name;
    }
}
