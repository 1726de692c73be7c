using System;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Sage.Configuration
{
    /// <summary>
    /// Binding and address of the WCF services on the accounting server, by contract name. Settings:
    /// data registry set LocalMachine "Accounting"/"ServiceModel", section = contract name, keys
    /// "Binding" ("basicHttp", the default, or "netTcp") and "Address" (the endpoint URI). Without
    /// an Address the endpoint is {scheme}://{host}:{Port}/{contract}, host = the accounting server
    /// (<see cref="Paths.Accounting.AccountingServerName"/>, else 127.0.0.1), Port from section
    /// "Defaults" key "Port" (default 8731). The binding is the context binding of that kind, for the
    /// routing workflow service keeps each instance's WCF context; where the context bindings are
    /// missing (Mono's System.ServiceModel) it is the plain binding of that kind.
    /// </summary>
    public static class AccountingServerServiceModelConfiguration
    {
        private const string DefaultPort = "8731";

        public static void GetBinding(string contractName, ref Binding binding, ref EndpointAddress address)
        {
            IKeyedValues settings = DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "Accounting", "ServiceModel");
            bool netTcp = string.Equals(settings.GetValue(contractName, "Binding"), "netTcp", StringComparison.OrdinalIgnoreCase);
            try
            {
                binding = NewContextBinding(netTcp);
            }
            catch (TypeLoadException)
            {
                binding = netTcp ? new NetTcpBinding(SecurityMode.None) : new BasicHttpBinding();
            }

            string uri = settings.GetValue(contractName, "Address");
            if (string.IsNullOrEmpty(uri))
            {
                string host = Paths.Accounting.AccountingServerName ?? "127.0.0.1";
                string port = settings.GetValue("Defaults", "Port") ?? DefaultPort;
                uri = string.Format("{0}://{1}:{2}/{3}", netTcp ? "net.tcp" : "http", host, port, contractName);
            }
            address = new EndpointAddress(uri);
        }

        // Kept apart so that the context binding types are resolved only here.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Binding NewContextBinding(bool netTcp)
        {
            return netTcp ? new NetTcpContextBinding(SecurityMode.None) : new BasicHttpContextBinding();
        }
    }
}
