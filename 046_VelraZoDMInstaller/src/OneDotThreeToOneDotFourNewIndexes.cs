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
    using VelraZo.DMIndex;

    /// <summary>
    /// Search for custom indexes in DocumentMangement.xml and rename it by adding a suffix (ex: "_custom_1")
    /// to the index name. Also creates a valid DV index from the renamed index and any indexes in upgrade.xml.
    /// </summary>
    public class OneDotThreeToOneDotFourNewIndexes : IUpgrader {

        #region Constructor

        public OneDotThreeToOneDotFourNewIndexes() {
        }

        #endregion

        private TextWriter _context;

        #region IUpgrader Interface

        /// <summary>
        /// Upgrades the given document and adds new indexes.
        /// Implements the <see cref="IUpgrader.Upgrade"/> interface method.
        /// </summary>
        /// <param name="navDMXml">The document to be upgraded.</param>
        /// <param name="upgradeFilePath">The path to the list of things to upgrade.</param>
        /// <param name="context">The context from which this method was called.</param>
        public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context) {
            ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml",
                "OneDotThreeToOneDotFourNewIndexes.Upgrade");

            // The cast throws InvalidCastException if the navigable is not an XmlDocument, so only
            // DOM-backed documents can be upgraded here.
            XmlDocument docDMXml = (XmlDocument)navDMXml;

            if (context != null) {
                // The writer is kept in a field so ReplaceIndexInDV can pass it on to the document
                // rewrite helper. If context is null the field stays as it was.
                _context = context;
                context.WriteLine(DMInstaller.msgRenamingCustomIndex);
            }

            // loading list of indexes from upgrade.xml
            XmlDocument docUpgradeXml = new XmlDocument();
            // The path is checked only after the header message is written, so a bad path still
            // logs the start of the step before throwing.
            if (string.IsNullOrEmpty(upgradeFilePath)) {
                throw new ArgumentException(DMInstaller.msgInvalidUpgradeXMLFile);
            }
            docUpgradeXml.Load(upgradeFilePath);
            // Only Index elements under an AddNodes entry whose Path is exactly
            // './IndexDefinitions' count as new indexes. Other AddNodes entries in upgrade.xml are
            // ignored.
            XmlNodeList xnlNewIndexes = docUpgradeXml.DocumentElement.SelectNodes(
                "//AddNodes[@Path='./IndexDefinitions']/Index");
            CypressIndexCollection dvIndexes = new CypressIndexCollection();
            foreach (XmlNode xnIndex in xnlNewIndexes) {
                // A missing IndexID aborts the whole upgrade midway, after any earlier indexes
                // have already been renamed in the vault and in the document.
                XmlAttribute xaIndexID = xnIndex.Attributes["IndexID"];
                if (xaIndexID == null) {
                    throw new ArgumentException(DMInstaller.errorMissingIndexIdAttr);
                }
                string indexID = xaIndexID.Value;

                // if index already exists in DM, rename existing index with a subfix
                XmlNode xnIndexInDMXml = docDMXml.DocumentElement.SelectSingleNode(
                    string.Format(CultureInfo.InvariantCulture,
                    "//IndexDefinitions/Index[@IsCustom='true' and " +
                        "translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']",
                        indexID.ToLower(CultureInfo.InvariantCulture)));

                // Only custom indexes are renamed, and the match ignores ASCII case. For example,
                // a custom "invoiceno" clashes with a new "InvoiceNo". A clash with a non-custom
                // index is left alone.
                if (xnIndexInDMXml != null) {
                    // The suffix is picked before anything is renamed, so the search still sees
                    // the old ID and only checks candidates such as "_custom_1", "_custom_2" for
                    // collisions.
                    string strSubfix = GetSubfixForRename(indexID, docDMXml);
                    string storedIndexID = xnIndexInDMXml.Attributes["IndexID"].Value;

                    AppendIndexWithSubfix(xnIndexInDMXml, strSubfix);
                    // The vault is renamed before the document types. ReplaceIndexInDV finds
                    // affected documents by the old ID in DocumentTypes, which the next call
                    // overwrites.
                    ReplaceIndexInDV(storedIndexID, storedIndexID + strSubfix, docDMXml);
                    ReplaceIndexInDMXmlDocType(storedIndexID, storedIndexID + strSubfix, docDMXml);
                }

                // Create a valid DV index from the renamed and any other indexes in upgrade.xml
                CypressIndex dvIndex = DMInstallerHelper.CreateDVIndex(xnIndex);
                if (dvIndex != null) {
                    // The key is the ID from upgrade.xml, not a renamed one. A duplicate IndexID
                    // in upgrade.xml would collide in this collection.
                    dvIndexes.Add(indexID, dvIndex);
                } else if (_context != null) {
                    _context.WriteLine(string.Format(
                        Thread.CurrentThread.CurrentCulture,
                        DMInstaller.msgNewIndexInvalid,
                        indexID));
                }
            }

            {
                // All new indexes go to the vault in one call after every rename is done, so the
                // renamed custom index has released its name first.
                CypressDvaAdapterIndexes cypAdapterIndexes = null;

                try {
                    cypAdapterIndexes = new CypressDvaAdapterIndexes();
                    cypAdapterIndexes.Connect("DocuVault", "127.0.0.1");

                    cypAdapterIndexes.AddIndexesSchemaToDV(dvIndexes);
                }
                finally {
                    if (cypAdapterIndexes != null) {
                        // Disconnect runs even when Connect or the schema add throws. Only a
                        // failure in the constructor leaves nothing to disconnect.
                        cypAdapterIndexes.Disconnect();
                    }
                }
            }
        }

        /// <summary>
        /// Gets a subfix to use in renaming a custom index, search for conflicts with other existing indexes.
        /// </summary>
        /// <param name="indexID">index ID of the index to use as base for the subfix.</param>
        /// <param name="docDMXml">The document to be upgraded.</param>
        private static string GetSubfixForRename(string indexID, XmlDocument docDMXml) {
            // Find a subfix to use that doesn't clash with existing indexes
            short i = 0;
            string newIndexID = null;
            XmlNode xnIndexInDMXml = null;
            do {
                // The counter is a short and has no upper bound. Past 32767 clashes it wraps to
                // negative values.
                i++;
                newIndexID = string.Format(CultureInfo.InvariantCulture,
                    "{0}_custom_{1}", indexID, i);
                // This applies the same custom-only, case-insensitive test as the caller. A
                // non-custom index already named "X_custom_1" does not count as a clash.
                xnIndexInDMXml = docDMXml.DocumentElement.SelectSingleNode(
                    string.Format(CultureInfo.InvariantCulture,
                    "//IndexDefinitions/Index[@IsCustom='true' and " +
                        "translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']",
                        newIndexID.ToLower(CultureInfo.InvariantCulture)));
            } while (xnIndexInDMXml != null);

            // Only the suffix is returned, e.g. "_custom_2", so callers append it to the original
            // ID with its original casing.
            return string.Format(CultureInfo.InvariantCulture, "_custom_{0}", i);
        }

        /// <summary>
        /// Replace an index used by Document Type with its new index.
        /// </summary>
        /// <param name="indexID">index ID of the index to be replaced by a new index.</param>
        /// <param name="newindexID">index ID to use to replace the original index.</param>
        /// <param name="docDMXml">The document that contains the index to be replaced.</param>
        private static void ReplaceIndexInDMXmlDocType(string indexID, string newindexID, XmlDocument docDMXml) {
            // Replace index in DM XML document type
            XmlNodeList xnlIndexInDMXml = docDMXml.DocumentElement.SelectNodes(
                string.Format(CultureInfo.InvariantCulture,
                "//DocumentTypes/Document/Index[" +
                    "translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']",
                    indexID.ToLower(CultureInfo.InvariantCulture)));
            foreach (XmlNode xnIndexInDMXml in xnlIndexInDMXml) {
                // Every document type's reference is rewritten, whatever its InUse flag. An Index
                // element without IndexID cannot match the filter, so the attribute is present
                // here.
                xnIndexInDMXml.Attributes["IndexID"].Value = newindexID;
            }
        }

        /// <summary>
        /// Replace an index inside DV Doctype schema with another index.
        /// </summary>
        /// <param name="oldID">Index ID of the item to be replaced.</param>
        /// <param name="newID">IndexID of the item to use to replace.</param>
        /// <param name="docDMXml">The document that contains the doctype to be upgraded.</param>
        private void ReplaceIndexInDV(string oldID, string newID, XmlDocument docDMXml) {
            // replace index inside DV Doctype schema
            {
                CypressDvaAdapterIndexes cypAdapterIndexes = null;
                Collection<StringPair> indexesToRename;

                try {
                    cypAdapterIndexes = new CypressDvaAdapterIndexes();
                    // Each rename opens its own vault connection, separate from the one used later
                    // to add the new indexes.
                    cypAdapterIndexes.Connect("DocuVault", "127.0.0.1");

                    indexesToRename = new Collection<StringPair>();
                    indexesToRename.Add(new StringPair(oldID, newID));

                    cypAdapterIndexes.RenameIndexesSchemaInDV(indexesToRename);
                }
                finally {
                    if (cypAdapterIndexes != null) {
                        cypAdapterIndexes.Disconnect();
                    }
                }
            }

            // replace the index in upgraded DMXml document and also in documents inside DV.
            XmlNodeList xmlDVDocumentsWithWithBadIndex = docDMXml.DocumentElement.SelectNodes(
                string.Format(CultureInfo.InvariantCulture,
                    "//DocumentTypes/Document[./Index[" +
                    "translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}' and @InUse='true']]",
                    oldID.ToLower(CultureInfo.InvariantCulture)));

            // Only document types where the old index is marked InUse='true' have their stored
            // documents rewritten. Unused references are changed in the XML only.
            foreach (XmlNode xnDoc in xmlDVDocumentsWithWithBadIndex) {
                DMInstallerHelper.ReplaceIndexInDVDocuments(xnDoc, oldID, newID, this._context);
            }
        }

        /// <summary>
        /// Adds a subfix to a custom index.
        /// </summary>
        /// <param name="indexNode">The node of the index to be renamed.</param>
        /// <param name="subFix">The subfix added to the index name.</param>
        private static void AppendIndexWithSubfix(XmlNode indexNode, string subFix) {
            // The description gets the same suffix so the display name stays distinct from the new
            // index that reuses the original name.
            indexNode.Attributes["IndexID"].Value += subFix;
            XmlNode xnDescription = indexNode.SelectSingleNode("./DisplaySpecification/Description");
            if (xnDescription != null) {
                XmlAttribute xaValue = xnDescription.Attributes["Value"];
                if (xaValue != null) {
                    xaValue.Value += subFix;
                }
            }
        }

        #endregion
    }
}
