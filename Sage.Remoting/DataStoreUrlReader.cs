using System.Configuration;

namespace Sage.Remoting
{
    /// <summary>
    /// Builds the URLs of the objects the local remote target service publishes: the base URL is the
    /// application setting "RemoteTargetServiceUrl" (default tcp://127.0.0.1:{RemoteTargetServicePort}/,
    /// port setting default 9000).
    /// </summary>
    public class DataStoreUrlReader
    {
        public string GetUrl(string objectUri)
        {
            string baseUrl = ConfigurationManager.AppSettings["RemoteTargetServiceUrl"];
            if (string.IsNullOrEmpty(baseUrl))
            {
                string port = ConfigurationManager.AppSettings["RemoteTargetServicePort"];
                baseUrl = string.Format("tcp://{0}:{1}/", ChannelRegistrar.LoopbackAddress, string.IsNullOrEmpty(port) ? "9000" : port);
            }
            return baseUrl.TrimEnd('/') + "/" + objectUri;
        }
    }
}
