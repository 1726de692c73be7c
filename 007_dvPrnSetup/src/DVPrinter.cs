/*
 * Installs and configures a Windows printer by running rundll32 with printui.dll and by calling
 * the PRNADMINLib COM print-admin objects. Callers set the name, port, share, driver and version
 * properties first, because the install methods build their command lines from those fields rather
 * than from parameters. A typical path creates a port, installs the driver through InstallDriver,
 * and then calls Create. Create runs printui commands and writes string values into the machine
 * registry under the printer's key. ConnectToShare instead reads a server name from an XML file
 * and connects to that server's printer, while GetOSName and IsOS32bit choose which printui
 * argument set and which INF file are used.
 */
#region Imports

using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using System.Xml;
using System.Windows.Forms;

#endregion

namespace dvPrnSetup
{
    public class DVPrinter
    {

        #region CONSTANTS2

        /// <summary>
        /// Registry path read by IsOS32bit to get the machine-wide PROCESSOR_ARCHITECTURE value,
        /// which separates a 32-bit process on a 64-bit OS from a real 32-bit OS.
        /// </summary>
        const string REG_KEY_PROCARCH = @"System\CurrentControlSet\Control\Session Manager\Environment";
        /// <summary>
        /// These three strings must match what GetOSName returns, because the install methods
        /// compare its result to them with Equals.
        /// </summary>
        const string win2K3 = @"Windows Server 2003";
        const string WinXP  = @"Windows XP";
        const string winVista = @"Windows Vista"; 
        /// <summary>
        /// Passed to printui as the /v driver version on Windows Server 2003, and set as
        /// DriverVersion in the InstallDriver fallback.
        /// </summary>
        const string win2kDriverVersion = "Windows NT or 2000";
        /// <summary>
        /// Sent as the /h architecture in most printui argument sets and as the COM driver
        /// architecture in InstallDriver.
        /// </summary>
        const string driverArchitechture = "Intel";

        /// <summary>
        /// Printer name whose registry keys receive the native-printer values in Create, and the
        /// printer that CreatePort(string) deletes on its handled error code.
        /// </summary>
        const string nativeFilePrinter = "NativeFilePrinter";

        #endregion

        #region Declarartion Area

        /// <summary>
        /// One COM print-admin object, reused for the port add, printer delete and driver add
        /// calls.
        /// </summary>
        private PRNADMINLib.PrintMasterClass _master = new PRNADMINLib.PrintMasterClass();
        private string _portName = "";
        private string _printerName= "";
        private string _shareName = "";
        private string _driverName = "";
        private string _driverInfFile = "";
        private string _driverPath = "";
        private string _x64_driverPath = "";
        private string _dmServerNameXmlFullPath = "";
        private string _dmVersion = "";
        private string _x64_driverInfFile = "";
        /// <summary>
        /// Cached result of IsOS32bit; it keeps its earlier value, false at first, when the
        /// architecture is unknown or the registry key cannot be opened.
        /// </summary>
        private bool bOS32bit = false;

        #endregion

        public DVPrinter()
        {
        }

        #region Public Methods

        /// <summary>
        /// Blocks until rundll32 exits, so successive printui commands run strictly one after
        /// another; any exception while starting is caught and dropped, and the exit code is not
        /// read.
        /// </summary>
        public void _RunPrintuiDll(string options)
        {
            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = @"rundll32.exe";
                    process.StartInfo.Arguments = "printui.dll,PrintUIEntry " + options;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = true;
                    process.Start();
                    process.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                string sMsg = ex.Message;
            }
        }

        /// <summary>
        /// Expects the printer's PrinterDriverData and PrinterSettings keys to exist already, so it
        /// must run after the printer is created. The native branch uses the printername argument
        /// and a fixed device value. The other branch ignores that argument, uses the PrinterName
        /// property and writes a dynamic device value.
        /// </summary>
        private void _WriteRegistrySettings(string dvHostName, string dvName, bool isNativePrinter,
                                           string printername)
        {
            if(isNativePrinter)
            {
                using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers\" + printername + @"\PrinterDriverData", true))
                {
                    registryKey.SetValue("COMPUTER_STR", dvHostName);
                    registryKey.SetValue("DOCUBASE_STR", dvName);
                    registryKey.SetValue("DEVICE_STR", "<None>");
                    registryKey.SetValue("DOMAIN_STR", "<Internet>");

                }

                using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers\" + printername + @"\PrinterSettings", true))
                {
                    registryKey.SetValue("DEVICE_STR", "<None>");
                    registryKey.SetValue("DOCUBASE_STR", dvName);
                    registryKey.SetValue("SERVER_STR", dvHostName);

                }
            }
            else
            {

                using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers\" + _printerName + @"\PrinterDriverData", true))
                {
                    registryKey.SetValue("COMPUTER_STR", dvHostName);
                    registryKey.SetValue("DOCUBASE_STR", dvName);
                    registryKey.SetValue("DEVICE_STR", "<dynamic>");
                    registryKey.SetValue("DOMAIN_STR", "<Internet>");

                }

                using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers\" + _printerName + @"\PrinterSettings", true))
                {
                    registryKey.SetValue("DEVICE_STR", "<dynamic>");
                    registryKey.SetValue("DOCUBASE_STR", dvName);
                    registryKey.SetValue("SERVER_STR", dvHostName);

                }
            }
        }

        /// <summary>
        /// Used as the /r port in the printui argument sets and as the port name CreatePort adds.
        /// </summary>
        public string PortName
        {
            get
            {
                return _portName;
            }
            set
            {
                _portName = value;
            }
        }

        /// <summary>
        /// Used as the /b or /n printer name in printui commands and as the registry key name in
        /// the non-native branch of _WriteRegistrySettings.
        /// </summary>
        public string PrinterName
        {
            get
            {
                return _printerName;
            }
            set
            {
                _printerName = value;
            }
        }

        public string ShareName
        {
            get
            {
                return _shareName;
            }
            set
            {
                _shareName = value;
            }
        }

        public string DriverName
        {
            get
            {
                return _driverName;
            }
            set
            {
                _driverName = value;
            }
        }

        public string DriverInfFile 
        {
            get 
            {
                return _driverInfFile;
            }
            set 
            {
                _driverInfFile = value;
            }
        }

        /// <summary>
        /// InstallDriver uses this instead of DriverInfFile whenever IsOS32bit returns false.
        /// </summary>
        public string x64_DriverInfFile
        {
            get
            {
                return _x64_driverInfFile;
            }
            set
            {
                _x64_driverInfFile = value;
            }
        }

        /// <summary>
        /// Folder joined with the INF file name and passed to printui as the /l source path.
        /// </summary>
        public string DriverPath
        {
            get
            {
                return _driverPath;
            }
            set
            {
                _driverPath = value;
            }
        }

        public string x64_DriverPath
        {
            get
            {
                return _x64_driverPath;
            }
            set
            {
                _x64_driverPath = value;
            }
        }

        public string DMServerNameXmlFullPath
        {
            get
            {
                return _dmServerNameXmlFullPath;
            }
            set
            {
                _dmServerNameXmlFullPath = value;
            }
        }

        /// <summary>
        /// Selects the version folder in the path GetServerName reads.
        /// </summary>
        public string DMVersion
        {
            get
            {
                return _dmVersion;
            }
            set
            {
                _dmVersion = value;
            }
        }

        /// <summary>
        /// Any COMException from the delete is caught, so this call never throws that type to its
        /// caller.
        /// </summary>
        public void DeletePrinter(string name)
        {
            try
            {
                PRNADMINLib.Printer printer = new PRNADMINLib.PrinterClass();
                printer.PrinterName = name;
                _master.PrinterDel(printer);
            }
            catch (COMException)
            {
            }

        }

        /// <summary>
        /// Adds a local port named by PortName; the one COM error code tested below is tolerated
        /// and any other COM error is rethrown.
        /// </summary>
        public void CreatePort()
        {
            try
            {
                PRNADMINLib.PortClass port = new PRNADMINLib.PortClass();
                port.ServerName = "";
                port.PortName = _portName;
                port.PortType = 3;
                port.SNMP = 0;
                _master.PortAdd(port);
            }
            catch (COMException ex)
            {
                if (ex.ErrorCode != -2147024713)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Stores portName into the PortName field before the COM call, so later printui commands
        /// use it even when PortAdd throws.
        /// </summary>
        public void CreatePort(string portName)
        {
            try
            {
                PRNADMINLib.PortClass port = new PRNADMINLib.PortClass();
                port.ServerName = "";
                _portName = portName;
                port.PortName = portName;
                port.PortType = 3;
                port.SNMP = 0;
                _master.PortAdd(port);
            }
            catch (COMException ex)
            {
                //The following error occurs where there exists a different printer that uses 
                //the port the client is trying to use to install a DV printer. This error is 
                //coming from PRNADMIN.dll if there is no logon context.
                if (ex.ErrorCode == -2147024713)
                {
                    // Deletes the printer named by nativeFilePrinter; the port add is not retried
                    // afterwards, so the method simply returns.
                    DeletePrinter(nativeFilePrinter);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// GetSystemInfo reports x86 to a 32-bit process even on 64-bit Windows, so the registry
        /// value decides in that case. For example, on 64-bit Windows a 32-bit process gets INTEL,
        /// reads AMD64 from the registry, finds "64", and returns false. A 64-bit process gets
        /// AMD64 and returns false at once.
        /// </summary>
        public bool IsOS32bit()
        {
            NativeMethods.SYSTEM_INFO lpSystemInfo;
            NativeMethods.GetSystemInfo(out lpSystemInfo);


            switch (lpSystemInfo.ProcessorInformation.wProcessorArchitecture)
            {
                case NativeMethods.Architecture.PROCESSOR_ARCHITECTURE_INTEL:
                    //Check to see if this environment is a 32 on 64 bit environment.
                    RegistryKey regKeyProcArch = Registry.LocalMachine.OpenSubKey(REG_KEY_PROCARCH, true);
                    if (regKeyProcArch != null)
                    {
                        Object objProcArch = regKeyProcArch.GetValue("PROCESSOR_ARCHITECTURE");
                        string sProcArchitecture = objProcArch.ToString();
                        if (sProcArchitecture.Contains("64"))
                        {
                            bOS32bit = false;
                        }
                        else
                        {
                            bOS32bit = true;
                        }
                    }
                    break;

                case NativeMethods.Architecture.PROCESSOR_ARCHITECTURE_IA64:
                    bOS32bit = false;
                    break;

                case NativeMethods.Architecture.PROCESSOR_ARCHITECTURE_AMD64:
                    bOS32bit = false;
                    break;

                // Leaves bOS32bit at whatever the last call set; any other architecture value also
                // matches no case and does the same.
                case NativeMethods.Architecture.PROCESSOR_ARCHITECTURE_UNKNOWN:
                    break;
            }

            return bOS32bit;
        }

        /// <summary>
        /// When connectToShare is true, an /ia driver-only command keyed by the driver name is used
        /// and the port is forced to LPT1:. Otherwise an /if command installs a printer named
        /// PrinterName. On XP and Server 2003 the command includes /h architecture and /l path, and
        /// on Vista those are left out.
        /// </summary>
        private void InstallDMPrinterDriver(string driverInfFile, bool connectToShare)
        {

                string args;

                string printName;
                //Deviating for XP as com API is failing in XP while adding the driver.
                if (connectToShare)
                {
                    // Overwrites the shared PortName field, so every later command from this
                    // instance also uses LPT1:.
                    _portName = "LPT1:";
                    printName = @" /ia /b """ + _driverName + "\"";
                }
                else
                {
                    printName = @" /if /b """ + _printerName + "\"";
                }
                try
                {
                    if (GetOSName().Equals(WinXP))
                    {
                        args = printName + @" /f """ + driverInfFile + @""" /r """ + _portName + @""" /m """ + _driverName + @""" /h """ + driverArchitechture + @""" /l """ + _driverPath + "\"";

                    }

                    else if (GetOSName().Equals(win2K3))
                    {
                        args = printName + @" /f """ + driverInfFile + @""" /r """ + _portName + @""" /m """ + _driverName + @""" /h """ + driverArchitechture + @""" /l """ + _driverPath + "\"";
                    }
                    else if (GetOSName().Equals(winVista))
                    {
                        args = printName + @" /f """ + driverInfFile + @""" /r """ + _portName + @""" /m """ + _driverName + "\"";
                    }
                    else
                    {
                        // On any OS name other than XP, 2003 or Vista, and only for a local
                        // install, the driver is first installed on its own with /ia before the
                        // main command runs.
                        if (!connectToShare)
                        {
                            args = " /ia /b \"" + _driverName + @""" /f """ + driverInfFile + @""" /r """ + _portName + @""" /m """ + _driverName + @""" /h """ + driverArchitechture + @""" /l """ + _driverPath + "\"";
                            _RunPrintuiDll(args);
                        }
                        args = printName + @" /f """ + driverInfFile + @""" /r """ + _portName + @""" /m """ + _driverName + @""" /h """ + driverArchitechture + @""" /l """ + _driverPath + "\"";

                    }
                    _RunPrintuiDll(args);
                }
                catch (Exception ex)
                {
                    string sMsg = ex.Message;
                }
        }

        /// <summary>
        /// InstallDMPrinterDriver already issues an /if install of the printer, and this then runs
        /// a second, quiet /if install of the same printer. On Windows Server 2003 that second
        /// command also passes /v with the NT/2000 driver version.
        /// </summary>
        public void InstallPrinterUsingRun32dll(string driverInfFile)
        {
            //Deviating for XP as com API is failing in XP while adding the driver.
            InstallDMPrinterDriver(driverInfFile, false);

            string args = " /if /b \"" + _printerName + @""" /f """ + driverInfFile + @""" /r """ + _portName + @""" /m """ + _driverName + @""" /h """ + driverArchitechture + @""" /l """ + _driverPath + "\"" + @" /q ";
            if (GetOSName().Equals(win2K3))
            {
                args = " /if /b \"" + _printerName + @""" /f """ + driverInfFile + @""" /r """ + _portName + @""" /m """ + _driverName + @""" /h """ + driverArchitechture + @""" /v """ + win2kDriverVersion + @""" /l """ + _driverPath + "\"" + @" /q ";
            }
            _RunPrintuiDll(args);

        }

        public void InstallDriver(bool connectToShare)
        {

            PRNADMINLib.DriverClass driver = new PRNADMINLib.DriverClass();
            driver.ModelName = _driverName;
            driver.DriverArchitecture = driverArchitechture;
            driver.Path = _driverPath;       
            // For example, DriverPath C:\drv with DriverInfFile a.inf gives C:\drv\a.inf.
            driver.InfFile = _driverPath + "\\" + _driverInfFile;
            
            // Each IsOS32bit call rereads the architecture and updates the cached field.
            if (!IsOS32bit())
            {
                driver.InfFile = _driverPath + "\\" + _x64_driverInfFile;
            }
            driver.ServerName = "";

            try
            {
                if (!IsOS32bit() && GetOSName().Equals(winVista))
                {
                    InstallDMPrinterDriver(driver.InfFile, connectToShare);
                }
                else
                {
                    InstallDMPrinterDriver(driver.InfFile, connectToShare);
                }
            }
            catch (COMException ex)
            {
                int sErrorCode = ex.ErrorCode;
            }
            catch (Exception)
            {
                // The COM DriverAdd call is reached only from this non-COM exception handler. It
                // uses the driver object built above with the NT/2000 version string.
                driver.DriverVersion = win2kDriverVersion;
                _master.DriverAdd(driver);
            }
        }

        /// <summary>
        /// Runs printui for non-native printers only, then always writes registry values and, for
        /// non-native printers, asks about the default printer. Because those steps sit in finally,
        /// they run both on success and when the try block rethrows.
        /// </summary>
        public void Create(bool share, bool isNativePrinter)
        {
            string cmdArgs = string.Empty;
            try
            {
                //Only create connect port to native printer in this method. for shares, use ConnectShare method.
                if (!isNativePrinter)
                {
                    // /Xg with /f writes the printer's settings to results.txt; there is no space
                    // between /n and the quoted name.
                    cmdArgs = @"/f results.txt /Xg /n""" + _printerName + @"""";
                    _RunPrintuiDll(cmdArgs);

                    cmdArgs = "";

                    if (share)
                    {
                        // /Xs sets the share name and adds the Shared attribute to the existing
                        // printer.
                        cmdArgs = " /Xs /n \"" + _printerName + "\" sharename \"" + _shareName + "\" attributes +Shared";
                        _RunPrintuiDll(cmdArgs);
                    }
                }
            }
            catch (COMException ex)
            {
                //Catching the exception where when there is no logon context prnadmin.dll's driveradd function 
                //fails with Unspecified Error exception. This happens when we attempt to connect to and existing 
                //printer driver.
                if (ex.ErrorCode == -2147023095)
                {
                    // For this handled error code, the settings query and share commands are
                    // repeated only when sharing was requested.
                    if (share)
                    {
                        cmdArgs = @"/f results.txt /Xg /n""" + _printerName + @"""";
                        _RunPrintuiDll(cmdArgs);

                        cmdArgs = " /Xs /n\"" + _printerName + "\" sharename \"" + _shareName + "\" attributes +Shared";
                        _RunPrintuiDll(cmdArgs);
                    }
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Uses the local machine name as the host value and always passes
                // nativeFilePrinter, which only the native branch uses as the key name.
                _WriteRegistrySettings(System.Environment.MachineName, "DocuVault", isNativePrinter, nativeFilePrinter);

                //Ask the user if they would like to set the DV as their default printer. 
                if (!isNativePrinter)
                {
                    // Shows a modal message box, so this call needs an interactive desktop session
                    // and waits for the user.
                    DialogResult diaresult = System.Windows.Forms.MessageBox.Show("Click Yes to set DocuVault as default printer", "DocuVault Printer", MessageBoxButtons.YesNo);
                    if (diaresult == DialogResult.Yes)
                    {
                        // /y sets the default printer; the name here is fixed rather than taken
                        // from PrinterName.
                        cmdArgs = @"/y /n""DocuVault""";
                        _RunPrintuiDll(cmdArgs);
                    }
                }
            }

        }

        /// <summary>
        /// This method determines the operating system on which it is running and returns a string with the
        /// operating system name.
        /// </summary>
        /// <returns>operating system running on</returns>
        public static string GetOSName()
        {
            // Any platform or version combination that is not matched returns UNKNOWN, which sends
            // the installers to their default branch. Every NT major version 6 maps to the Vista
            // name, so 6.x releases take the Vista argument set.
            OperatingSystem os = Environment.OSVersion;
            String osName = "UNKNOWN";

            switch (os.Platform)
            {
                case PlatformID.Win32Windows:
                    switch (os.Version.Minor)
                    {
                        case 0:
                            osName = "Windows 95";
                            break;
                        case 10:
                            if (os.Version.Revision.ToString() == "2222A")
                                osName = "Windows 98 Second Edition";
                            else
                                osName = "Windows 98";
                            break;
                        case 90:
                            osName = "Windows Me";
                            break;
                    }
                    break;
                case PlatformID.Win32NT:
                    switch (os.Version.Major)
                    {
                        case 3:
                            osName = "Windows NT 3.51";
                            break;
                        case 4:
                            osName = "Windows NT 4.0";
                            break;
                        // For example, 5.1 gives the XP name and 5.2 the Server 2003 name, while a
                        // minor version above 2 stays UNKNOWN.
                        case 5:
                            if (os.Version.Minor == 0)
                                osName = "Windows 2000";
                            else if (os.Version.Minor == 1)
                                osName = WinXP;
                            else if (os.Version.Minor == 2)
                                osName = win2K3;
                            break;
                        case 6:
                            osName = winVista;
                            break;
                    }
                    break;
            }

            return osName;
        }

        /// <summary>
        /// Reads DMServerName.xml from a DMVersion-named folder under the common application data
        /// folder and returns an attribute of the first DMServer element. Setting XmlResolver to
        /// null stops external resources from being resolved while loading. A missing file, element
        /// or attribute throws to the caller.
        /// </summary>
        public string GetServerName()
        {
            string sCommonAppData_SageMax = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            // For example, DMVersion 7.0 gives
            // <CommonAppData>\...\DocumentManagement\7.0\DMClient\DMServerName.xml.
            string sDMServerPath = sCommonAppData_SageMax + @"\" + @"Sage\DocumentManagement" + "\\" + DMVersion + @"\DMClient\DMServerName.xml";
            XmlTextReader XmlDMServerNameReader = new XmlTextReader(sDMServerPath);
            XmlDMServerNameReader.XmlResolver = null;
            XmlDocument XmlDMServerDoc = new XmlDocument();
            XmlDMServerDoc.Load(XmlDMServerNameReader);
            // Attributes[0] takes the first attribute whatever its name, so attribute order in the
            // file decides the result.
            string sDMServerName = XmlDMServerDoc.SelectSingleNode("//DMServer").Attributes[0].Value;
            XmlDMServerNameReader.Close();
            return sDMServerName;
        }

        /// <summary>
        /// First queries the remote printer's settings into results.txt, then adds a per-machine
        /// connection with /ga. For example, server srv1 and printer P give \\srv1\P for both
        /// commands.
        /// </summary>
        public void ConnectToShare()
        {
            //Install printer for Share Connection
            string sDMServerName = GetServerName();
            string args = @"/f results.txt /Xg /n""\\" + sDMServerName + "\\" + _printerName + @"""";
            _RunPrintuiDll(args);

            args = @"/ga /n""\\" + sDMServerName + "\\" + _printerName + @"""";
            _RunPrintuiDll(args);
        }

        #endregion

    }

    /// <summary>
    /// Platform invoke declarations; in this file only IsOS32bit calls into them.
    /// </summary>
    internal static class NativeMethods
    {
        #region External dll Imports

        [DllImport("kernel32.dll", EntryPoint = "GetSystemInfo", CharSet = CharSet.Auto)]
        internal static extern void GetSystemInfo(out SYSTEM_INFO systemInfo);

        #endregion

        #region Windows Operating System detection

        //Operating System Flags
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct InternalSYSTEM_INFO
        {
            /// <summary>
            /// These two 16-bit fields mirror the union at the start of the native SYSTEM_INFO, so
            /// the architecture sits in the first word.
            /// </summary>
            public Architecture wProcessorArchitecture;
            public short wReserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SYSTEM_INFO
        {
            /// <summary>
            /// Field order and sizes must match the native struct because GetSystemInfo fills it by
            /// sequential layout. IntPtr and UIntPtr keep the pointer-sized fields right in both
            /// 32- and 64-bit processes.
            /// </summary>
            public InternalSYSTEM_INFO ProcessorInformation;
            public int dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public UIntPtr dwActiveProcessorMask;
            public int dwNumberOfProcessors;
            public int dwProcessorType;
            public int dwAllocationGranularity;
            public int dwProcessorLevel;
            public int dwProcessorRevision;
        }

        /// <summary>
        /// Backed by ushort to match the native 16-bit architecture field that IsOS32bit switches
        /// on.
        /// </summary>
        public enum Architecture : ushort
        {
            PROCESSOR_ARCHITECTURE_INTEL = 0,
            PROCESSOR_ARCHITECTURE_IA64 = 6,
            PROCESSOR_ARCHITECTURE_AMD64 = 9,
            PROCESSOR_ARCHITECTURE_UNKNOWN = 0xffff,
        }

        #endregion
    }
}
