// Does the part of IIS for the DocuVault WCF services of 006: opens each service (by the type name
// a .svc file would give) through DocuVaultServiceHostFactory, with the binding and address that
// 042's DVClientConfiguration reads from the data registry (DVServices.xml: Server/Host, Server/Port,
// Endpoints/<contract>), so the clients of 042 and 043 reach them. Run: mono DocuVaultServicesHost.exe
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using DocuVaultServices;
using VelraZo.DMCommon;

namespace DocuVaultServicesHost
{
    public class ServicesHost : DocuVaultServiceHostFactory, IDisposable
    {
        // contract name (also the endpoint name the clients look up), service type (as in the .svc)
        private static readonly string[,] Services =
        {
            { "IConfigureDV", "DocuVaultServices.ConfigureDV" },
            { "IDVUpdater", "DocuVaultServices.DVUpdater" },
            { "IDocuVaultPing", "DocuVaultServices.DocuVaultPing" },
            { "ILogDocuVaultMessage", "DocuVaultServices.LogDocuVaultMessage" },
            { "IRefCount", "DocuVaultServices.RefCount" },
            { "IRoutingPersistence", "DocuVaultServices.RoutingPersistence" },
            { "ISageSecurityIntegrator", "DocuVaultServices.SageSecurityIntegrator" },
            { "IUpgradeSucceeded", "DocuVaultServices.UpgradeSucceeded" },
            { "IXmlNodeValueService", "DocuVaultServices.XmlNodeValueService" },
            { "IXmlPersistService", "DocuVaultServices.XmlPersistService" },
            { "ICategoryReader", "DocuVaultServices.CategoryReader" },
        };

        private readonly List<ServiceHost> _hosts = new List<ServiceHost>();

        /// <summary>Opens every service at its configured address.</summary>
        public static ServicesHost Open()
        {
            ServicesHost services = new ServicesHost();
            try
            {
                for (int i = 0; i < Services.GetLength(0); i++)
                {
                    Binding binding = null;
                    EndpointAddress address = null;
                    DVClientConfiguration.GetBinding(Services[i, 0], ref binding, ref address);
                    Type serviceType = typeof(DocuVaultServiceHostFactory).Assembly.GetType(Services[i, 1], true);
                    Type contract = serviceType.GetInterface("DocuVaultServices." + Services[i, 0], false);
                    ServiceHost host = services.CreateServiceHost(serviceType, new Uri[0]);
                    host.AddServiceEndpoint(contract, binding, address.Uri);
                    services._hosts.Add(host);
                    host.Open();
                    Console.WriteLine("{0} at {1}", Services[i, 0], address.Uri);
                }
            }
            catch
            {
                services.Dispose();
                throw;
            }
            return services;
        }

        public void Dispose()
        {
            foreach (ServiceHost host in _hosts)
            {
                try { host.Close(); } catch (Exception) { host.Abort(); }
            }
            _hosts.Clear();
        }

        public static void Main(string[] args)
        {
            using (Open())
            {
                Console.WriteLine("DocuVault services open; press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
