// Does the part of IIS for the routing workflow service of 032: builds the host through
// RoutingWorkflowServiceHostFactory from the workflow's type name (the .svc file's Service) and
// adds the ISequentialRoutingWorkflow endpoint at the address that 033's clients read through
// AccountingServerServiceModelConfiguration, with the (context) binding it gives (the workflow
// correlates each response to its instance through the WCF context).
// Run: mono RoutingWorkflowsHost.exe   (needs the .NET Framework workflow runtime: see README)
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using RoutingWorkflows;

namespace RoutingWorkflowsHost
{
    public static class Program
    {
        public static ServiceHostBase Open()
        {
            ServiceHostBase host = new RoutingWorkflowServiceHostFactory().CreateServiceHost("RoutingWorkflows.SequentialRoutingWorkflow, RoutingWorkflows", new Uri[0]);
            Binding binding = null;
            EndpointAddress address = null;
            Sage.Configuration.AccountingServerServiceModelConfiguration.GetBinding("ISequentialRoutingWorkflow", ref binding, ref address);
            host.AddServiceEndpoint(typeof(ISequentialRoutingWorkflow).FullName, binding, address.Uri);
            host.Open();
            Console.WriteLine("ISequentialRoutingWorkflow at {0}", address.Uri);
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHostBase host = Open();
            Console.WriteLine("Routing workflow service open; press Enter to stop.");
            Console.ReadLine();
            try { host.Close(); } catch (Exception) { host.Abort(); }
        }
    }
}
