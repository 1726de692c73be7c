namespace VelraZo.DMInstaller {
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Xml;
    using System.Xml.XPath;
    using VelraZo.CypressDVAAdapters;
    using VelraZo.DMCommon;
    using VelraZo.DMInstaller.Resources;
    using Sage.Diagnostics;

    /// <summary>
    /// Search all recipients (operators, operator groups) in upgraded DM Xml and
    /// if it's not named correctly, rename them by stripping out invalid characters.
    /// </summary>
    public class OneDotThreeToOneDotFourOperatorNameCleanup : IUpgrader {
        #region Constructor

        /// <summary>
        /// .ctor
        /// </summary>
        public OneDotThreeToOneDotFourOperatorNameCleanup() {
        }

        #endregion

        /// <summary>
        /// Upgrades the given document and renames operators with invalid names.
        /// Implements the <see cref="IUpgrader.Upgrade"/> interface method.
        /// </summary>
        /// <param name="navDMXml">The document to be upgraded.</param>
        /// <param name="upgradeFilePath">The path to the list of things to upgrade.</param>
        /// <param name="context">The context from which this method was called.</param>
        public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context) {
            ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml",
                "OneDotTwoToOneDotThreeOperatorNameCleanup.Upgrade");

            if (context != null) {
                context.WriteLine(DMInstaller.msgCheckingForInvalidRecipChars);
            }

            // One collection gathers the old-to-new name pairs from both operators and groups, so
            // the vault is renamed in a single call.
            XmlDocument docDMXml = (XmlDocument)navDMXml;
            Collection<StringPair> invalidNamesToUniqueNames = new Collection<StringPair>();

            CypressDvaAdapterRecipients cypDvaAdapterRecipients = null;
            try {
                cypDvaAdapterRecipients = new CypressDvaAdapterRecipients();
                cypDvaAdapterRecipients.Connect("DocuVault", "127.0.0.1");

                // The vault list is read once. Names generated during this run are not added to
                // it; new names are also checked against the names already assigned.
                CypressRecipientCollection cypRecipientsInDV = cypDvaAdapterRecipients.GetRecipientsFromDV();

                // Search operators in upgraded Document Management xml and
                // if it's not named correctly, rename them by stripping out invalid characters.
                RenameOperatorOrOperatorGroupInDmXml(docDMXml, cypRecipientsInDV,
                    "//Operators/Operator", "Name", context, invalidNamesToUniqueNames);

                // Search operator groups in upgraded Document Management xml and
                // if it's not named correctly, rename them by stripping out invalid characters.
                RenameOperatorOrOperatorGroupInDmXml(docDMXml, cypRecipientsInDV,
                    "//OperatorGroups/Group", "GroupID", context, invalidNamesToUniqueNames);

                // Renames whose old name is missing from the vault are dropped from the vault
                // call, but the XML rename has already been applied.
                RemoveRecipientsFromListThatDontExistInDv(cypRecipientsInDV, invalidNamesToUniqueNames);

                // rename operator and operator group in DocuVault
                if (invalidNamesToUniqueNames.Count > 0) {
                    cypDvaAdapterRecipients.RenameRecipientsInDV(invalidNamesToUniqueNames);
                }
            }
            finally {
                if (cypDvaAdapterRecipients != null) {
                    cypDvaAdapterRecipients.Disconnect();
                }
            }
        }

        /// <summary>
        /// Removes from the collection of recipients to rename those whose original name
        /// does not exist in Document Vault.
        /// </summary>
        private void RemoveRecipientsFromListThatDontExistInDv(
            CypressRecipientCollection recipsInDv, Collection<StringPair> recipsToRename) {
            for (int i = 0; i < recipsToRename.Count; i++) {
                StringPair stringPair = recipsToRename[i];

                // Decrementing i after RemoveAt makes the next pass re-check the element that
                // moved into this slot.
                if (!recipsInDv.Contains(stringPair.StringOne)) {
                    recipsToRename.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Checks a recipient name to be renamed against a list of recipents in Document Vault,
        /// strips out invalid characters and ensures that it is unique by adding a number at the
        /// end to de-conflict if necessary.
        /// </summary>
        /// <param name="recipName">Recipient name to strip and de-confilct.</param>
        /// <param name="recipsInDv">List of recipients that already exist in Document Vault.</param>
        /// <param name="recipsToRename">Renames made earlier in this run, whose new names are taken too.</param>
        private string StripIllegalRecipientNameCharsAndEnsureUnique(
            string recipName, CypressRecipientCollection recipsInDv, Collection<StringPair> recipsToRename) {

            string strStrippedRecipName = CypressRecipientCommon.StripIllegalRecipientNameChars(recipName);
            string strNewName = strStrippedRecipName;

            // Check to make sure the new name doesn't clash with an existing recipient
            int i = 0;
            // The clash check is against the vault and the names given earlier in this run. For
            // example, "Ann" taken gives "Ann_1", then "Ann_2" if that is also taken.
            while (recipsInDv.Contains(strNewName) || IsNameAlreadyAssigned(strNewName, recipsToRename)) {
                i++;
                strNewName = string.Format(
                    CultureInfo.InvariantCulture, "{0}_{1}", strStrippedRecipName, i);
            }

            return strNewName;
        }

        /// <summary>
        /// Returns true if the given name is already a new name in the collection of renames.
        /// </summary>
        private static bool IsNameAlreadyAssigned(string name, Collection<StringPair> recipsToRename) {
            foreach (StringPair stringPair in recipsToRename) {
                if (string.Equals(stringPair.StringTwo, name, StringComparison.Ordinal)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Renames a recipient or an operator group in a document, and loads it in the
        /// invalidNamesToUniqueNames collection.
        /// </summary>
        /// <param name="recipsToRename">
        /// Collection of recipients to be renamed to a unique name.
        /// </param>
        private void RenameOperatorOrOperatorGroupInDmXml(XmlDocument docDMXml,
            CypressRecipientCollection recipsInDv, string xpath, string nameAttr, TextWriter context,
            Collection<StringPair> recipsToRename) {
            
            XmlNodeList xnlRecips = docDMXml.DocumentElement.SelectNodes(xpath);

            if (xnlRecips != null) {
                foreach (XmlNode xnRecip in xnlRecips) {
                    // An element without the name attribute throws NullReferenceException here.
                    string strRecipName = xnRecip.Attributes[nameAttr].Value;

                    if (!CypressRecipientCommon.IsRecipientNameValid(strRecipName)) {
                        string strNewRecipName = StripIllegalRecipientNameCharsAndEnsureUnique(
                            strRecipName, recipsInDv, recipsToRename);

                        if (context != null) {
                            context.WriteLine(string.Format(
                                Thread.CurrentThread.CurrentCulture,
                                DMInstaller.msgRenamingRecipient,
                                strRecipName,
                                strNewRecipName));
                        }

                        // add to collection to rename in DV in the end
                        recipsToRename.Add(new StringPair(strRecipName, strNewRecipName));
                        // The XML is updated right away, while the vault rename is deferred to the
                        // caller.
                        xnRecip.Attributes[nameAttr].Value = strNewRecipName;
                    }
                }
            }
        }
    }
}
