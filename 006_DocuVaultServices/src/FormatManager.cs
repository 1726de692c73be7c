using System;
using System.Xml.XPath;

using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;

namespace DocuVaultServices
{
    /// <summary>
    /// Represents the format manager that configures all the documents format in the Cypress DV
    /// </summary>
    public class FormatManager : IConfigureCypressResource
    {
        private String _dvName;

        /// <summary>
        /// Initialize a new format manager with the specified DV configuration (profile) name
        /// </summary>
        /// <param name="dvName">The DV configuration (profile) name</param>
        public FormatManager(String dvName)
        {
            _dvName = dvName;
        }

        /// <summary>
        /// Configures the Cypress DV formats with the schema defined in the DMXml file
        /// </summary>
        public ConfigureResult Configure(CypressDvaAdapterResources dvaAdapter, Boolean isDVConfigured, IXPathNavigable navDMXml)
        {
            // Formats are produced only for a profile that has not yet been configured. For one
            // that already is, null is returned and no format import happens.
            if (!isDVConfigured)
            {
                // Create an XML file for import Cypress import
                return TransformHelper.ExecuteTransform(navDMXml, "FormatTransform.xsl", _dvName, "DM_Formats_out.xml");
            }

            return null;
        }
    }
}
