using System;
using System.Security.Principal;
using System.Globalization;

namespace VelraZo.DMCommon
{
    public static class DMSecurityHelper
    {
        /// <summary>
        /// name of the docuvault main user account
        /// </summary>
        public const string DVUserName = "DMDocuVaultUser";
        public const string DVUserPwd = "<DV_USER_PASSWORD>";
        public const string DVUserDomain = ".";

        /// <summary>
        /// Return the domain of the currently logged on user
        /// </summary>
        public static string GetCurrentDomain()
        {
            string currentUserName = WindowsIdentity.GetCurrent().Name;
            return currentUserName.Substring(0, currentUserName.IndexOf("\\"));
        }

        /// <summary>
        /// strip out domain name from user Name
        /// </summary>
        public static string GetCurrentUserName()
        {
            string currentUserName = WindowsIdentity.GetCurrent().Name;
            // If there is no backslash, IndexOf returns -1, the start index becomes 0, and the
            // whole name is returned.
            return currentUserName.Substring(currentUserName.IndexOf("\\") + 1);
        }

        /// <summary>
        /// Get the full name "domainName\logonId"
        /// </summary>
        /// <param name="domain">may be null or empty</param>
        /// <param name="logonid">logon id</param>
        /// <returns>"domain\logid" if the domain is not empty or null, the plain logonId otherwise</returns>
        public static string GetFullNameForDomainAndLogon(string domain, string logonid)
        {
            if (!String.IsNullOrEmpty(domain))
            {
                // Example: "CORP" and "jsmith" give "CORP\jsmith". A null or empty domain gives
                // just "jsmith".
                return String.Format(CultureInfo.InvariantCulture, "{0}\\{1}", domain, logonid);
            }

            return logonid;
        }

        /// <summary>
        /// Parse a full name (of the form domain\\logonid) to give back the two separately
        /// </summary>
        /// <param name="fullLogon">String of the form domain\\logonid</param>
        /// <param name="domain">domain, if there is one, empty string otherwise</param>
        /// <param name="logon">logonid</param>
        public static void GetDomainAndLogonForFullName(string fullLogon, out string domain, out string logon)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(fullLogon,
                "fullLogon", "DMSecurityHelper.GetDomainAndLogonForFullName");

            // The split is made at the first backslash only. For example, "A\B\c" gives the domain
            // "A" and the logon "B\c".
            int idx = fullLogon.IndexOf('\\');
            if (idx != -1)
            {
                domain = fullLogon.Substring(0, idx);
                logon = fullLogon.Substring(idx + 1);
            }
            else
            {
                domain = "";
                logon = fullLogon;
            }
        }
    }

    /// <summary>
    /// DocuVault credentials exposed as a serializable type
    /// </summary>
    [Serializable]
    public class DVCredentials
    {
        public string dvAct { get; set; }

        public string dvPd { get; set; }

        public string dvDom { get; set; }

        public DVCredentials() { }
    }
}
