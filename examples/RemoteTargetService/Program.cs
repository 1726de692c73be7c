// Does the part of the Windows service "TSRemoteTargetService" (not in the repo): it publishes the remote
// target dispatcher of 015 at tcp://127.0.0.1:{RemoteTargetServicePort}/RemoteTargetDispatcher.rem and
// runs until it is stopped. The dispatcher's own board reads the catalogs in
// {MessagingConfigLocator.RoutingCatalogFoldersPath}/RemoteTargetService.
using System;
using System.Configuration;
using System.Globalization;
using System.Runtime.Remoting;
using System.Threading;
using Sage.Messaging;
using Sage.Remoting;

namespace RemoteTargetService
{
    internal static class Program
    {
        private static void Main()
        {
            string port = ConfigurationManager.AppSettings["RemoteTargetServicePort"] ?? "9000";
            ChannelRegistrar.RegisterTcpServerWithCallback("RemoteTargetService", int.Parse(port, CultureInfo.InvariantCulture));
            RemotingServices.Marshal(new RemoteTargetDispatcher(), "RemoteTargetDispatcher.rem");
            Console.WriteLine("Remote target service listening at tcp://127.0.0.1:{0}/RemoteTargetDispatcher.rem", port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
