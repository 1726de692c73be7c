using System;
using System.Xml.XPath;

using VelraZo.DMCommon;
using VelraZo.CypressDVAAdapters;

namespace DocuVaultServices
{
    /// <summary>
    /// Represents the index manager that configures all the indexes in the Cypress DV
    /// </summary>
    public class IndexManager : IConfigureCypressResource
    {
        private String _dvName;

        /// <summary>
        /// Initialize a new index manager with the specified DV configuration (profile) name
        /// </summary>
        /// <param name="dvName">The DV configuration (profile) name</param>
        public IndexManager(String dvName)
        {
            _dvName = dvName;
        }

        /// <summary>
        /// Configures the Cypress DV index schema with the schema defined in the DMXml file
        /// </summary>
        public ConfigureResult Configure(CypressDvaAdapterResources dvaAdapter, Boolean isDVConfigured, IXPathNavigable navDMXml)
        {
            // Unlike formats, indexes are regenerated on every run whether or not the profile has
            // been configured before.
            return TransformHelper.ExecuteTransform(navDMXml, "IndexesTransform.xsl", _dvName, "DM_Indexes_out.xml");
        }
    }
}
