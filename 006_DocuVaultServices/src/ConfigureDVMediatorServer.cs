/*
 * Builds a "ConfigureDV" message from the three values, passes it in-process to
 * ConfigureDV.ConfigureDocuVault, and turns any error in the response XML back into a thrown
 * exception.
 */
using System.Xml;
using Sage.Messaging;
using VelraZo.DMCommon;
using Sage.Xml;
using VelraZo.CypressDVAAdapters;
using Sage.Diagnostics;

namespace DocuVaultServices
{
    internal class ConfigureDVMediatorServer : IConfigureDVMediator
    {
        #region IConfigureDVMediator Members
        public void ConfigureDV(string dvName, string dvServer, string fullDMConfigFilePath)
        {
            // Create a Configure IConfigureDVMediator message.
            MessageTypeDescriptor configMsgTD = new MessageTypeDescriptor("ConfigureDV");
            // Escaping here pairs with the UnEscape calls in ConfigureDocuVault, so values survive
            // the XML round trip unchanged.
            configMsgTD["DVName"] = XmlStringEscape.Escape(dvName);
            configMsgTD["DVServer"] = XmlStringEscape.Escape(dvServer);
            configMsgTD["FullDMConfigFilePath"] = XmlStringEscape.Escape(fullDMConfigFilePath);

            // Send the message.
            ConfigureDV configDV = new ConfigureDV();
            string response = configDV.ConfigureDocuVault(configMsgTD.Xml);
            // ConfigureDocuVault reports failures as response XML, so without this check a failed
            // configuration would pass silently.
            new MessageResponseCollection(response).ThrowExceptionIfErrorExists();
        }
        #endregion
    }
}
