/*
 * Creates WCF service hosts that, while each one is opening, add a shared resolve path to
 * AssemblyResolver and switch the resolver on. This way assembly lookups are redirected before the
 * service handles requests.
 */
using System;
using System.ServiceModel.Activation;
using System.ServiceModel;
using System.Security;
using System.Security.Permissions;
using Sage.Activation;
using Sage.Diagnostics;

namespace DocuVaultServices
{
    public class DocuVaultServiceHostFactory : ServiceHostFactory
    {
        #region Protected Methods

        protected override ServiceHost CreateServiceHost(System.Type t, Uri[] baseAddresses)
        {
            ServiceHost serviceHost = new ServiceHost(t, baseAddresses);
            // The handler is attached to every host this factory creates, so the path is added
            // again for each host that opens.
            serviceHost.Opening += new EventHandler(serviceHost_Opening);
            return serviceHost;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Initialize the assemblyResolver.
        /// </summary>
        private void serviceHost_Opening(object sender, EventArgs e)
        {
            // The path is added before Enabled is set, so the resolver has it once resolution
            // starts.
            AssemblyResolver.AddResolvePath( "tspath://shared");
            AssemblyResolver.Enabled = true;
        }
        #endregion
    }
}
