using System;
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
    /// "Defaults" key "Port" (default 8731).
    /// </summary>
    public static class AccountingServerServiceModelConfiguration
    {
        private const string DefaultPort = "8731";

        public static void GetBinding(string contractName, ref Binding binding, ref EndpointAddress address)
        {
            IKeyedValues settings = DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "Accounting", "ServiceModel");
            bool netTcp = string.Equals(settings.GetValue(contractName, "Binding"), "netTcp", StringComparison.OrdinalIgnoreCase);
            binding = netTcp ? (Binding)new NetTcpBinding(SecurityMode.None) : new BasicHttpBinding();

            string uri = settings.GetValue(contractName, "Address");
            if (string.IsNullOrEmpty(uri))
            {
                string host = Paths.Accounting.AccountingServerName ?? "127.0.0.1";
                string port = settings.GetValue("Defaults", "Port") ?? DefaultPort;
                uri = string.Format("{0}://{1}:{2}/{3}", netTcp ? "net.tcp" : "http", host, port, contractName);
            }
            address = new EndpointAddress(uri);
        }
    }
}
