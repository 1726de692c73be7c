using System;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Sage.Configuration;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// Binding and address of each DocuVault service contract, read from the data registry set
    /// LocalMachine/DocumentManagement/DVServices ({data root}/DataRegistry/LocalMachine/DocumentManagement/DVServices.xml):
    /// section "Endpoints", key = contract name (e.g. "IRefCount"): a full address for that contract;
    /// otherwise http://{Server/Host}:{Server/Port}/DocuVaultServices/{contract without the leading I}.svc
    /// (Host default 127.0.0.1, Port default 8731). An http(s) address gets a BasicHttpBinding, a net.tcp
    /// address a NetTcpBinding without security. The service host reads the same setting.
    /// </summary>
    public static class DVClientConfiguration
    {
        public const string DefaultHost = "127.0.0.1";
        public const int DefaultPort = 8731;

        public static void GetBinding(string name, ref Binding binding, ref EndpointAddress address)
        {
            IKeyedValues settings = DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "DocumentManagement", "DVServices");
            string url = settings.GetValue("Endpoints", name);
            if (string.IsNullOrEmpty(url))
            {
                string host = settings.GetValue("Server", "Host");
                string port = settings.GetValue("Server", "Port");
                url = string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/DocuVaultServices/{2}.svc",
                    string.IsNullOrEmpty(host) ? DefaultHost : host,
                    string.IsNullOrEmpty(port) ? DefaultPort.ToString(CultureInfo.InvariantCulture) : port,
                    name.StartsWith("I", StringComparison.Ordinal) ? name.Substring(1) : name);
            }
            address = new EndpointAddress(url);
            binding = CreateBinding(address.Uri);
        }

        /// <summary>
        /// The binding for an address of this configuration (also used by the service host).
        /// </summary>
        public static Binding CreateBinding(Uri address)
        {
            if (address.Scheme == "net.tcp")
            {
                NetTcpBinding tcp = new NetTcpBinding(SecurityMode.None);
                tcp.MaxReceivedMessageSize = int.MaxValue;
                tcp.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                return tcp;
            }
            BasicHttpBinding http = new BasicHttpBinding(address.Scheme == "https" ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            http.MaxReceivedMessageSize = int.MaxValue;
            http.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            return http;
        }
    }
}
