using System.Xml;
using System.IO;
using System.Xml.XPath;

namespace VelraZo.DMInstaller
{
    /// <summary>
    /// Defines an upgrader that should be implemented by all class that perform actual
    /// upgrade of XML file.
    /// </summary>
    public interface IUpgrader
    {
        /// <summary>
        /// Upgrades the specified doc DM XML.
        /// </summary>
        /// <param name="navDMXml">The XML that has to be upgraded.</param>
        /// <param name="context">TextWriter to write exceptions or other release specific notification.</param>
        void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context);
    }

    /// <summary>
    /// An interface that helps upgrade based on schema version for given Xml.
    /// Implementations of this interface should be able to return updated version node and other
    /// information that is used on DMXml file.
    /// </summary>
    public interface IUpgradeAppInfo
    {
        /// <summary>
        /// Gets the version to upgrade xml file for a given source version of the xml.
        /// </summary>
        /// <param name="navUpgradeInfo">The XPath navigable to read upgrade info.</param>
        /// <param name="srcSchemaVer">The version  of the Xml file to upgrade.</param>
        /// <returns>The node that has information about version upgrades.</returns>
        IXPathNavigable GetVersionToUpgrade(IXPathNavigable navUpgradeInfo, string srcSchemaVer);

        /// <summary>
        /// Updates the XML file version.
        /// </summary>
        /// <param name="navXmlToUpgrade">The navigator over the XML to be updated.</param>
        /// <param name="newSchemaVer">The value that should be updated with.</param>
        void UpdateXmlSchemaVer(IXPathNavigable navXmlToUpgrade, string newSchemaVer);

        /// <summary>
        /// Gets the target schema version.
        /// </summary>
        /// <returns>The target version that can be used to stop upgrade operation.</returns>
        string GetTargetSchemaVersion();

        /// <summary>
        /// Gets the source schema version.
        /// </summary>
        /// <param name="docXmlToUpgrade">The actual XML to upgrade.</param>
        /// <returns>Source version for XPath navigable whos path is given</returns>
        string GetSourceSchemaVersion(IXPathNavigable docXmlToUpgrade);

        /// <summary>
        /// Gets the path (URI text) that has information about each step(steps are stacked
        /// one after the other sequentially) for upgrading each file.
        /// </summary>
        /// <returns>The string that contains path(URI) of the Upgrade schema version.</returns>
        string GetUpgradedPath();
    }
}
