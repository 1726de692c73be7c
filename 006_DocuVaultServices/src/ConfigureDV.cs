/*
 * Reads a message naming a DocuVault, its server and a DM config file path, then loads that config
 * file to learn whether DocuVault is already marked as configured. It packs these values into one
 * parameter object and hands the work to a dedicated configuration thread, returning that thread's
 * result string. Errors raised once adapter resources are being created come back as
 * error-response XML instead of being thrown, and the adapter resources are disconnected on every
 * exit path.
 */
using System;
using System.Xml;
using System.Threading;
using System.Globalization;
using Sage.Messaging;
using System.ServiceModel;
using CypressDVA = Cypress.DVA;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.CypressDVAAdapters;
using Sage.Xml;
using System.Xml.XPath;

namespace DocuVaultServices
{
    public class ConfigureDV : IConfigureDV
    {
        public string ConfigureDocuVault(string xmlTypeDescriptor)
        {
            VerboseTrace.WriteLine(null, "In ConfigureDV.ReceiveMessage, message = {0}.", xmlTypeDescriptor);

            // Read the message parameters.
            MessageTypeDescriptorReader rdr = new MessageTypeDescriptorReader(xmlTypeDescriptor);
            // A missing parameter becomes an empty string so that ValidateMessageParameter rejects
            // it. Validation runs before the try block, so its ArgumentException reaches the
            // caller instead of becoming an error response.
            string dvName = rdr["DVName"] == null ? "" : XmlStringEscape.UnEscape(rdr["DVName"]);
            ValidateMessageParameter(dvName, "DVName");
            string dvServer = rdr["DVServer"] == null ? "" : XmlStringEscape.UnEscape(rdr["DVServer"]);
            ValidateMessageParameter(dvServer, "DVServer");
            string fullDMConfigFilePath = rdr["FullDMConfigFilePath"] == null ? "" : XmlStringEscape.UnEscape(rdr["FullDMConfigFilePath"]);
            ValidateMessageParameter(fullDMConfigFilePath, "FullDMConfigFilePath");

            // Define the default return value.
            string returnMsg = new SuccessResponse().Xml;

            // Configure DocuVault.
            CypressDvaAdapterResources adapterResources = null;
            try
            {
                // Wake-up Cypress services.
                adapterResources = new CypressDvaAdapterResources();

                // Read DMAPI.config to determine if DocuVault is configured.
                XmlDocument doc = new XmlDocument();
                // The path is the unescaped message value, so it must be a file location that
                // XmlDocument.Load can open.
                doc.Load(fullDMConfigFilePath);
                bool isDVConfigured = GetIsDVConfigured(doc);
                VerboseTrace.WriteLine(null, "In ConfigureDV.ReceiveMessage, isDVConfigured {0}.", isDVConfigured.ToString());

                // Create structure used for configuration.
                DVConfigureParams parms = new DVConfigureParams(isDVConfigured, rdr, dvServer, dvName, doc);

                // Configure DocuVault.
                return DoConfigureOnSTAThread(parms);
            }
            catch (Exception ex)
            {
                // returnMsg is replaced only here, because the success path returns straight from
                // the try. The finally block still runs after that return, so Disconnect follows
                // the thread's result.
                returnMsg = new ErrorResponse(ex).Xml;
            }
            finally
            {
                if (adapterResources != null)
                {
                    // Disconnect from DocuVault.
                    adapterResources.Disconnect();
                }
            }

            return returnMsg;
        }

        /// <summary>
        /// Starts the thread and waits with no timeout (-1) until it signals ResetEvent, then reads
        /// ReturnValue. If the event is never set, the caller blocks forever.
        /// </summary>
        private static string DoConfigureOnSTAThread(DVConfigureParams parms)
        {
            DVAConfigureSTAThread configThread = new DVAConfigureSTAThread(parms);
            configThread.Start();

            // Wait for thread to prep config file.
            configThread.ResetEvent.WaitOne(-1, false);

            return configThread.ReturnValue;
        }

        /// <summary>
        /// Returns false when the document has no Settings element. "//Settings" matches the first
        /// one anywhere in the document. A missing attribute yields an empty string, which
        /// Convert.ToBoolean rejects with a FormatException, while "True" or "false" parse in any
        /// letter case.
        /// </summary>
        private static bool GetIsDVConfigured(XmlDocument doc)
        {
            bool docuVaultConfigured = false;

            // Navigate to the "Settings" node.
            XPathNavigator navSettings = doc.CreateNavigator().SelectSingleNode("//Settings");
            if (navSettings != null)
            {
                string attrValue = navSettings.GetAttribute("DocuVaultConfigured", "");

                // Parse str to bool.
                docuVaultConfigured = Convert.ToBoolean(attrValue, CultureInfo.InvariantCulture);
            }

            return docuVaultConfigured;
        }

        /// <summary>
        /// The error text fills the resource template with the parameter name, formatted with the
        /// current thread's culture.
        /// </summary>
        private static void ValidateMessageParameter(string paramValue, string pramName)
        {
            if (String.IsNullOrEmpty(paramValue))
            {
                string msg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.msgInvalidInputParamX, pramName);
                throw new ArgumentException(msg);
            }
        }
    }
}
