using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;

namespace VelraZo.DMInstaller
{
    /// <summary>
    /// Handles upgrade of DMIndex.xml from 1.1 to 1.2a( AddNewIndexesFeatureOnly version).
    /// 1. Replace all custom index with new indexes
    /// 2. Add Common indexes (only displayspecification) for the above replaced indexes
    /// 3. Make indexes (which got scrapped because of 1.1's bad serialization) inuse
    /// </summary>
    public class OneDotOneToOneDotTwoNewIndexes : IUpgrader
    {
        #region Private Fields

        /// <summary>
        /// Set only when a non-null writer is passed; during installation it stays null, so every
        /// write checks it first.
        /// </summary>
        private TextWriter _context;
        #endregion

        /// <summary>
        /// Initializes a new instance of the OneDotOneToOneDotTwoNewIndexes class.
        /// </summary>
        public OneDotOneToOneDotTwoNewIndexes()
            : base()
        {
        }

        /// <summary>
        /// Upgrades the XML (DMIndex.xml) from 1.1 to 1.2a(AddNewIndexesFeatureOnly version) state.
        /// 1. Replace all custom index with new indexes
        /// 2. Add Common indexes (only displayspecification) for the above replaced indexes
        /// 3. Make indexes (which got scrapped because of 1.1's bad serialization)
        /// inuse and rename them
        /// </summary>
        /// <param name="navDMXml">The XML that should be upgraded.</param>
        /// <param name="upgradeFilePath">file that has new indexes</param>
        /// <param name="context">The TextWriter that is passed in through DM Installer test mode
        /// Contains null in case of DM Installtion</param>
        public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml", "OneDotOneToOneDotTwoNewIndexes.Upgrade");
            // The cast needs an XmlDocument; any other IXPathNavigable throws
            // InvalidCastException.
            XmlDocument docDMXml = (XmlDocument)navDMXml;

            if (context != null)
            {
                _context = context;
                context.WriteLine(Resources.DMInstaller.msgRenamingCustomIndex);
            }

            XmlDocument docNewIndexXml = new XmlDocument();
            // Checked before Load so an empty path gets the installer's own message rather than
            // the loader's exception.
            if (string.IsNullOrEmpty(upgradeFilePath))
                throw new ArgumentException(Resources.DMInstaller.msgInvalidUpgradeXMLFile);

            docNewIndexXml.Load(upgradeFilePath);

            // Only Index elements under an AddNodes whose Path is exactly './IndexDefinitions' are
            // treated as new indexes.
            XmlNodeList newIndexNodes = docNewIndexXml.DocumentElement
                .SelectNodes("//AddNodes[@Path='./IndexDefinitions']/Index");
            //Next step is to create a dvIndex collection that contains new indexes.
            CypressIndexCollection newDVIndexes = new CypressIndexCollection();
            foreach (XmlNode newIndex in newIndexNodes)
            {
                XmlAttribute indexIDAttr = newIndex.Attributes["IndexID"];
                // A missing IndexID aborts the upgrade before the vault receives any new index,
                // but renames already made for earlier entries remain.
                if (indexIDAttr == null)
                    throw new ArgumentException(Resources.DMInstaller.errorMissingIndexIdAttr);

                string indexID = indexIDAttr.Value;
                //get the existing index, if any, that matches the index id.
                XmlNode currIndex = docDMXml.DocumentElement.SelectSingleNode(
                            string.Format(CultureInfo.InvariantCulture,
                                DMCommonStringHelper.CustomIndexByIdXPath, indexID.ToLower(CultureInfo.InvariantCulture)));
                // Only a custom index clashes; the match ignores ASCII case, so "Amount" collides
                // with "amount".
                if (currIndex != null)
                {
                    // Order matters: ReplaceIndexInDV finds in-use documents by the old id in the
                    // document references, so it must run before ReplaceIndexInDMXmlDocType
                    // rewrites them.
                    string subFixVal = GetSubfixForRename(indexID, docDMXml);
                    string storedIndexID = currIndex.Attributes["IndexID"].Value;
                    //Rename custom index with existing name and imported index that is accompanied with it.
                    //firstly rename the IndexID attribute of Index
                    AppendIndexWithSubfix(currIndex, subFixVal);
                    //Secondly rename Index Value of displayspecification
                    //Essentially appends to current index's display-name Specification
                    //Thirdly for DV index also
                    ReplaceIndexInDV(storedIndexID, storedIndexID + subFixVal, docDMXml);
                    //Fourthly, rename any references in Documents and DocumentExtension
                    ReplaceIndexInDMXmlDocType(storedIndexID, storedIndexID + subFixVal, docDMXml);

                }
                // Every new index is queued for the vault whether or not it clashed; a null result
                // only skips it, reported in test mode.
                CypressIndex dvIndex = DMInstallerHelper.CreateDVIndex(newIndex);
                if (dvIndex != null)
                    newDVIndexes.Add(indexID, dvIndex);
                else if (_context != null)
                    _context.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.msgNewIndexInvalid, indexID));
            }

            CypressDvaAdapterIndexes dvaIndexes = null;
            // The finally disconnects even when adding the schema throws; the null check covers a
            // failing constructor.
            try
            {
                //Next step is to update DV.
                dvaIndexes = new CypressDvaAdapterIndexes();
                dvaIndexes.Connect("DocuVault", "127.0.0.1");
                dvaIndexes.AddIndexesSchemaToDV(newDVIndexes);
            }
            finally
            {
                if (dvaIndexes != null)
                    dvaIndexes.Disconnect();
            }

        }

        private static string GetSubfixForRename(string indexID, XmlDocument docDMXml)
        {
            // Numbering starts at 1: for "Amount" with "amount_custom_1" already custom, the loop
            // tries 2 and returns "_custom_2".
            short suffixNum = 0;
            string customIndexName = null;
            XmlNode currIndex = null;
            do
            {
                suffixNum++;
                customIndexName = string.Format(CultureInfo.InvariantCulture,
                    "{0}_custom_{1}", indexID, suffixNum);
                currIndex = docDMXml.DocumentElement.SelectSingleNode(
                    string.Format(CultureInfo.InvariantCulture,
                        DMCommonStringHelper.CustomIndexByIdXPath, customIndexName.ToLower(CultureInfo.InvariantCulture)));

            } while (currIndex != null);
            // Only the suffix is returned; callers append it to the id themselves.
            return string.Format(CultureInfo.InvariantCulture,
                    "_custom_{0}", suffixNum);
        }

        private static void ReplaceIndexInDMXmlDocType(string indexID, string newindexID, XmlDocument docDMXml)
        {
            XmlNodeList expNodes = docDMXml.DocumentElement
                .SelectNodes(string.Format(CultureInfo.InvariantCulture, DMCommonStringHelper.DocumentIndexByIdXPath,
                indexID.ToLower(CultureInfo.InvariantCulture)));

            // IndexID is never null here, since the XPath matched on that attribute; references
            // are rewritten whether or not they are in use.
            foreach (XmlNode exp in expNodes)
                exp.Attributes["IndexID"].Value = newindexID;
        }

        /// <summary>
        /// Replaces the old index schema with the new one in DV.
        /// </summary>
        /// <param name="oldID">The old ID.</param>
        /// <param name="newID">The new ID.</param>
        private void ReplaceIndexInDV(string oldID, string newID, XmlDocument docDMXml)
        {
            CypressDvaAdapterIndexes dvIndexAdapter = null;
            try
            {
                dvIndexAdapter = new CypressDvaAdapterIndexes();
                dvIndexAdapter.Connect("DocuVault", "127.0.0.1");

                Collection<StringPair> oldNewIndexNames = new Collection<StringPair>();
                oldNewIndexNames.Add(new StringPair(oldID, newID));
                // One old/new pair per call, on its own connection that is closed in the finally.
                dvIndexAdapter.RenameIndexesSchemaInDV(oldNewIndexNames);
            }
            finally
            {
                if (dvIndexAdapter != null)
                    dvIndexAdapter.Disconnect();
            }


            #region Replace documents in DV (Only makes these indexes InUse)
            // Only documents with an in-use reference to the old id are updated in the vault.
            XmlNodeList docNodes = docDMXml.DocumentElement
                .SelectNodes(string.Format(CultureInfo.InvariantCulture,
                    DMCommonStringHelper.DocumentByIndexInUseXPath, oldID.ToLower(CultureInfo.InvariantCulture)));

            foreach (XmlNode currentDocNode in docNodes)
            {
                DMInstallerHelper.ReplaceIndexInDVDocuments(currentDocNode, oldID, newID, _context);
            }
            #endregion
        }

        private static void AppendIndexWithSubfix(XmlNode indexNode, string subFix)
        {
            // IndexID is present because the node was found by its IndexID; the display
            // description gets the same suffix so the renamed index stays distinguishable, and is
            // skipped when absent.
            indexNode.Attributes["IndexID"].Value += subFix;

            XmlNode indexDescription = indexNode.SelectSingleNode("./DisplaySpecification/Description");

            if (indexDescription != null)
            {
                XmlAttribute valueAttr = indexDescription.Attributes["Value"];
                if (valueAttr != null)
                {
                    valueAttr.Value += subFix;
                }
            }
        }
    }
}
