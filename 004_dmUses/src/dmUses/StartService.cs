/*
 * Switches a Windows service to run under an administrator account, given as domain\account
 * together with a password. Start validates the input, logs the account on through LogonUser to
 * obtain a WindowsIdentity and checks its administrator membership. It then adds the account to a
 * super role, stops the service, sets the service's start account and password through WMI, starts
 * it again and finally saves the credentials through DVImpersonator. StopWindowsService and
 * IsWindowsServiceStarted poll the service status every TimeInterval milliseconds, up to
 * TimeLimit. Failures are logged and shown in a message box, and the service is restarted if it
 * was left stopped.
 */
using System;
using System.Runtime.InteropServices;
using System.Management;
using System.Windows.Forms;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using dmUses.Resources;
using Sage.Diagnostics;
using VelraZo.CypressDVAAdapters;
using STO.LinkedSourceCodeFiles;
using VelraZo.DMCommon;

namespace dmUses
{
    public class StartService
    {
        private string _userName = null;
        private string _passWd = null;

        static string serviceName = "Cypress";
        /// <summary>
        /// Both values are in milliseconds. Polling every 100 ms within a 30000 ms budget allows at
        /// most 301 status checks before a wait gives up.
        /// </summary>
        private const int TimeLimit = 30000;
        private const int TimeInterval = 100;

        /// <summary>
        /// GetWindowsIdentity ignores this call's return value and judges success by whether the
        /// token handle stays zero.
        /// </summary>
        [DllImport("advapi32.dll")]
        private static extern bool LogonUser(string lpszUsername,
                                                string lpszDomain,
                                                string lpszPassword,
                                                int dwLogonType,
                                                int dwLogonProvider,
                                                ref IntPtr phToken);

        public string userName
        {
            set
            {
                _userName = value;
            }
        }

        public string Password
        {
            set
            {
                _passWd = value;
            }
        }
        
        /// <summary>
        /// Each failed check shows a message and returns before the service is touched. Any
        /// exception raised later goes to the catch, which logs it, shows it and restarts the
        /// service if it is stopped.
        /// </summary>
        public void Start(string userName, string passWord)
        {
            ArgumentValidator.ValidateNonEmptyString(userName, "DocuVaultAdminUserName", "dmUses.StartService");
            ArgumentValidator.ValidateNonEmptyString(passWord, "DocuVaultAdminUserPassword", "dmUses.StartService");

            try
            {
                if (userName.Length == 0 || passWord.Length == 0)
                {
                    MessageBox.Show(DMUses.msgEnterUserNamePwd, DMUses.msgAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                // Splits on backslash, so "CORP\svc" gives domain "CORP" and account "svc". Text
                // without a backslash gives one part and is rejected below, and any parts after
                // the second are ignored.
                string[] tempname = userName.ToString().Split(new char[] { '\\' });

                if (tempname.GetLength(0) < 2)
                {
                    MessageBox.Show(DMUses.msgEnterUserName, DMUses.msgAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                string accountName = tempname[1];
                string domainName = tempname[0];
                // A dot stands for the local machine, so ".\admin" becomes the machine name as
                // domain and "admin" as account.
                if (domainName.Equals("."))
                {
                    domainName = System.Environment.MachineName;
                }

                //this code will return Administrator IF the User Name and Password are correct..
                WindowsIdentity OperatingUser = GetWindowsIdentity(accountName, domainName, passWord);
                if (OperatingUser == null)
                {
                    MessageBox.Show(DMUses.msgInvalidUserName, DMUses.strDMTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                //the user is the Administrator but check to see if the user is really an administrator
                // as "AnyUser" when promoted will return as Administrator even though they are not 
                // an administrator nor are they a member of the Administrator group.
                // We need to check if the user is in the built-in administrators group.
                if (!IsUserAdministrator(OperatingUser))
                {
                    MessageBox.Show(DMUses.msgInvalidUserName, DMUses.strDMTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                // Runs before the service is stopped. AddUserToSuperRole catches and logs its own
                // failures, so a role failure does not stop the rest of Start.
                AddUserToSuperRole(accountName, domainName, passWord);

                // The true or false result is not checked, so Start goes on to the account change
                // either way.
                StopWindowsService(serviceName);

                string Uname = "select * from Win32_Service where StartName like '";
                Uname += userName.Replace('\\', '%').Replace("'", "\\'");
                Uname += "'";

                ObjectQuery oQuery = new ObjectQuery(Uname);
                ManagementObjectSearcher mSearcher = new ManagementObjectSearcher(oQuery);
                ManagementObjectCollection collection = mSearcher.Get();

                string serviceNameQuery = "Win32_Service.Name='";
                serviceNameQuery += serviceName;
                serviceNameQuery += "'";

                ManagementObject mo = new ManagementObject(serviceNameQuery);
                // Win32_Service.Change takes its arguments by position. Only the start account
                // name and start password slots are filled, and the nulls leave the other settings
                // as they are.
                mo.InvokeMethod("Change",
                                                 new object[] { null, null, 
	                                            null, null, null,
	                                            null, userName, passWord, 
	                                            null, null, null});

                // Started only after Change, so this run uses the new start account.
                IsWindowsServiceStarted(serviceName);

                // Saved last, so the file is written only when no earlier step threw. The
                // arguments go in the order account, password, domain to match SaveCredentials.
                DVImpersonator.SaveCredentials(accountName, passWord, domainName);
            }
            catch (Exception ex)
            {
                string TemString = ex.Message;
                EventLogger.WriteMessage(DMUses.msgAppTitle, TemString, MessageType.Error);
                MessageBox.Show(TemString, DMUses.msgAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                try
                {
                    // Restarts only a stopped service, so a failure after StopWindowsService does
                    // not leave it down. Errors here are swallowed, so the first error stays the
                    // one reported.
                    if (new ServiceController(serviceName).Status == ServiceControllerStatus.Stopped)
                        IsWindowsServiceStarted(serviceName);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Requests a stop, then refreshes and checks the status every TimeInterval. A stop first
        /// seen on the 50th check leaves j at 5000 and returns true. A service that never stops
        /// leaves j at 30100 and returns false. Any exception from ServiceController also gives
        /// false.
        /// </summary>
        private bool StopWindowsService(string serviceName)
        {
            bool result = true;

            try
            {
                ServiceController myService = new ServiceController(serviceName);
                
                myService.Stop();

                int j = 0;
                while (j <= TimeLimit)
                {
                    Thread.Sleep(TimeInterval);
                    j += TimeInterval;

                    myService.Refresh();

                    if (myService.Status == ServiceControllerStatus.Stopped)
                    {
                        // Task has completed, exit loop
                        break;
                    }
                }
                // Uses >=, so a stop first seen when j reaches exactly 30000 also counts as a
                // timeout.
                if (j >= TimeLimit)
                {
                    // Out of time, time to give up!
                    result = false;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Works like StopWindowsService but waits for Running. An exception also shows the user a
        /// message about the log-on-as-service right, while a timeout returns false with no
        /// message.
        /// </summary>
        private bool IsWindowsServiceStarted(string serviceName)
        {
            bool result = true;
            
            try
            {
                ServiceController myService = new ServiceController(serviceName);
                
                myService.Start();
                
                int j = 0;
                while (j <= TimeLimit)
                {
                    Thread.Sleep(TimeInterval);
                    j += TimeInterval;
                    
                    myService.Refresh();

                    if (myService.Status == ServiceControllerStatus.Running)
                    {
                        //Task has completed, exit loop
                        break;
                    }
                }
                if (j >= TimeLimit)
                {
                    // Out of time, time to give up!
                    result = false;
                }
            }
            catch (Exception)
            {
                result = false;
                string strMsgForUser = "The Cypress windows service could not be started.\n\nYou must first add the 'log on as service' right, and then set up \nthe DocuVault Administrator account for that user.\n\nFor more information, click Help on the Change Registration and\nUses window.";
                MessageBox.Show(strMsgForUser, DMUses.msgAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);                
            }
            return result;
        }
        
        /// <summary>
        /// Maps Environment.OSVersion to a display name. Unlisted platforms or versions keep
        /// "UNKNOWN", and every major version 6 is reported as Vista, a result IsUserAdministrator
        /// depends on.
        /// </summary>
        public static string GetOSName()
        {
            String OSName = "UNKNOWN";
            System.OperatingSystem OS = Environment.OSVersion;
            switch (OS.Platform)
            {
                case PlatformID.Win32Windows:  // Windows 95/98/ME
                    switch (OS.Version.Minor)
                    {
                        case 0:
                            OSName = "Windows 95";
                            break;
                        case 10:
                            // Windows 98 first edition is version 4.10
                            // Windows 98 and Windows 98 SE differ in the revision field of the version
                            if (OS.Version.Revision.ToString() == "2222A")
                                OSName = "Windows 98 Second Edition";
                            else
                                OSName = "Windows 98";
                            break;
                        case 90:
                            OSName = "Windows Me";
                            break;
                    }
                    break;

                case PlatformID.Win32NT:  // Windows NT/2000/XP
                    switch (OS.Version.Major)
                    {
                        case 3:
                            OSName = "Windows NT 3.51";
                            break;
                        case 4:
                            OSName = "Windows NT 4.0";
                            break;
                        case 5:
                            // Minor versions above 2 under major version 5 match no branch and
                            // stay "UNKNOWN".
                            if (OS.Version.Minor == 0)
                                OSName = "Windows 2000";
                            else if (OS.Version.Minor == 1)
                                OSName = "Windows XP";
                            else if (OS.Version.Minor == 2)
                                OSName = "Windows Server 2003";
                            break;
                        case 6:
                            OSName = "Windows Vista";
                            break;
                    }
                    break;
            }
            return OSName;
        }

        /// <summary>
        /// Returns null for a failed logon or for any exception, so Start treats null as a bad
        /// account or password. When isUnix is set, no password is checked and the identity is
        /// built from the name alone.
        /// </summary>
        private static WindowsIdentity GetWindowsIdentity(string userName, string Domain, string Password)
        {
            bool isUnix = (int)Environment.OSVersion.Platform == 128;

            WindowsIdentity user = null;

            try
            {
                if (isUnix)
                {
                    user = new WindowsIdentity(userName);
                }
                else
                {
                    // Starts at zero, so a handle still zero after LogonUser is taken as a failed
                    // logon.
                    IntPtr pExistingTokenHandle = new IntPtr(0);

                    LogonUser(userName, Domain, Password, 2, 0,
                       ref pExistingTokenHandle);

                    if (pExistingTokenHandle == IntPtr.Zero)
                        return null;

                    user = new WindowsIdentity(pExistingTokenHandle);
                }
            }
            catch( Exception )
            {
                return null;
            }
            return user;
        }

        public static void AddUserToSuperRole(string userName, string domain, string password)
        {
            CypressDvaAdapterRoles roleAdapter = null;
            try
            {
                roleAdapter = new CypressDvaAdapterRoles();
                roleAdapter.Connect("DocuVault", "127.0.0.1");
                CypressUser loginUser = new CypressUser(domain, userName, CypressPermissionsHelper.GetSuperRolePermissions());
                CypressRoleCollection roles = roleAdapter.GetRolesFromDV();
                CypressRole superRole = roles["Super Role"];
                string key = DMSecurityHelper.GetFullNameForDomainAndLogon(domain, userName);
                CypressUser superRoleUser = superRole.MemberList[key];
                // A null lookup means the account is not yet a member. The Contains check on
                // FullName below still guards the Add against a key that is already present.
                if (superRoleUser == null)
                {
                    superRoleUser = new CypressUser(domain, userName, CypressPermissionsHelper.GetSuperRolePermissions());
                    if (!superRole.MemberList.Contains(superRoleUser.FullName))
                        superRole.MemberList.Add(superRoleUser.FullName, superRoleUser);
                    roleAdapter.UpdateRoleInDV(superRole);
                }
                
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                EventLogger.LogException(ex);
            }
            finally
            {
                if (roleAdapter != null)
                    roleAdapter.Disconnect();
            }
        }

        /// <summary>
        /// Checks whether the identity is in the built-in Administrators role. On a system
        /// GetOSName names as Vista, a failed check becomes true. UnauthorizedAccessException gives
        /// false without logging, and any other exception is logged and gives false.
        /// </summary>
        public bool IsUserAdministrator(WindowsIdentity user)
        {
            try
            {
                //get a WindowsPrincipal instance for the Windows-User
                WindowsPrincipal principal = new WindowsPrincipal(user);
                //ask, if that user is in the built-in administrator's group
                bool isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
                if (isAdmin == false)
                {
                    if (GetOSName().Equals("Windows Vista"))
                        isAdmin = true;
                }
                return isAdmin;
            }
                //catch, if the property IsInRole isn't supported on Win9x. Just return false then.
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Stops the service only when it is running and does not wait for the stop to finish,
        /// unlike StopWindowsService.
        /// </summary>
        private void StopService(string serviceName)
        {
            ServiceController sc = new ServiceController(serviceName);
            if (sc.Status == ServiceControllerStatus.Running)
                sc.Stop();
        }
    }
}
