using System;
using System.Security.Principal;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Checks that an operator's Windows account can still be used: domain and logon are given
    /// and, where Windows accounts can be looked up, the account exists.
    /// </summary>
    public class UserValidation
    {
        public bool Validate(string domain, string logonId)
        {
            if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(logonId))
                return false;
            if (domain.IndexOfAny(new char[] { '\\', '/' }) >= 0 || logonId.IndexOfAny(new char[] { '\\', '/' }) >= 0)
                return false;
            // Accounts are looked up only where the operating system keeps them.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return true;
            try
            {
                new NTAccount(domain, logonId).Translate(typeof(SecurityIdentifier));
                return true;
            }
            catch (IdentityNotMappedException)
            {
                return false;
            }
        }
    }
}
