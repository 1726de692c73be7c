/*
 * Builds workflow service hosts through the standard WCF factory after first setting up assembly
 * resolution.
 */
using System;
using System.ServiceModel;

namespace RoutingWorkflows
{
    public class RoutingWorkflowServiceHostFactory : System.ServiceModel.Activation.WorkflowServiceHostFactory
    {
        public override ServiceHostBase CreateServiceHost(string constructorString, Uri[] baseAddresses)
        {
            // Both resolver settings are applied before base.CreateServiceHost runs, so they are
            // in place while the host is built.
            Sage.Activation.AssemblyResolver.AddResolvePath("tspath://shared");
            Sage.Activation.AssemblyResolver.Enabled = true;
            var baseHost = base.CreateServiceHost(constructorString, baseAddresses);
            return baseHost;
        }
    }
}
