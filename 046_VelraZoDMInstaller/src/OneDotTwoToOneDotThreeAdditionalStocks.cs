using System.Xml.XPath;
using System.IO;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMItemLists;
using VelraZo.DMCommon;
using Sage.Diagnostics;

namespace VelraZo.DMInstaller
{
    /// <summary>
    /// Upgrader for SDK 1.2 to 1.3
    /// </summary>
    public class OneDotTwoToOneDotThreeAdditionalStocks : IUpgrader
    {
        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public OneDotTwoToOneDotThreeAdditionalStocks()
        { }

        /// <summary>
        /// Code for upgrading from 1.2 to 1.3
        /// </summary>
        /// <param name="navDMXml">Navigator pointing to a "DocumentManagement" node in the DMItemLists.xml file (e.g. Solomon would pass /IntegrationConfigSettings/OCRDocumentManagementConfiguration/DocumentManagement"</param>
        /// <param name="upgradeFilePath">A file path to a context specific upgrade file (e.g. Solomon would pass Solomon.114.to.121.DMItemLists.xml</param>
        /// <param name="context">A text writer to log progress of the upgrade on.</param>
        public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context)
        {
            // Only this argument is checked; the upgrade file path is not used by this step.
            ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml", "OneDotTwoToOneDotThreeOperatorNameCleanup.Upgrade");  
            //Issue log msg
            if (context != null)
                context.WriteLine( Resources.DMInstaller.msgAddingAdditionalStocks );

            //add the new stock programmatically to DV because using the data registry
            //was major too nasty
            CypressDvaAdapterResources adapterResources = null;
            // The stock resources are added straight through the vault adapter, and the connection
            // is always released in finally.
            try
            {
                adapterResources = new CypressDvaAdapterResources();
                adapterResources.Connect("DocuVault", "127.0.0.1");
                adapterResources.AddAdditionalStocksToDv();
            }
            finally
            {
                if (adapterResources != null)
                    adapterResources.Disconnect();
            }

            if (context != null)
                context.WriteLine( Resources.DMInstaller.msgEnablingBestFitFormats );

            // Both formats are replaced after the stocks have been added.
            OneDotZeroToOneDotOneFormatUpdater.ReplaceFormat("OCR Enabled");            
            OneDotZeroToOneDotOneFormatUpdater.ReplaceFormat("OCR Disabled");
          
        }// end Upgrade()               
    }// end class OneDotTwoToOneDotThreeAdditionalStocks
}
