/*
 * Turns a demo mode on, off or checks it from the command line. ParseCommandLine folds the
 * switches into one Action flag set, and Run then calls its steps in a fixed order: user check,
 * GAC install or removal, hub service check, XML write or check, then a closing message. Each step
 * reads that shared flag set and returns at once when its flag is not set. Any failure surfaces as
 * an exception that Main catches, reports and turns into exit code 1.
 */
using System;
using System.EnterpriseServices.Internal;
using System.IO;
using System.Security;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Xml.XPath;

using Microsoft.Win32;

using Sage.Configuration;

namespace Sage.DMDemoUtil
{
    /// <summary>
    /// Bit flags, so several switches on one command line can combine into one value by OR-ing.
    /// </summary>
    [Flags]
	internal enum Action : int
	{
        None         = 0x00, // 0000 0000 (Default)
        Install      = 0x01, // 0000 0001
        Verify       = 0x02, // 0000 0010
        Uninstall    = 0x04, // 0000 0100
        AddUsers     = 0x08, // 0000 1000
        RemoveUsers  = 0x10, // 0001 0000
        Help         = 0x20, // 0010 0000
    }

    /// <summary>
    /// Holds the parsed flag set in _action. ParseCommandLine must run before Run, since every step
    /// decides what to do from that field alone.
    /// </summary>
    internal class DmDemoUtil
	{
        private Action _action = Action.None;

        /// <summary>
        /// Switches are matched exactly and case by case, so "-I" works but "--i" or "/install"
        /// only prints a warning and is skipped. Returns false for no usable switch, for help
        /// alone, or for install together with uninstall.
        /// </summary>
        internal bool ParseCommandLine(string[] args)
        {
            var isValid = true;
            foreach (var param in args)
            {
                switch (param)
                {
                    case "/i":
                    case "/I":
                    case "-i":
                    case "-I":
                        // Install always brings Verify with it, so "-i" also runs the user check
                        // and the hub service check. The service is started if needed.
                        _action |= Action.Install | Action.Verify;
                        break;
                    
                    case "/u":
                    case "/U":
                    case "-u":
                    case "-U":
                        _action |= Action.Uninstall;
                        break;

                    case "/v":
                    case "/V":
                    case "-v":
                    case "-V":
                        _action |= Action.Verify;
                        break;

                    case "/?":
                    case "/h":
                    case "/H":
                    case "-?":
                    case "-h":
                    case "-H":
                        _action |= Action.Help;
                        break;

                    default:
                        Console.WriteLine(string.Format("Command Line Argument: '{0}' is not recognized and ignored.", param));
                        break;
                }
            }

            // Validate command line args
            if (_action == Action.None || _action == Action.Help)
            {
                isValid = false;
            }
            else if((_action & Action.Install) != 0 && (_action & Action.Uninstall) != 0)
            {
                Console.WriteLine("You cannot specify install and uninstall on the same command line");
                isValid = false;
            }
            
            return isValid;
        }

        /// <summary>
        /// Waits for Enter after printing, so the text stays readable when the tool is started from
        /// a window that closes on exit.
        /// </summary>
        internal void DisplayCommandLineOptions()
		{
			Console.WriteLine("\nDMDemoUtil usage:  DMDemoUtil [args]");
			Console.WriteLine("\n\twhere args can be the following:\n");
			Console.WriteLine("\t\t[-i | -I | /i | /I]  --> Install DemoMode");
			Console.WriteLine("\t\t[-u | -U | /u | /U]  --> Uninstall DemoMode");
            Console.WriteLine("\t\t[-v | -V | /v | /V]  --> Verify DemoMode");
			Console.WriteLine("\t\t[-h | -H | /h | /H | -? | /?]  --> Command Line help");
			Console.WriteLine("\n\tExamples:");
			Console.WriteLine("\t\tDMDemoUtil -i\t...installs DemoMode");
			Console.WriteLine("\t\tDMDemoUtil -u\t...uninstalls DemoMode");
            Console.WriteLine("\t\tDMDemoUtil -v\t...verifies DemoMode");
			Console.WriteLine("\t\tDMDemoUtil -h\t...command line help");
			Console.ReadLine();
		}

        /// <summary>
        /// Order matters. VerifyUser throws before any GAC or file change, and VerifyCypressService
        /// throws before ModifyXml. For "-i" with a service that cannot start, the assembly is
        /// already in the GAC but the XML file is left as it was.
        /// </summary>
        internal void Run()
        {
            VerifyUser();
            ModifyGac();
            VerifyCypressService();
            ModifyXml();
            DisplayFinish();
        }

        /// <summary>
        /// Copies each listed dll from the messaging folder into the shared folder read from the
        /// registry, overwriting any existing copy. A failed copy is rethrown with the file, both
        /// paths and the inner message.
        /// </summary>
        private void CopyMissingDlls()
        {
            if ((_action & Action.Install) != 0)
            {
                var missingDlls = new string[] { "Sage.LS1.Core.dll" };
                var sharedLocation = GetRTSPath();
                if (sharedLocation == null || sharedLocation == "")
                {
                    throw new Exception("Could not find RTS path.");
                }
                var LS1CommonDotDefaultFolder = GetTimberlineSharedFolderFromTheRegistry();
                if (LS1CommonDotDefaultFolder == null || LS1CommonDotDefaultFolder == "")
                {
                    throw new Exception("Could not find shared path.");
                }
                foreach (var dll in missingDlls)
                {
                    var sourcePath = string.Format(@"{0}\{1}", sharedLocation, dll);
                    var destPath = string.Format(@"{0}\{1}", LS1CommonDotDefaultFolder, dll);
                    try
                    {
                        File.Copy(sourcePath, destPath, true);
                    }
                    catch (Exception e)
                    {
                        throw new Exception(string.Format("Could not copy {0} from {1} to {2}\n\n{3}.",
                        dll, sourcePath, destPath, e.Message));
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the registry key is absent. The value is cast to string, so a
        /// non-string value there would throw.
        /// </summary>
        private string GetTimberlineSharedFolderFromTheRegistry()
        {
            string timberlineSharedFolder = null;
            
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Timberline\General");
            if (key != null)
            {
                timberlineSharedFolder = (string)key.GetValue("Shared Directory");
            }

            return timberlineSharedFolder;
        }

        private void DisplayFinish()
        {
            if ((_action & Action.Install) != 0)
            {
                Console.WriteLine("DemoMode successfully set!");
            }
            else if ((_action & Action.Uninstall) != 0)
            {
                Console.WriteLine("DemoMode successfully removed!");
            }
            else if ((_action & Action.Verify) != 0)
            {
                Console.WriteLine("DemoMode has been verified!");
            }

            Console.WriteLine("\nPress <Enter> key to close.");
            Console.ReadLine();
        }

        /// <summary>
        /// Runs only when Verify is set, which means "-i" or "-v" but not "-u" alone. The domain
        /// compare ignores case, so only a local machine account passes. Even then the process must
        /// be in the Administrators role.
        /// </summary>
        private void VerifyUser()
        {
            if ((_action & Action.Verify) == 0)
            {
                return;
            }
            
            if (string.Compare(Environment.UserDomainName, Environment.MachineName, true) != 0)
            {
                throw new SecurityException(string.Format("Logged on domain {0} must be the Local machine: {1}",
                    Environment.UserDomainName, Environment.MachineName));
            }

            var windowsIdentity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(windowsIdentity);
            if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                throw new SecurityException(string.Format("Logged on user {0} is not in the \"Administrators\" role.", 
                    Environment.UserName)); 
            }
        }

        /// <summary>
        /// Install wins over uninstall, and uninstall over verify, so "-u -v" removes the assembly
        /// rather than checking it. Verify only looks for the assembly's folder under the Windows
        /// GAC directory and does not load it.
        /// </summary>
        private void ModifyGac()
        {
            if ((_action & Action.Install) != 0)
            {
                var dllPath = GetDllPath();
                Publish publish = new Publish();
                publish.GacInstall(dllPath);
            }
            else if ((_action & Action.Uninstall) != 0)
            {
                var dllPath = GetDllPath();
                Publish publish = new Publish();
                publish.GacRemove(dllPath);
            }
            else if ((_action & Action.Verify) != 0)
            {
                var cypressDVAFolder = Environment.GetEnvironmentVariable("windir") + @"\Assembly\GAC\Cypress.DVA"; 
                if(!Directory.Exists(cypressDVAFolder))
                {
                    throw new FileLoadException("Cypress.DVA is not installed into the GAC.  Please re-run with the -i argument.");
                }
            }
        }

        /// <summary>
        /// The result always ends in a backslash, which GetDllPath relies on when it appends the
        /// file name with no separator.
        /// </summary>
        internal string GetRTSPath()
        {
            var sharedLocation = LibraryManager.SharedLibrariesLocation;
            return sharedLocation + @"\" + @"Messaging\Version 3.0\";
        }

        /// <summary>
        /// Throws rather than returning null, so a missing dll stops both install and uninstall
        /// before Publish is called.
        /// </summary>
        internal string GetDllPath()
        {
            var dllPath = string.Format(@"{0}{1}", GetRTSPath(), "Cypress.DVA.dll");
            if (File.Exists(dllPath))
            {
                return dllPath;
            }
            throw new FileNotFoundException("Cannot find Cypress.DVA.dll from Common Files location");
        }

        /// <summary>
        /// The service is only started when Install is set. With "-v" alone, or with "-u -v", a
        /// stopped service is an error. IsRunning is outside any try, so an unknown service name
        /// throws straight to Main.
        /// </summary>
        private void VerifyCypressService()
        {
            if ((_action & Action.Verify) == 0)
            {
                return;
            }

            var serviceManager = new ServiceManager();
            if (!serviceManager.IsRunning("Cypress"))
            {
                if ((_action & Action.Install) != 0)
                {
                    if (!serviceManager.Start("Cypress"))
                    {
                        throw new Exception("Cypress hub service is not running and cannot be started - make sure hardware key is inserted.");
                    }
                }
                else
                {
                    throw new Exception("Cypress hub service is not running.");
                }
            }
        }

        /// <summary>
        /// Install and uninstall replace the whole file with a single DMServer element naming this
        /// machine. They differ only in the DemoMode='true' attribute. Verify only reads the file
        /// and requires at least one DMServer element whose DemoMode is exactly 'true'.
        /// </summary>
        private void ModifyXml()
        {
            var machineName = Environment.MachineName;
            var xmlServerName= string.Empty;

            if ((_action & Action.Install) != 0)
            {
                xmlServerName = string.Format("<DMServer ServerName='{0}' Docuvault='DocuVault' DemoMode='true' LeaseInterval='3' />", machineName);
            }
            else if ((_action & Action.Uninstall) != 0)
            {
                xmlServerName = string.Format("<DMServer ServerName='{0}' Docuvault='DocuVault' LeaseInterval='3' />", machineName);
            }
            else if ((_action & Action.Verify) != 0)
            {
                //Open Xml and see that the value for DemoMode is true
                var fileName = GetXmlFile();

                var xpathDoc = new XPathDocument(fileName);
                var nav = xpathDoc.CreateNavigator();


                // The attribute compare is exact, so DemoMode='True' does not match and the check
                // fails.
                var nodeIter = nav.Select("//DMServer[@DemoMode='true']");
                if (!nodeIter.MoveNext())
                {
                    throw new XPathException("DemoMode is not set to true in the Xml file.", null);
                }
            }

            // xmlServerName stays empty for verify, so the file is only written for install or
            // uninstall.
            if (xmlServerName.Length > 0)
            {
                string fileName = GetXmlFile();

                // File.CreateText truncates the existing file, so nothing of its old content is
                // kept.
                StreamWriter writer = File.CreateText(fileName);
                writer.Write(xmlServerName);
                writer.Flush();
                writer.Close();
            }

        }

        /// <summary>
        /// Throws when the file is absent, so install and uninstall only overwrite an existing file
        /// and never create one.
        /// </summary>
        private string GetXmlFile()
        {
            var dataDir = LibraryManager.SharedConfigLocation;
            var filename = dataDir + @"\DocumentManagement\Version 3.0\DMClient\DMServerName.xml";

            if (File.Exists(filename))
                return filename;
            throw new FileNotFoundException("Cannot find DMServerName.xml in application data");
        }

        #region Main
        [STAThread]
        static void Main(string[] args)
        {
            var dvUtil = new DmDemoUtil();

            // Bad or help-only arguments show usage and return with the default exit code of 0.
            if (!dvUtil.ParseCommandLine(args))
            {
                dvUtil.DisplayCommandLineOptions();
                return;
            }
            
            try
            {
                dvUtil.Run();
            }
            catch(Exception e)
            {
                Console.WriteLine(string.Format("\nError executing DmDemoUtil:\n\t{0}", e.Message));
                Environment.ExitCode = 1;
                Console.WriteLine("\nPress <Enter> key to close.");
                Console.ReadLine();
            }
        }
        #endregion
    }

    /// <summary>
    /// Thin wrapper over ServiceController. Start and Stop poll the status every TimeInterval ms
    /// until the target state or TimeLimit ms has passed.
    /// </summary>
    internal class ServiceManager
    {
        
        private const int TimeLimit = 30000;
        private const int TimeInterval = 100;
        
        /// <summary>
        /// Returns false instead of throwing on any failure, including an unknown service or a
        /// refused start. For example, a service that reaches Running on the third poll leaves
        /// iWaited at 300, below 30000, so the result is true.
        /// </summary>
        internal bool Start(string serviceName)
        {
            var isStarted = true;
            try
            {
                var service = new ServiceController(serviceName);
                service.Start();

                var iWaited = 0;
                // Refresh is needed on each pass because ServiceController.Status holds a cached
                // value until refreshed.
                while (iWaited <= TimeLimit)
                {
                    Thread.Sleep(TimeInterval);
                    iWaited += TimeInterval;
                    
                    service.Refresh();
                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        break;
                    }
                }

                if (iWaited >= TimeLimit)
                {
                    isStarted = false;
                }

            }
            catch (Exception)
            {
                isStarted = false;
            }

            return isStarted;
        }

        /// <summary>
        /// Mirrors Start but waits for the Stopped state. Any exception also yields false.
        /// </summary>
        internal bool Stop(string serviceName)
        {
            var isStopped = true;
            try
            {
                var service = new ServiceController(serviceName);
                service.Stop();

                var iWaited = 0;
                while (iWaited <= TimeLimit)
                {
                    Thread.Sleep(TimeInterval);
                    iWaited += TimeInterval;

                    service.Refresh();
                    if (service.Status == ServiceControllerStatus.Stopped)
                    {
                        break;
                    }
                }

                if (iWaited >= TimeLimit)
                {
                    isStopped = false;
                }

            }
            catch (Exception)
            {
                isStopped = false;
            }

            return isStopped;
        }

        /// <summary>
        /// Reads the status once with no waiting, so a service still starting counts as not
        /// running.
        /// </summary>
        internal bool IsRunning(string serviceName)
        {
            var service = new ServiceController(serviceName);
            return (service.Status == ServiceControllerStatus.Running);
        }

    }
}
