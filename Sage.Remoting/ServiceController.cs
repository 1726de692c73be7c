/*
 * Installs, queries, starts and stops one Windows service named by ServiceControllerStartInfo.
 * Status maps the service's state onto ServiceStatus and reports NotInstalled for an unknown
 * service. Install runs the installer classes of {InstallFolderPath}/{ServiceName}.exe. Start and
 * Stop each open their own controller, act only when the service is not already in the target
 * state, and then block until that state is reached. Only Status handles an unknown service, so
 * Start and Stop throw for one until Install has run.
 */
using System;
using System.Configuration.Install;
using System.IO;

namespace Sage.Remoting
{
    /// <summary>
    /// State of a Windows service, with NotInstalled for a service the machine does not know.
    /// </summary>
    public enum ServiceStatus
    {
        /// <summary>
        /// NotInstalled must stay first (value 0), so that Stopped = 1 through Paused = 7 match
        /// ServiceControllerStatus and Status can cast between the two.
        /// </summary>
        NotInstalled,
        Stopped,
        StartPending,
        StopPending,
        Running,
        ContinuePending,
        PausePending,
        Paused
    }

    /// <summary>
    /// Names a service and the folder holding its executable ({InstallFolderPath}/{ServiceName}.exe).
    /// </summary>
    public class ServiceControllerStartInfo
    {
        public string ServiceName { get; set; }

        public string InstallFolderPath { get; set; }

        /// <summary>
        /// How long Start and Stop wait for the new state.
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);
    }

    /// <summary>
    /// Installs (through the executable's installer classes), starts and stops a Windows service.
    /// </summary>
    public class ServiceController
    {
        private readonly ServiceControllerStartInfo _startInfo;

        public ServiceController(ServiceControllerStartInfo startInfo)
        {
            _startInfo = startInfo;
        }

        public ServiceStatus Status
        {
            get
            {
                using (System.ServiceProcess.ServiceController controller = new System.ServiceProcess.ServiceController(_startInfo.ServiceName))
                {
                    try
                    {
                        // The cast keeps the number, for example Running 4 becomes
                        // ServiceStatus.Running 4.
                        return (ServiceStatus)(int)controller.Status;
                    }
                    catch (InvalidOperationException)
                    {
                        // Reading Status of a service the machine does not know throws
                        // InvalidOperationException.
                        return ServiceStatus.NotInstalled;
                    }
                }
            }
        }

        public void Install()
        {
            string exe = Path.Combine(_startInfo.InstallFolderPath, _startInfo.ServiceName + ".exe");
            // The argument array holds only the executable path, so InstallHelper runs the install
            // action of that assembly's installers.
            ManagedInstallerClass.InstallHelper(new string[] { exe });
        }

        public void Start()
        {
            using (System.ServiceProcess.ServiceController controller = new System.ServiceProcess.ServiceController(_startInfo.ServiceName))
            {
                if (controller.Status != System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    controller.Start();
                    // If Running is not reached within Timeout (30 seconds by default),
                    // WaitForStatus throws System.ServiceProcess.TimeoutException.
                    controller.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, _startInfo.Timeout);
                }
            }
        }

        public void Stop()
        {
            using (System.ServiceProcess.ServiceController controller = new System.ServiceProcess.ServiceController(_startInfo.ServiceName))
            {
                // A service that is already stopped is left alone, and Stop returns at once.
                if (controller.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
                {
                    controller.Stop();
                    controller.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, _startInfo.Timeout);
                }
            }
        }
    }
}
