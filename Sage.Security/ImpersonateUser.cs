using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Sage.Security
{
    /// <summary>
    /// Runs the calling thread under another Windows account: LogonUser with the account's
    /// domain, name and password, then impersonation of the logged-on token until
    /// EndImpersonation or Dispose. LogonUser lives in advapi32 (Windows only).
    /// </summary>
    public class ImpersonateUser : IDisposable
    {
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        private readonly string _domain;
        private readonly string _account;
        private readonly string _password;
        private IntPtr _token = IntPtr.Zero;
        private WindowsImpersonationContext _context;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
            int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        public ImpersonateUser(string domain, string account, string password)
        {
            _domain = domain;
            _account = account;
            _password = password;
        }

        /// <summary>
        /// Logs the account on (once) and impersonates it on the calling thread.
        /// </summary>
        public void BeginImpersonation()
        {
            if (_context != null)
            {
                return;
            }
            if (_token == IntPtr.Zero)
            {
                if (!LogonUser(_account, _domain, _password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out _token))
                {
                    _token = IntPtr.Zero;
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            _context = WindowsIdentity.Impersonate(_token);
        }

        /// <summary>
        /// Returns the thread to its own account; nothing happens when no impersonation is active.
        /// </summary>
        public void EndImpersonation()
        {
            if (_context != null)
            {
                _context.Undo();
                _context.Dispose();
                _context = null;
            }
        }

        public void Dispose()
        {
            EndImpersonation();
            if (_token != IntPtr.Zero)
            {
                CloseHandle(_token);
                _token = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }
    }
}
