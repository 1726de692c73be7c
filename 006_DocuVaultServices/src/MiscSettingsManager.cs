using System;
using System.Xml;
using System.Xml.XPath;

using VelraZo.CypressDVAAdapters;
using Cypress.DVA;
using Sage.Xml;
using VelraZo.DMCommon;

namespace DocuVaultServices
{
    /// <summary>
    /// Represents the misc setting manager such as email settings that configures in the Cypress DV
    /// </summary>
    public class MiscSettingsManager : IConfigureCypressResource
    {
        private String _dvName;
        private const String _dvMiscSettingsFileName = "DocuVault_dv_params.xml";

        /// <summary>
        /// Initialize a new misc setting manager with the specified DV configuration (profile) name
        /// </summary>
        /// <param name="dvName">The DV configuration (profile) name</param>
        public MiscSettingsManager(String dvName)
        {
            _dvName = dvName;
        }

        #region IConfigureCypressResource Members

        /// <summary>
        /// The navigator must actually be an XmlDocument; any other implementation produces null,
        /// and that fails when the email setup is selected.
        /// </summary>
        public ConfigureResult Configure(CypressDvaAdapterResources dvaAdapter, Boolean isDVConfigured, IXPathNavigable navDMXml)
        {
            return CreateDefaultOrUpdateMiscSettings(isDVConfigured, (navDMXml as XmlDocument));
        }

        #endregion

        private XmlNode CreateMiscSettingsRoot(XmlDocumentBuilder docBuilder)
        {
            XmlNode root = (XmlNode)CypressImportXmlHelper.CreateDVRoot(docBuilder, _dvName);
            return docBuilder.CreateElement(root, "parameter_list");
        }

        private static void AddDefaultSettingsXml(XmlDocumentBuilder docBuilder, XmlNode miscSettings)
        {
            // open the file containing the misc settings
            string filePath = ServerLocator.ServerSettingsDefaultFolderPath + "\\DMDefaults.xml";
            XmlDocument docDefMisc = new XmlDocument();
            docDefMisc.Load(filePath);

            // The defaults file must contain this node, or InnerXml fails on null. Its parameters go
            // into the import's parameter_list.
            XmlNode defMisc = docDefMisc.SelectSingleNode("//DMDefaults/parameter_list");

            docBuilder.AddElementsFromXml(miscSettings, defMisc.InnerXml);
        }

        private static void AddDMSettings(XmlDocumentBuilder docBuilder, MiscSettingsDetails miscDetails)
        {
            // This picks the first parameter_list in the built document, which is the one created
            // under the profile root.
            XmlNode curNode = docBuilder.Document.SelectSingleNode("//parameter_list");
            // Add the email setttings
            XmlNode emailNode = docBuilder.CreateElement(curNode, "email");

            XmlNode emailServerListNode = docBuilder.CreateElement(emailNode, "email_server_list");
            XmlNode emailServerNode = docBuilder.CreateElement(emailServerListNode, "server");
            docBuilder.AddAttribute(emailServerNode, "obj_name", miscDetails.Server);
            docBuilder.AddAttribute(emailServerNode, "type", "SMTP");
            docBuilder.AddAttribute(emailServerNode, "port_no", miscDetails.Port);

            XmlNode emailDeviceNode = docBuilder.CreateElement(emailNode, "email_device");
            docBuilder.AddAttribute(emailDeviceNode, "sender_address", miscDetails.SenderEmail);

            XmlNode emailNotificationNode = docBuilder.CreateElement(emailNode, "email_notification");
            docBuilder.AddAttribute(emailNotificationNode, "enable_notification", "true");
            docBuilder.AddAttribute(emailNotificationNode, "sender_address", miscDetails.SenderEmail);
            // Email notification is always switched on with a fixed expiration value, whatever the
            // configuration file says.
            docBuilder.AddAttribute(emailNotificationNode, "expiration_time", "30");
        }

        /// <summary>
        /// Defaults from DMDefaults.xml are included only on the first configuration. The email
        /// settings from the configuration file are added on every run, after those defaults.
        /// </summary>
        private ConfigureResult CreateDefaultOrUpdateMiscSettings(Boolean isDVConfigured, XmlDocument docDMXml)
        {
            XmlDocument miscSettingsDoc = new XmlDocument();
            XmlDocumentBuilder docBuilder = new XmlDocumentBuilder(miscSettingsDoc);
            XmlNode miscSettings = CreateMiscSettingsRoot(docBuilder);
            
            if (!isDVConfigured)
            {
                AddDefaultSettingsXml(docBuilder, miscSettings);
            }

            XmlNode emailSetup = docDMXml.SelectSingleNode("//DocumentManagementConfiguration/EmailSetup");
            MiscSettingsDetails miscDetails = new MiscSettingsDetails(emailSetup);
            AddDMSettings(docBuilder, miscDetails);

            // Save the file into the server temp folder for import
            String docImportName = ServerLocator.ServerTempFolderPath + _dvMiscSettingsFileName;
            // The fixed file name means each run overwrites the previous import file.
            miscSettingsDoc.Save(docImportName);

            ConfigureResult configResult = new ConfigureResult();
            // The parameters replace those of the vault (an index-definitions import would skip them).
            configResult.Add(new ResourceImportInfo(new CypressDvaImportTypeInfo(DvaImportTypes.Replace), docImportName));
            return configResult;
        }
    }
}
