using Sage.Remoting;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// class for starting and stopping the Sage.CP RemoteTargetService
    /// </summary>
    public static class RemoteTargetServiceController
    {
        /// <summary>
        /// Installs and starts the Sage.CP RemoteTargetService
        /// </summary>
        public static void Start()
        {
            // A new controller is built on each call, so no state is shared between Start and
            // Stop.
            ServiceController controller = CreateServiceController();

            // Installing only when the service is not installed lets Start be called again without
            // reinstalling.
            if (controller.Status == ServiceStatus.NotInstalled)
            {
                controller.Install();
            }

            controller.Start();
        }

        /// <summary>
        /// Stops the Sage.CP RemoteTargetService
        /// </summary>
        public static void Stop()
        {
            ServiceController controller = CreateServiceController();

            controller.Stop();
        }

        private static ServiceController CreateServiceController()
        {
            ServiceControllerStartInfo startInfo = new ServiceControllerStartInfo();

            startInfo.ServiceName = "TSRemoteTargetService";
            // The service is looked up in the folder of the running application domain, so the
            // service files have to sit there.
            startInfo.InstallFolderPath = System.AppDomain.CurrentDomain.BaseDirectory;

            return new ServiceController(startInfo);
        }
    }
}
