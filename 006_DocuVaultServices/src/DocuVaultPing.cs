using STO.LinkedSourceCodeFiles;
using System.ServiceProcess;
using Sage.Messaging;
using VelraZo.DMCommon;

namespace DocuVaultServices
{
    public class DocuVaultPing : IDocuVaultPing
    {
        /// <summary>
        /// Is the Cypress service running. For quick cypress diagnostics.
        /// </summary>
        public bool IsCypressServiceRunning()
        {
            bool retVal = false;
            // Throws if no service named "Cypress" is installed; no exception is caught here.
            using (var dvService = new ServiceController("Cypress"))
            {
                // Check whether the Cypress service reports itself as running.
                if (dvService.Status == ServiceControllerStatus.Running)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// A simple check to see if it is possible to impersonate the DocuVault user.
        /// </summary>
        public bool CanImpersonateDVUser() 
        {
            // Reports only whether impersonation is possible.
            return DVImpersonator.CanImpersonate();
        }
    }
}
