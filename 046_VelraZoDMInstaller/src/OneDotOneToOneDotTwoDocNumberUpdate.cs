using System;
using System.Globalization;
using System.IO;

using System.Xml;
using System.Xml.XPath;

using Cypress.DVA;

using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMIndex;
using VelraZo.DMInstaller.Resources;
using VelraZo.DMItemLists;

using VelraZo.CypressDVAAdapters;

namespace VelraZo.DMInstaller
{
    /// <summary>
    /// Replaces the shared document number index with a number index of its own for each document type,
    /// then removes the shared index from the xml and from DV.
    /// </summary>
    public class OneDotOneToOneDotTwoDocNumberUpdate : IUpgrader
    {
        /// <summary>
        /// Replaces the shared TS_DM_DocNumber index with one number index per document type in
        /// both the schema xml and DocuVault.
        /// </summary>
        public OneDotOneToOneDotTwoDocNumberUpdate()
        {
        }

        public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context)
        {
            ArgumentValidator.ValidateNonNullReference(navDMXml,
                                                       "navDMXml",
                                                       "OneDotOneToOneDotTwoDocNumberUpdate.Upgrade");

            XmlDocument docDMXml = (XmlDocument)navDMXml;
            XmlElement docTypes = docDMXml.DocumentElement;

            // Find all the document types using the TS_DM_DocNumber index
            //
            XmlNodeList nlistDocTypesWithIndex =
                docTypes.SelectNodes(
                    string.Format(
                       CultureInfo.InvariantCulture,
                       "//DocumentTypes/Document/Index[translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']",
                        "TS_DM_DocNumber".ToLower(CultureInfo.InvariantCulture)
                    )
                );

            // Get the base index node definition
            //
            XmlNode indexDefinitionsNode = docDMXml.DocumentElement.SelectSingleNode("//IndexDefinitions");
            // The definition is located case-insensitively, as is the document list above; XPath
            // 1.0 has no lower-case function so translate is used.
            XmlNode originalNumberIndex =
                indexDefinitionsNode.SelectSingleNode(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "./Index[translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']",
                        "TS_DM_DocNumber".ToLower(CultureInfo.InvariantCulture)
                    )
                );

            // Without the shared definition there is nothing to clone, so the step does nothing
            // further.
            if (originalNumberIndex == null)
            {
                if (context != null)
                {
                    context.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.msgMissingIndex,
                        "TS_DM_DocNumber"));
                }
                return;
            }
            else
            {
                if (context != null)
                {
                    context.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.msgRemovingIndexFromXml,
                        "TS_DM_DocNumber"));
                }
            }

            // Remove the TS_DM_DocNumber index node
            //
            originalNumberIndex.ParentNode.RemoveChild(originalNumberIndex);

            // For each doc type node we got at the start, swap using TS_DM_DocNumber with the new
            // index entry and rename to the appropriate value.
            //
            foreach (XmlNode docTypeIndexNode in nlistDocTypesWithIndex)
            {
                // Get the document type node
                //
                XmlNode docTypeNode = docTypeIndexNode.ParentNode;

                // Create the new index ID
                //
                string docTypeSubfix = GetDocTypeSubfix(
                    (docTypeNode.Attributes["DocumentID"]).Value);
                // The ID is built from the DocumentID minus its first three characters, e.g.
                // DocumentID "DocJob" gives "TS_DM_JobNumber".
                string newIndexID = 
                    string.Format(CultureInfo.InvariantCulture, "TS_DM_{0}Number", docTypeSubfix);
                string newIndexDescription =
                    string.Format(CultureInfo.InvariantCulture, "{0} Number",
                                  (docTypeNode.Attributes["Description"]).Value);

                // Invoice types get no new index; their reference to the shared index is only
                // removed.
                if (docTypeSubfix.CompareTo("Invoice") != 0)
                {
                    // Make sure the new index ID is a valid DV index name
                    //
                    if (!IsIndexIDValid(newIndexID))
                    {
                        newIndexID = CypressIndexCommon.StripIllegalIndexNameChars(newIndexID, "");
                    }

                    // Suffixes append to the previous result, e.g. "X" then "X_2" then "X_2_3".
                    short number = 2;
                    while (IndexExistsInDMXml((newIndexID), indexDefinitionsNode))
                    {
                        newIndexID =
                            string.Format(CultureInfo.InvariantCulture, "{0}_{1}", newIndexID, number);
                        number++;
                    }

                    // The document's reference is set after the uniqueness suffix is added, so it
                    // names the new definition even when that gets "_2".
                    docTypeIndexNode.Attributes["IndexID"].Value = newIndexID;

                    // Create a new job number index used the data from TS_DM_DocNumber
                    //
                    XmlNode newNumberIndex = CreateNewNumberIndex(
                        originalNumberIndex, newIndexID, newIndexDescription
                    );

                    // A failed clone yields null from CreateNewNumberIndex; the calls that follow
                    // then throw.
                    if (context != null)
                    {
                        context.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.msgAddingIndex,
                            newIndexID));
                    }

                    // Add just the new index to DV
                    //
                    AddNewNodeToDV(newIndexID, newNumberIndex);

                    // Merge the new node into DMXml after updating it with DV
                    //
                    indexDefinitionsNode.InnerXml += newNumberIndex.OuterXml;
                }
                else
                {
                    // For invoices only the reference to TS_DM_DocNumber is removed from the document type
                    //
                    docTypeNode.RemoveChild(docTypeIndexNode);
                }

                if (context != null)
                {
                    context.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.msgReplacingDmDocNumber,
                        "TS_DM_DocNumber", newIndexID));
                }

                // Swap using the old index for using the new index in the doc definition.
                //
                DMInstallerHelper.ReplaceIndexInDVDocuments(docTypeNode,
                                                            "TS_DM_DocNumber", newIndexID, context);
            }

            if (context != null)
            {
                context.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                                Resources.DMInstaller.msgRemovingIndexFromDv, "TS_DM_DocNumber"));
            }

            // Remove the TS_DM_DocNumber from DV
            RemoveIndexFromDV("TS_DM_DocNumber", context);
        }

        #region Utility...

        /// <summary>
        /// Utility method for removing the Document part of the document ID.  This is primairly used
        /// for correcting the TS_DM_DocNumber index in every document.
        /// </summary>
        private static string GetDocTypeSubfix(string documentID)
        {
            // Requires a DocumentID of at least three characters or Substring throws.
            return documentID.Substring(3);
        }

        /// <summary>
        /// Clones the docNumberNode and changes the IndexID to the new ID.
        /// 
        /// It also removes any comment nodes, which will have the old Index ID in them when deep cloned.
        /// </summary>
        private static XmlNode CreateNewNumberIndex(XmlNode docNumberNode, string newIndexID,
                                                    string newIndexDescription)
        {
            XmlNode newNumberNode;

            try
            {
                newNumberNode = docNumberNode.Clone();

                // Get the DisplaySpec node
                XmlNode displaySpec = newNumberNode.SelectSingleNode("./DisplaySpecification");

                // Remove comment nodes in all child nodes of the Display Spec node
                foreach (XmlNode node in displaySpec.ChildNodes)
                {
                    // Removing during foreach over ChildNodes changes the live list; consecutive
                    // comments can be skipped.
                    if (node is XmlComment)
                    {
                        displaySpec.RemoveChild(node);
                    }
                }

                // Change the indexID to the new is, not doing so is a code bug
                newNumberNode.Attributes["IndexID"].Value = newIndexID;

                // Change the description node to be correct
                XmlNode description = displaySpec.SelectSingleNode("./Description");
                description.Attributes["Value"].Value = newIndexDescription;
            }
            catch (Exception)
            {
                // Any failure, such as a missing DisplaySpecification or Description node, returns
                // null instead of throwing.
                newNumberNode = null;
            }

            return newNumberNode;
        }

        private static void AddNewNodeToDV(string newIndexID, XmlNode newNode)
        {
            CypressDvaAdapterIndexes adapter = null;
            try
            {
                adapter = new CypressDvaAdapterIndexes();
                adapter.Connect("DocuVault", "127.0.0.1");

                // Because we are just creating a basic indexes collection with number strings
                // using DMInstallerHelper.CreateDVIndex is acceptable.
                // 
                CypressIndexCollection collection = new CypressIndexCollection();
                collection.Add(newIndexID, DMInstallerHelper.CreateDVIndex(newNode));

                adapter.AddIndexesSchemaToDV(collection);
            }
            finally
            {
                if (adapter != null)
                {
                    adapter.Disconnect();
                }
            }
        }

        /// <summary>
        /// Does nothing when DV does not contain the index, so rerunning is harmless for this step.
        /// </summary>
        private static void RemoveIndexFromDV(string indexID, TextWriter context)
        {
            // Get the indexses from DV
            CypressDvaAdapterIndexes adapter = null;
            try
            {
                adapter = new CypressDvaAdapterIndexes();
                adapter.Connect("DocuVault", "127.0.0.1");

                // Remove the expected index
                CypressIndexCollection indexes = adapter.GetIndexesSchemaFromDV();
                if (indexes.Contains(indexID))
                {
                    // Create a collection specific for removal
                    CypressIndexCollection tIndexes = new CypressIndexCollection();
                    // Only the name is set; removal is matched by name alone.
                    CypressIndex tIndex = new CypressIndex();
                    tIndex.Name = indexID;
                    tIndexes.Add(tIndex.Name, tIndex);

                    // Remove the index from DV
                    if (context != null)
                    {
                        context.WriteLine(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.DMInstaller.msgRemovingIndexFromDv,
                                indexID
                            )
                        );
                    }

                    adapter.RemoveIndexesSchemaFromDV(tIndexes);
                }
            }
            finally
            {
                if (adapter != null)
                {
                    adapter.Disconnect();
                }
            }
        }

        private static bool IsIndexIDValid(string indexID)
        {
            bool isValid = true;

            try
            {
                CypressIndexCommon.ValidateIndexName(indexID);
            }
            catch (ArgumentException)
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Compares IndexIDs case-insensitively among the direct Index children of the given node.
        /// </summary>
        private static bool IndexExistsInDMXml(string indexID, XmlNode node)
        {
            // Look for the index among the index definitions in the xml
            XmlNodeList pairs = node.SelectNodes(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "./Index[translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']",
                        indexID.ToLower(CultureInfo.InvariantCulture)
                    )
                );

            return (pairs.Count > 0);
        }

        #endregion
    }
}
