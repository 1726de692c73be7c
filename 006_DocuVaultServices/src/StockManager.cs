/*
 * Adds the adapter's additional stocks to a DocuVault only when it has not been configured yet;
 * either way it returns a result holding one successful import entry.
 */
using System.Xml.XPath;
using VelraZo.CypressDVAAdapters;

namespace DocuVaultServices
{
    public class StockManager : IConfigureCypressResource
    {
        private string _dvName;

        public StockManager(string dvName) { _dvName = dvName; }

        #region IConfigureCypressResource Members

        public ConfigureResult Configure(CypressDvaAdapterResources dvaAdapter, bool isDVConfigured, IXPathNavigable navDMXml)
        {
            if (!isDVConfigured)
            {
                dvaAdapter.AddAdditionalStocksToDv();
            }
            ConfigureResult result = new ConfigureResult();
            result.Add(new ResourceImportInfo(true));
            return result;
        }

        #endregion
    }
}
