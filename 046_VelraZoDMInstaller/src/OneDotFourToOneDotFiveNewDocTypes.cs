using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMItemLists;
using VelraZo.DMCommon;
using Sage.Diagnostics;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;

namespace VelraZo.DMInstaller
{
    /// <summary>
    /// Upgrader for 1.4 to 1.5
    /// </summary>
    public class OneDotFourToOneDotFiveNewDocTypes : IUpgrader
    {
        /// <summary>
        /// Code for upgrading from 1.4 to 1.5
        /// </summary>
        /// <param name="navDMXml">Navigator pointing to a "DocumentManagement" node in the DMItemLists.xml file (e.g. Solomon would pass /IntegrationConfigSettings/OCRDocumentManagementConfiguration/DocumentManagement"</param>
        /// <param name="upgradeFilePath">A file path to a context specific upgrade file (e.g. Solomon would pass Solomon.114.to.121.DMItemLists.xml</param>
        /// <param name="context">A text writer to log progress of the upgrade on.</param>
        public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context)
        {
            //Issue log msg
            if (context != null)
                context.WriteLine( Resources.DMInstaller.msgRenamingDupDocTypes );

            //set up variables to reference the in memory DMItemLists.xml file
            XmlDocument docDMXml = (XmlDocument)navDMXml;

            //set up variables to reference the distro's upgrade file
            XmlDocument docUpgrade = new XmlDocument();
            //load the upgrade file
            if (String.IsNullOrEmpty(upgradeFilePath))
                throw new ArgumentException( Resources.DMInstaller.msgInvalidUpgradeXMLFile);
            // An empty path is rejected before loading; a missing or malformed file throws from
            // Load and ends the whole upgrade.
            docUpgrade.Load(upgradeFilePath);
        
            //get doctypes list from in memory and upgrade file
            XmlNodeList upgradeDocNodeList = docUpgrade.DocumentElement.SelectNodes("//AddNodes[@Path='./DocumentTypes']/Document");         

            
            //for reach document type listed in the upgrade file
            foreach (XmlNode upgradeDocTypeNode in upgradeDocNodeList)
            {
                //get doc type id and description
                XmlAttribute idAttr = upgradeDocTypeNode.Attributes["DocumentID"];
                // Both attributes are required on every Document in the upgrade file; one bad
                // entry aborts the loop, leaving earlier renames already applied to the in-memory
                // file and the vault.
                if( idAttr == null )
                    throw new ArgumentException( Resources.DMInstaller.errorMissingDocIdAttr );
                string newdocID = idAttr.Value;
                XmlAttribute descAttr = upgradeDocTypeNode.Attributes["Description"];
                if( descAttr == null )
                    throw new ArgumentException( Resources.DMInstaller.errorMissingDocDescAttr );
                string newDesc = descAttr.Value;

                //look for node with the same doc type id in the in memory xml
                XmlNode node = GetNodeWithDuplicateID( newdocID, docDMXml );

                // An existing type whose ID matches the incoming one, ignoring ASCII case, is
                // renamed first so the incoming type can take the ID.
                if (node != null)
                {
                    //save current doc type description
                    string oldDescription = node.Attributes["Description"].Value;

                    //rename the document id and description of the duplicate so new one can be added
                    ReNameDuplicateIDNode(node, docDMXml);

                    //rename in DV so old docs have a valid doc type
                    ReplaceDocTypeInDV(oldDescription, node.Attributes["Description"].Value);
                }

                //look for node with the desc in the in memory xml
                XmlNode descNode = GetNodeWithDuplicateDesc( newDesc, docDMXml );
                
                // The description check runs after the ID rename, so a node just renamed by ID is
                // only found again if its new description still matches.
                if (descNode != null)
                {
                    //save current doc type description
                    XmlAttribute attrOldDescription = descNode.Attributes["Description"];
                    // The old description is captured before the rename because the vault records
                    // still carry it and must be moved to the new value.
                    string oldDescription = attrOldDescription.Value;

                    //rename the document id and description of the duplicate so new one can be added
                    RenameDuplicateDescNode(descNode, docDMXml);

                    //rename in DV so old docs have a valid doc type
                    ReplaceDocTypeInDV(oldDescription, descNode.Attributes["Description"].Value);
                }
            }

            // Every operator in the file gets full rights on each new per-type role.
            CypressUserCollection dmOperators = GetCypressUserCollectionForAllDmOperators( docDMXml, "//Operators/Operator", context );
            // Roles are added after all renames so they are built from the final document type
            // list.
            AddDocTypeRoleToDV(dmOperators, context);
        }// end Upgrade()
        
        /// <summary>
        /// Adds documnet type roless in DV based on Doc Types in DMItemLists.
        /// </summary>
        /// <param name="DMOperators">Cypress User Collection of the DMOperators</param>
        /// <param name="context">any valid TextWriter</param>
        private static void AddDocTypeRoleToDV(CypressUserCollection DMOperators,TextWriter context)
        {
            // Declared outside the try so the finally block can disconnect only when construction
            // succeeded.
            CypressDvaAdapterRoles cypressAdapterRole = null;
            try
            {
                cypressAdapterRole = new CypressDvaAdapterRoles();
                cypressAdapterRole.Connect("DocuVault", "127.0.0.1");

                CypressRole role;
                ConfigurationMediatorLight configuration = ConfigurationMediatorLight.Instance();
                CypressRoleCollection currentRoles = cypressAdapterRole.GetRolesFromDV();
                CypressRoleCollection newRoles = new CypressRoleCollection();
                // Only types with no role yet get one, so running the upgrade again adds no
                // duplicate roles.
                foreach (DocumentType item in configuration.DocumentTypeList.DocTypeCollection)
                {
                    if (!currentRoles.Contains(item.DocumentTypeId))
                    {
                        role = new CypressRole();
                        role.Name = item.DocumentTypeId;
                        role.Type = CypressRoleType.DocTypeCollection;
                        role.MemberList = DMOperators;
                        newRoles.Add(role.Name, role);

                        if (context != null)
                                context.WriteLine( String.Format( System.Threading.Thread.CurrentThread.CurrentCulture, Resources.DMInstaller.msgAddDoctyperole, role.Name ) );
                    }
                }
                // All new roles go to the vault in one call, after the loop; an empty collection
                // is still passed when nothing is new.
                cypressAdapterRole.AddRolesToDV(newRoles);
            }
            finally
            {
                // Runs on success and failure so the vault connection is always released.
                if (cypressAdapterRole != null)
                    cypressAdapterRole.Disconnect();
            }
        }

        /// <summary>
        /// Builds the member list for the new roles from the operators in the in-memory file. Each
        /// operator must have Name, Domain and LogonID attributes or the lookup throws.
        /// </summary>
        private CypressUserCollection GetCypressUserCollectionForAllDmOperators(
            XmlDocument docDMXml, string xpath, TextWriter context )
        {
            XmlNodeList dMOperatorNodes = docDMXml.DocumentElement.SelectNodes( xpath );
            CypressUserCollection users = new CypressUserCollection();
            CypressPermissions userperms = CypressPermissions.AllRights;
            if (dMOperatorNodes != null)
            {
                string name;
                string domain;
                string logonId;
                foreach (XmlNode operatorNode in dMOperatorNodes)
                {
                    name = operatorNode.Attributes["Name"].Value;
                    domain = operatorNode.Attributes["Domain"].Value;
                    logonId = operatorNode.Attributes["LogonID"].Value;
                    CypressUser user = new CypressUser(domain, logonId, userperms);
                    // Keyed by the user's full name, so two operators with the same domain and
                    // logon ID would clash.
                    users.Add(user.FullName, user);
                    if (context != null)
                        context.WriteLine(String.Format(
                            System.Threading.Thread.CurrentThread.CurrentCulture,
                            Resources.DMInstaller.msgAddUsertoCollection, name ) );
                }
            }
            return users;
        }

        /// <summary>
        /// Finds the lowest counter whose "{ID}_custom_{n}" is unused, compared in lower case. For
        /// example, if "Invoice_custom_1" already exists, this returns "_custom_2".
        /// </summary>
        private string GetSubfixForDuplicateID(string docID, XmlDocument docDMXml)
        {            
            // A short counter, so more than 32767 clashing IDs would overflow.
            short counter = 0;
            
            string newID = null;
            XmlNode node = null;

            do
            {
                counter++;
                newID = String.Format( CultureInfo.InvariantCulture, "{0}_custom_{1}", docID, counter );
                node = docDMXml.DocumentElement.SelectSingleNode(
                    String.Format( CultureInfo.InvariantCulture, DocType_By_ID_XPath, newID.ToLower(CultureInfo.InvariantCulture)));

            } while (node != null);

            // Only the suffix is returned so the caller can append the same one to both the ID and
            // the description.
            return String.Format( CultureInfo.InvariantCulture, "_custom_{0}", counter );
        }

        static private void ReplaceDocTypeInDV(string oldType, string newType)
        {
            CypressDvaAdapterDocuments adapterDocuments = null;
            try
            {
                adapterDocuments = new CypressDvaAdapterDocuments();
                adapterDocuments.Connect("DocuVault", "127.0.0.1");
                ConfigurationMediatorLight configuration = ConfigurationMediatorLight.Instance();
                
                // Finds every unified document whose type index equals the old description; an
                // empty result leaves the vault unchanged.
                DMQueryResultsCollection queryResults = adapterDocuments.DoQuery(DMXmlQueryExprHelper.DocType(oldType),
                                                                                    CypressDocType.Document,
                                                                                    configuration.IndexList);

                foreach (CypressDocId id in queryResults)
                {
                    DMIndexesCollection indexCollection = adapterDocuments.GetIndexes(id);
                    // The indexes are cleared and then written back with only the type changed, so
                    // every other index keeps its value.
                    adapterDocuments.ClearAllIndexes(id, indexCollection);
                    indexCollection["CP_DM_TYPE"] = newType;                    
                    adapterDocuments.SetIndexes(id, indexCollection);
                }
            }
            finally
            {
                if (adapterDocuments != null)
                    adapterDocuments.Disconnect();
            }
        }

        // constants for xpath to search the duplicate doc type
        string DocType_By_ID_XPath = @"//DocumentTypes/Document[translate(@DocumentID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']";
        /// <summary>
        /// translate() lowers only A to Z and the argument is lowered with the invariant culture,
        /// so matching ignores ASCII case only. The value is passed as an XPath literal, so it may
        /// contain an apostrophe.
        /// </summary>
        string DocType_By_Description_XPath = @"//DocumentTypes/Document[translate(@Description, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = {0}]";
        
        /// <summary>
        /// Find the <Document> node in the custom file that contains 
        /// a duplicate ID
        /// </summary>
        /// <param name="docID"></param>
        /// <param name="docDMXml"></param>
        /// <returns>
        /// <Document> node that contains the duplicate ID or null if there are none
        /// </returns>
        private XmlNode GetNodeWithDuplicateID(string docID, XmlDocument docDMXml)
        {            
            XmlNode node = null;
            // Returns the first match in document order, or null when there is none.
            node = docDMXml.DocumentElement.SelectSingleNode(
                String.Format( CultureInfo.InvariantCulture, DocType_By_ID_XPath, docID.ToLower(CultureInfo.InvariantCulture)));
            return node;
        }

        /// <summary>
        /// Find the <Document> node in the custom file that contains 
        /// a duplicate description
        /// </summary>
        /// <param name="description"></param>
        /// <param name="docDMXml"></param>
        /// <returns>
        /// <Document> node that contains the duplicate ID or null if there are none
        /// </returns>
        private XmlNode GetNodeWithDuplicateDesc(string description, XmlDocument docDMXml)
        {
            XmlNode node = null;
            // Returns the first match in document order, or null when there is none.
            node = docDMXml.DocumentElement.SelectSingleNode(
                String.Format( CultureInfo.InvariantCulture, DocType_By_Description_XPath, OneDotOneToOneDotTwoNewDocTypes.ToXPathLiteral(description.ToLower(CultureInfo.InvariantCulture))));
            return node;
        }

        /// <summary>
        /// Adds custom to the end of the doc type Document ID and description
        /// so that the new Doc Type can be added to the in memory file
        /// by the Solomon upgrader.
        /// </summary>
        /// <param name="duplicateIDNode"></param>
        private void ReNameDuplicateIDNode(XmlNode duplicateIDNode, XmlDocument docDMXml)
        {
            string docID = duplicateIDNode.Attributes["DocumentID"].Value;
            string subFix = GetSubfixForDuplicateID(docID, docDMXml);
            // The description gets the same suffix as the ID. If that description is already
            // taken, the "_custom_n" search runs on it, which can give, for example,
            // "Bills_custom_1_custom_1".
            string newDescription = duplicateIDNode.Attributes["Description"].Value + subFix;
            
            //checks to see if the new description is also a duplicate
            XmlNode node = GetNodeWithDuplicateDesc(newDescription, docDMXml);
            
            if (node != null)            
                newDescription = GetUnduplicateDesc(newDescription, docDMXml);
            
            // The ID is changed after the suffix search, so that search still sees the original
            // ID.
            duplicateIDNode.Attributes["DocumentID"].Value = duplicateIDNode.Attributes["DocumentID"].Value + subFix;
            duplicateIDNode.Attributes["Description"].Value = newDescription;
        }

        /// <summary>
        /// Adds custom to the end of the doc type Description
        /// so that the new Doc Type can be added to the in memory file
        /// by the Solomon upgrader.
        /// </summary>
        /// <param name="duplicateDescNode"></param>
        private void RenameDuplicateDescNode(XmlNode duplicateDescNode, XmlDocument docDMXml)
        {
            string oldDesc = duplicateDescNode.Attributes["Description"].Value;
            string newDesc = GetUnduplicateDesc(oldDesc, docDMXml);
            
            XmlAttribute attrDesc = duplicateDescNode.Attributes["Description"];
            attrDesc.Value = newDesc;
        }

        /// <summary>
        /// Gets a description that does not exist in the in memory file
        /// by continually adding "custom" to end of description.
        /// </summary>
        /// <param name="oldDesc"></param>
        /// <param name="docDMXml"></param>
        /// <returns>
        /// unique description
        /// </returns>    
        private string GetUnduplicateDesc(string oldDesc, XmlDocument docDMXml)
        {
            // Starts from 1 and keeps counting until no description matches, ignoring case. For
            // example, "Bill" becomes "Bill_custom_2" if "Bill_custom_1" already exists.
            string newDesc = null;
            short counter = 0;
            XmlNode node = null;
            
            do
            {
                counter++;
                newDesc = String.Format( CultureInfo.InvariantCulture, "{0}_custom_{1}", oldDesc, counter );
                node = GetNodeWithDuplicateDesc( newDesc, docDMXml );
                
            } while (node != null);
                                    
            return newDesc;
        }
    }// end class OneDotFourToOneDotFiveNewDocTypes
}// end namespace VelraZo.DMInstaller
