/*
 * For a DocuVault that is not yet configured, copies the default ResourcesToRemove.xml into the
 * server temp folder and returns that copy as an XML-file import entry. A vault that is already
 * configured gets null instead of a result.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.XPath;

using VelraZo.CypressDVAAdapters;
using Cypress.DVA;
using VelraZo.DMCommon;

namespace DocuVaultServices
{
    public class UnusedResourceManager : IConfigureCypressResource
    {
        private string _dvUnuseResourcesFileName = "DV_UnusedResources.xml";
		#region IConfigureCypressResource Members

        public ConfigureResult Configure(CypressDvaAdapterResources dvaAdapter, bool isDVConfigured, IXPathNavigable navDMXml)
        {
            if (!isDVConfigured)
            {
                CultureInfo culture = CultureInfo.InvariantCulture;
                string unuseResourcesPath = String.Format(culture, "{0}\\ResourcesToRemove.xml", ServerLocator.ServerSettingsDefaultFolderPath);

                string tempPath = ServerLocator.ServerTempFolderPath + _dvUnuseResourcesFileName;
				// An existing temp copy is reused rather than overwritten.
				if (!File.Exists(tempPath))
				{
					File.Copy(unuseResourcesPath, tempPath);
				}

                // Attributes are reset to Normal on both new and reused files, which clears, for
                // example, a read-only flag carried over by the copy.
                File.SetAttributes(tempPath, FileAttributes.Normal);

                ConfigureResult result = new ConfigureResult();
                result.Add(new ResourceImportInfo(new CypressDvaImportTypeInfo(DvaImportTypes.ImportXmlFile), tempPath));
                return result;
            }
            return null;
        }

		#endregion
    }
}
