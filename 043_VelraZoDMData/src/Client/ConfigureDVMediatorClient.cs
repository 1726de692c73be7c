using VelraZo.DMCommon;

namespace VelraZo.DMData.Client
{
    /// <summary>
    /// Client proxy for DMProxy classes
    /// </summary>
    public class ConfigureDVMediatorClient : IConfigureDVMediator
    {
        /// <summary>
        /// Invokes the DvaMessageHelper with specified params
        /// </summary>
        /// <param name="dvName"></param>
        /// <param name="dvServer"></param>
        /// <param name="fullDMConfigFilePath"></param>
        public void ConfigureDV(string dvName, string dvServer, string fullDMConfigFilePath)
        {
            // The arguments are passed through unchanged, so any check on them is left to the
            // helper.
            DvaMessageHelper.ConfigureDv(dvName, dvServer, fullDMConfigFilePath);
        }
    }
}
