namespace VelraZo.DMInstaller {
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using System.Xml.XPath;
    using System.Reflection;
    using VelraZo.DMInstaller.Resources;
    using Sage.Diagnostics;
    using VelraZo.DMCommon;
    using VelraZo.CypressDVAAdapters;
    using Cypress.DVA;

    /// <summary>
    /// Provides method for re-importing the "OCR Enabled" format from the default formats if it exists.
    /// </summary>
    public class OneDotZeroToOneDotOneFormatUpdater : IUpgrader {
        #region Data Members

        private const string _defaultFormatsXmlFileName = "DMDefaultFormats.xml";
        public const string FormatNameOCREnabled = "OCR Enabled";
        public const string FormatNameOCRDisabled = "OCR Disabled";

        #endregion

        #region IUpgrader Interface

        /// <summary>
        /// Implements the <see cref="IUpgrader.Upgrade"/> interface method.
        /// </summary>
        /// <param name="navDMXml">The document to be upgraded.</param>
        /// <param name="upgradeFilePath">The path to the upgrade xml file.</param>
        /// <param name="context">The context from which this method was called.</param>
        public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context) {
            ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml",
                "OneDotZeroToOneDotOneFormatUpdater.Upgrade");

            if (context != null) {
                context.WriteLine(DMInstaller.msgTurningOnDespeckle);
            }

            // Only the OCR Enabled format is re-imported, and only if the vault already has it.
            // The OCR Disabled constant is not used by this step.
            ReplaceFormat(FormatNameOCREnabled);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Imports and overwrites an existing format.
        /// </summary>
        /// <param name="formatName">The format's name.</param>
        public static void ReplaceFormat(string formatName) {
            CypressDvaAdapterResources cypAdapterResources = null;

            try {
                cypAdapterResources = new CypressDvaAdapterResources();
                cypAdapterResources.Connect("DocuVault", "127.0.0.1");

                // A missing format is never created here, so installs that lack it stay unchanged.
                if (FormatExists(cypAdapterResources, formatName)) {
                    string strXmlPath = GetFormatXmlFile();
                    // Path.GetTempPath ends with a separator, so plain concatenation gives a valid
                    // path. The log is overwritten on each run.
                    string strReportPath = string.Format(
                        CultureInfo.InvariantCulture,
                        "{0}{1}",
                        Path.GetTempPath(),
                        "ImportFormatsLog.log");
                    // The whole embedded formats file is imported, not just the named format.
                    cypAdapterResources.Import(strXmlPath,
                        DvaImportTypes.dvaResources, strReportPath);
                }
            }
            finally {
                if (cypAdapterResources != null) {
                    cypAdapterResources.Disconnect();
                }
            }
        }

        /// <summary>
        /// Checks if a DV format exists.
        /// </summary>
        /// <param name="dva">A cypress DVA resource adapter instance.</param>
        /// <param name="formatName">The format's name.</param>
        /// <returns>Whether the format exists or not.</returns>
        private static bool FormatExists(CypressDvaAdapterResources dva, string formatName) {
            string strExportsXml = "";
            XmlNode xnFormat = null;

            try {
                // export the current formats
                string strDirPath = dva.Export(DvaExportTypes.dvaRetrievalListsAndFormats, string.Empty);

                // Only the directory of the returned path is kept. The formats file is expected
                // under the fixed name "DocuVault_formats.xml" beside it.
                strExportsXml = string.Format(
                    CultureInfo.InvariantCulture,
                    @"{0}\{1}",
                    Path.GetDirectoryName(strDirPath),
                    "DocuVault_formats.xml");

                XmlDocument docFormats = new XmlDocument();
                docFormats.Load(strExportsXml);
                string strXPath = string.Format(
                    CultureInfo.InvariantCulture,
                    "//{0}/format_list/format[@obj_name='{1}']",
                    "docuvault_settings",
                    formatName);
                // The format name is placed into the XPath unescaped, so a name containing an
                // apostrophe breaks the query.
                xnFormat = docFormats.SelectSingleNode(strXPath);
            }
            finally {
                // The export file is deleted even if loading or querying throws. If the export
                // itself fails, the path is still empty and nothing is deleted.
                if (File.Exists(strExportsXml)) {
                    // delete the DV export
                    File.Delete(strExportsXml);
                }
            }

            return xnFormat != null;
        }

        /// <summary>
        /// Gets the formats to import from embedded resources. Copies it to the temp folder.
        /// </summary>
        /// <returns>Path of the format.</returns>
        private static string GetFormatXmlFile() {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string resourceName = string.Format(
                CultureInfo.InvariantCulture,
                "VelraZo.DMInstaller.Resources.{0}",
                _defaultFormatsXmlFileName);

            // The resource name must match the default namespace plus the folder path of the
            // embedded file exactly, or null comes back.
            Stream stream = assembly.GetManifestResourceStream(resourceName);

            if (stream == null) { throw new Exception("Could not load XML resource."); }

            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
			string newFileName = string.Format(
                CultureInfo.InvariantCulture,
                "{0}FormatToImport.xml",
                Path.GetTempPath());			
            // The file goes to a fixed name in the temp folder, so each run overwrites the
            // previous copy.
            doc.Save(newFileName);
            return newFileName;
        }

        #endregion
    }
}
