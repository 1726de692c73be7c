/*
 * Declares one call that configures a named vault on a server from a file path.
 */
namespace VelraZo.DMCommon
{
  public interface IConfigureDVMediator
  {
    void ConfigureDV(string dvName, string dvServer, string fullDMConfigFilePath);
  }
}
