/*
 * Supplies the version bookkeeping for upgrading the DocumentManagement.xml settings file. It
 * finds the SrcVersion entry for a given source version, and it reads and writes the SchemaVersion
 * attribute on a document's root element. It also locates the default copy of the file, which
 * gives the target version, and the live copy, which receives the upgrade. Every version read goes
 * through GetSchemaVersion.
 */
namespace VelraZo.DMInstaller {
    using System.Globalization;
    using System.Xml;
    using System.Xml.XPath;
    using VelraZo.DMCommon;
    using VelraZo.DMInstaller.Resources;
    using Sage.Diagnostics;

    public class DMAppUpgrader : IUpgradeAppInfo {

        #region Constructor

        public DMAppUpgrader() {
        }

        #endregion

        #region IUpgradeAppInfo Interface

        /// <summary>
        /// Implements the <see cref="IUpgradeAppInfo.GetVersionToUpgrade"/> interface method.
        /// </summary>
        public IXPathNavigable GetVersionToUpgrade(IXPathNavigable navUpgradeInfo, string srcSchemaVer) {
            ArgumentValidator.ValidateNonNullReference(navUpgradeInfo, "navUpgradeInfo",
                "DMAppUpgrader.GetVersionToUpgrade");

            // A direct cast, so passing anything other than an XmlDocument throws
            // InvalidCastException.
            XmlDocument docUpgradeInfo = (XmlDocument)navUpgradeInfo;

            // srcSchemaVer is inserted unescaped, so "1.3" yields ./SrcVersion[@Id='1.3'],
            // evaluated relative to the root element; no match returns null, and duplicates return
            // the first.
            string strXPath = string.Format(CultureInfo.InvariantCulture, "./SrcVersion[@Id='{0}']",
                srcSchemaVer);

            return docUpgradeInfo.DocumentElement.SelectSingleNode(strXPath);
        }

        /// <summary>
        /// Implements the <see cref="IUpgradeAppInfo.UpdateXmlSchemaVer"/> interface method.
        /// </summary>
        public void UpdateXmlSchemaVer(IXPathNavigable navXmlToUpgrade, string newSchemaVer) {
            ArgumentValidator.ValidateNonNullReference(navXmlToUpgrade, "navXmlToUpgrade",
                "DMAppUpgrader.UpdateXmlSchemaVer");

            XmlDocument docXmlToUpgrade = (XmlDocument)navXmlToUpgrade;

            // Either branch leaves the root carrying newSchemaVer, whether or not the attribute
            // existed before.
            if (docXmlToUpgrade.DocumentElement.HasAttribute("SchemaVersion")) {
                docXmlToUpgrade.DocumentElement.Attributes["SchemaVersion"].Value = newSchemaVer;
            } else {
                XmlAttribute xaSchemaVer = docXmlToUpgrade.CreateAttribute("SchemaVersion");
                xaSchemaVer.Value = newSchemaVer;

                docXmlToUpgrade.DocumentElement.Attributes.Append(xaSchemaVer);
            }
        }

        /// <summary>
        /// Implements the <see cref="IUpgradeAppInfo.GetTargetSchemaVersion"/> interface method.
        /// </summary>
        public string GetTargetSchemaVersion() {
            // read DocumentManagement.xml
            string strDMXmlFilePath = string.Format(
                CultureInfo.InvariantCulture,
                @"{0}\{1}",
                ServerLocator.ServerSettingsDefaultFolderPath,
                "DocumentManagement.xml");

            XmlDocument docDMXml = new XmlDocument();
            // Load throws if the default file is missing or malformed.
            docDMXml.Load(strDMXmlFilePath);

            return GetSchemaVersion(docDMXml);
        }

        /// <summary>
        /// Implements the <see cref="IUpgradeAppInfo.GetUpgradedPath"/> interface method.
        /// </summary>
        public string GetUpgradedPath() {
            // Same file name as in GetTargetSchemaVersion, but in ServerSettingsFolderPath rather
            // than the default folder.
            return string.Format(
                CultureInfo.InvariantCulture,
                @"{0}\{1}",
                ServerLocator.ServerSettingsFolderPath,
                "DocumentManagement.xml");
        }

        /// <summary>
        /// Implements the <see cref="IUpgradeAppInfo.GetSourceSchemaVersion"/> interface method.
        /// </summary>
        public string GetSourceSchemaVersion(IXPathNavigable docXmlToUpgrade) {
            // Unlike the other methods, this uses "as", so a non-XmlDocument becomes null and
            // reports "1.0".
            return GetSchemaVersion(docXmlToUpgrade as XmlDocument);
        }

        #endregion

        private static string GetSchemaVersion(XmlDocument docXml) {
            // A null document and a missing attribute both fall through to the "1.0" default.
            if (docXml != null && docXml.DocumentElement.HasAttribute("SchemaVersion")) {
                return docXml.DocumentElement.Attributes["SchemaVersion"].Value;
            }

            return "1.0";
        }
    }
}
