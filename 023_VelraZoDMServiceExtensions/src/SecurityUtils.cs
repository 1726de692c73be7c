/*
 * Collects the names of the Windows groups the current user belongs to, through NetApi P/Invoke
 * wrappers. GetGroups asks for a domain controller of ClientLocator.DomainName and falls back to
 * any domain controller when that yields none. On that server it then gathers the user's global
 * groups followed by the local groups. Each helper frees the unmanaged buffer it receives and
 * returns an empty string or empty array on a non-success code, so callers see failures only as
 * missing names.
 */
using System;
using System.Runtime.InteropServices;
using Sage.PInvoke;
using VelraZo.DMCommon;

namespace VelraZo.DMServiceExtensions
{
    static class SecurityUtils
    {
        /// <summary>
        /// A preferred length of -1 lets the API allocate as much as needed, so one call returns
        /// all entries.
        /// </summary>
        const int MAX_PREFERRED_LENGTH = -1;
        const int LG_INCLUDE_INDIRECT = 0x0001;

        const int NERR_Success = 0;
        const int NERR_Base = 2100;
        const int NERR_DCNotFound = NERR_Base + 353;
        const int ERROR_INVALID_NAME = 123;

        static string GetDCName(string serverName, string domainName)
        {
            string result = string.Empty;
            IntPtr pDomainControllerName;

            // On success the API allocates the name buffer; the name is copied to a managed string
            // before NetApiBufferFree releases it.
            int errorCode = NetApi.NetGetDCName(serverName, domainName, out pDomainControllerName);

            if (errorCode == NERR_Success)
            {
                result = Marshal.PtrToStringUni(pDomainControllerName);
                NetApi.NetApiBufferFree(pDomainControllerName);
            }

            return result;
        }

        static string GetAnyDCName(string serverName, string domainName)
        {
            string result = string.Empty;
            IntPtr pDomainControllerName;
            int errorCode = NetApi.NetGetAnyDCName(serverName, domainName, out pDomainControllerName);

            if (errorCode == NERR_Success)
            {
                result = Marshal.PtrToStringUni(pDomainControllerName);
                NetApi.NetApiBufferFree(pDomainControllerName);
            }

            return result;
        }

        static string[] UserGetGroups(string serverName, string userName)
        {
            IntPtr pGroupInfo;
            int totalEntries, entriesRead;

            // Level 0 returns a packed array of GROUP_USERS_INFO_0 structs, and only entriesRead
            // of them are walked.
            int errorCode = NetApi.NetUserGetGroups(serverName, userName, 0, out pGroupInfo, MAX_PREFERRED_LENGTH, out entriesRead, out totalEntries);
            if (errorCode == NERR_Success)
            {
                string[] groupNames = new string[entriesRead];

                IntPtr ptr = pGroupInfo;
                for (int i = 0; i < entriesRead; i++)
                {
                    GROUP_USERS_INFO_0 groupInfo = (GROUP_USERS_INFO_0) Marshal.PtrToStructure(ptr, typeof (GROUP_USERS_INFO_0));
                    groupNames[i] = groupInfo.grui0_name;
                    // Moves to the next struct by its marshaled size; using ToInt64 keeps the
                    // pointer arithmetic correct in 64-bit processes.
                    ptr = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(typeof (GROUP_USERS_INFO_0)));
                }

                NetApi.NetApiBufferFree(pGroupInfo);

                return groupNames;
            }

            return new string[] {};
        }

        static string[] UserGetLocalGroups(string serverName, string userName)
        {
            IntPtr pGroupInfo;
            int totalEntries, entriesRead;

            // The flags argument is 0, so groups the user belongs to only indirectly are not
            // included.
            int errorCode = NetApi.NetUserGetLocalGroups(serverName, userName, 0, 0, out pGroupInfo, MAX_PREFERRED_LENGTH, out entriesRead, out totalEntries);
            if (errorCode == NERR_Success)
            {
                string[] groupNames = new string[entriesRead];

                IntPtr ptr = pGroupInfo;
                for (int i = 0; i < entriesRead; i++)
                {
                    GROUP_USERS_INFO_0 groupInfo = (GROUP_USERS_INFO_0)Marshal.PtrToStructure(ptr, typeof(GROUP_USERS_INFO_0));
                    groupNames[i] = groupInfo.grui0_name;
                    ptr = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(typeof(GROUP_USERS_INFO_0)));
                }

                NetApi.NetApiBufferFree(pGroupInfo);

                return groupNames;
            }

            return new string[] { };
        }

        /// <summary>
        /// Global groups come first, then local ones; a name that appears in both lists is kept
        /// twice.
        /// </summary>
        static string[] UserGetAllGroups(string serverName, string userName)
        {
            string[] primaryGroups = UserGetGroups(serverName, userName);
            string[] localGroups = UserGetLocalGroups(serverName, userName);

            string[] allGroups = new string[primaryGroups.Length + localGroups.Length];
            Array.Copy(primaryGroups, allGroups, primaryGroups.Length);
            Array.Copy(localGroups, 0, allGroups, primaryGroups.Length, localGroups.Length);
            return allGroups;
        }

        public static string[] GetGroups()
        {
            // An empty name from GetDCName means the call failed and triggers GetAnyDCName with a
            // null domain. If that also fails, the empty string is passed on as the server name.
            string domainControllerName = GetDCName(Environment.MachineName, ClientLocator.DomainName);
            if (string.IsNullOrEmpty(domainControllerName))
                domainControllerName = GetAnyDCName(Environment.MachineName, null);

            return UserGetAllGroups(domainControllerName, Environment.UserName);
        }
    }
}
