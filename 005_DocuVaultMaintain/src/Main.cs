/*
 * Builds XPath query strings for picking command elements out of an XML document, and controls a
 * Windows service named "Cypress". Start and Stop issue the request, then poll the service status
 * until it reaches the target state or a time limit passes. IsRunning takes a single status
 * reading without waiting.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Globalization;
using DVMaintain = DocuVaultMaintain.Resources.DVMaintain;

namespace DocuVaultMaintain
{
    static class XPath
    {
        internal static string CommandQuery(string desc)
        {
            // For desc "Backup" this yields //command[@desc='Backup'], with desc placed between
            // single quotes as given.
            string query =
                string.Format(
                    CultureInfo.InvariantCulture,
                    "//command[@desc='{0}']",
                    desc);
            return query;
        }
        
        /// <summary>
        /// Selects the path attribute of every commands element anywhere in the document.
        /// </summary>
        internal static string FolderQuery { get { return "//commands/@path"; } }
    }

    public class CypressService
    {
        public bool Start()
        {
            bool result = true;
            // Any exception raised while starting or polling is turned into a false result instead
            // of being thrown.
            try
            {
                ServiceController sc = new ServiceController("Cypress");
                sc.Start();
                // Polls every 50 ms up to 600 times, about 30 seconds; Refresh is needed because
                // Status is cached.
                int maxTrial = 0;
                do
                {
                    Thread.Sleep(50);
                    maxTrial++;
                    sc.Refresh();
                } while (sc.Status != ServiceControllerStatus.Running && maxTrial < 600);
                // Timing out before Running is reached also returns false.
                if (sc.Status != ServiceControllerStatus.Running)
                    result = false;
            }
            catch (Exception ex) { result = false; }
            return result;
        }

        public bool Stop()
        {
            bool result = true;
            try
            {
                ServiceController sc = new ServiceController("Cypress");
                sc.Stop();
                // Same 50 ms by 600 polling as Start, waiting for Stopped.
                int maxTrial = 0;
                do
                {
                    Thread.Sleep(50);
                    maxTrial++;
                    sc.Refresh();
                } while (sc.Status != ServiceControllerStatus.Stopped && maxTrial < 600);
                if (sc.Status != ServiceControllerStatus.Stopped)
                    result = false;
            }
            catch (Exception ex) { result = false; }
            return result;
        }

        public bool IsRunning
        {
            get
            {
                bool result = false;
                using (ServiceController sc = new ServiceController("Cypress"))
                {
                    // Any other state, including pending ones, gives false.
                    if (sc.Status == ServiceControllerStatus.Running)
                        result = true;
                }
                return result;
            }
        }
    }
}
