using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Sage.Diagnostics;
using Sage.Xml;
using VelraZo.DMData;
using VelraZo.DMItems;
using VelraZo.DMCommon;
using VelraZo.DMSecurityManager;
using VelraZo.DMServiceManager;
using DmCommon = VelraZo.DMCommon;
using MINOVIOSecurity = VelraZo.DMSecurityManager;

namespace VelraZo.DMItemLists
{
    /// <summary>
    /// This class is used to persist the stored list of DocumentType structures.
    /// </summary>
    public class DocumentTypePersist : ListPersist
    {
        // Unique ids in querying the document types xml.
        private const string DOCUMENT_TYPES_QUERY = "//DocumentTypes";
        private const string DOCUMENT_TYPES_ELEMENT = "DocumentTypes";
        private const string DOCUMENT_ELEMENT = "Document";
        private const string _elemDocTypesAll = "//DocumentTypes/Document";
        private const string _elemDocTypesActive = "//DocumentTypes/Document[@Delete='false']";

        private const string DOCUMENTID_ATTRIBUTE = "DocumentID";
        private const string DESCRIPTION_ATTRIBUTE = "Description";
        private const string ACTIVE_ATTRIBUTE = "Active";
        private const string INDEX_ELEMENT = "Index";
        private const string DOC_GROUP_ELEMENT = "DocGroup";
        private const string INDEXID_ATTRIBUTE = "IndexID";
        private const string INUSE_ATTRIBUTE = "InUse";
        private const string RECEIVEDSTAMPID_ATTRIBUTE = "ReceivedStampID";
        private const string CODINGSTAMPID_ATTRIBUTE = "CodingStampID";
        private const string REVIEWEDSTAMPID_ATTRIBUTE = "ReviewedStampID";
        private const string APPROVEDSTAMPID_ATTRIBUTE = "ApprovedStampID";
        private const string READONLYINSETTINGS_ATTRIBUTE = "ReadOnlyInSettings";
        private const string READONLYINCODINGPANE_ATTRIBUTE = "ReadOnlyInCodingPane";
        private const string VISIBLE_ATTRIBUTE = "Visible";
        private const string HIDEINMAINTENANCE_ATTRIBUTE = "HideInMaintenance";
        private const string HIDEINQUERY_ATTRIBUTE = "HideInQuery";
        private const string HIDEINCODING_ATTRIBUTE = "HideInCoding";
        private const string CUSTOMDISPLAYSPECIFICATION_ELEMENT = "CustomDisplaySpecification";
        private const string CUSTOMDISPLAYSPECIFICATION_ATTRIBUTE = "CustomDisplaySpecification";
        private const string DISPLAYCONDITIONS_ELEMENT = "DisplayConditions";
        private const string _elemDocTypeSecurity = "Security";
        private const string DMSECURITY_ELEMENT = "DMSecurity";
        private const string TYPEINSTANCE_ELEMENT = "TypeInstance";

        // Tables Element
        private const string FIELD_NAME_ATTRIBUTE = "FieldName";
        private const string DB_NAME_ATTRIBUTE = "DbTableName";

        private const string ALWAYSSHOWINQUERY_ATTRIBUTE = "AlwaysShowInQuery";

        private const string LINKEDDOCTYPE_ATTRIBUTE = "LinkedDocType";

        private IndexList _indexList;
        private bool _setupMode;

        // This is used to keep the document groups up-to-date on which doc groups are active.
        private DocumentGroupList _docGroupList;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DocumentTypePersist(ListBase listBase,
                                    VelraZo.DMServiceManager.ServiceManager serviceManager,
                                    IndexList indexList, 
                                    bool setupMode,
                                    DocumentGroupList docGroupList)
            : base(listBase, serviceManager)
        {
            _indexList = indexList;
            _setupMode = setupMode;
            _docGroupList = docGroupList;
        }

        #endregion

        #region ListPersist Members

        /// <summary>
        /// This method will populate the list with the contents of the xml doc which was loaded at startup.
        /// </summary>
        /// <param name="xDoc">The XML document to read the server list definition from.</param>
        public override void LoadFrom(IXPathNavigable xDoc)
        {
            ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "DocumentTypePersist.LoadFrom");//DI1116
            
            // The cast yields null for a navigable that is not an XmlNode (for example an
            // XPathDocument), and the SelectNodes call below would then throw.
            XmlNode windand = xDoc as XmlNode;
            // Clear list before populating it.
            ListBase.InnerList.Clear();

            // Get the Document nodes
            XmlNodeList docTypeNodes = windand.SelectNodes(_elemDocTypesAll);

            // Add a document type to the list for each of these nodes
            foreach (XmlNode docTypeNode in docTypeNodes)
            {
                // Get the DocTypeID value
                string docTypeId = XmlHelper.GetRequiredAttribute(docTypeNode, DOCUMENTID_ATTRIBUTE);
                // Build a new DocumentType and hook it to its node
                DocumentType docType = new DocumentType(docTypeId, _indexList, docTypeNode.OuterXml);
                // Set the remaining basic properties
                ReadRootAttributes(docTypeNode, docType);
                // Security, display spec and display conditions are read before the indexes, and
                // the type is already in the list when its indexes and groups are added, so both
                // steps see the same instance.
                ReadDocumentSecurity(docTypeNode, docType);
                ReadCustomDisplaySpec(docTypeNode, docType);
                ReadDisplayConditions(docTypeNode, docType);
                // Add it to the list
                ListBase.InnerList.Add(docType);

                // Now read the doc type's active indexes and doc groups
                XPathNavigator nav = docTypeNode.CreateNavigator();
                ReadIndexes(nav, docType);
                ReadDocGroups(nav, docType);
            }
        }

        /// <summary>
        /// This method will write out the list as XML to the passed Xml Document
        /// </summary>
        /// <param name="navDoc">The Xml navigator into which the configuration is saved.</param>
        public override void SaveTo(IXPathNavigable navDoc)
        {
            // Only an XmlDocument works here; any other IXPathNavigable gives null and the
            // SelectSingleNode call throws before the missing-element check can run.
            XmlDocument xDoc = navDoc as XmlDocument;
            string message;

            // Get the document types node
            XmlElement parent = xDoc.SelectSingleNode(DOCUMENT_TYPES_QUERY) as XmlElement;
            // No DocumentTypes element means there is nowhere to append, so this is reported as a
            // configuration error rather than creating one.
            if (parent == null)
            {
                message = String.Format(
                    Thread.CurrentThread.CurrentCulture,
                    Resources.msgMissingOrMultipleConfigElements, DOCUMENT_TYPES_ELEMENT);

                // Missing {0} column set on a Query container is an XML error and should throw XMLException
                throw new XmlException(message, null);
            }

            // Loop through the docTypes and set their 'delete' attribute
            XmlNodeList docNodes = xDoc.SelectNodes(_elemDocTypesAll);
            // Every existing Document node is first stamped Delete='true' or 'false' by whether
            // the list still holds its ID; the next query depends on this stamp being current.
            if (docNodes != null)
            {
                foreach (XmlElement docTypeNode in docNodes)
                {
                    string docTypeId = docTypeNode.GetAttribute(DOCUMENTID_ATTRIBUTE);
                    if (((DocumentTypeList) ListBase).Contains(docTypeId))
                    {
                        // If it's still used tu it mark it so
                        docTypeNode.SetAttribute("Delete", "false");
                    }
                    else
                    {
                        //otherwise mark it as Delete
                        docTypeNode.SetAttribute("Delete", "true");
                    }
                }
            }

            // Remove the Document Types still in use; they are written again from the list
            XmlNodeList nodeList = xDoc.SelectNodes(_elemDocTypesActive);
            // Walks backwards because each removal detaches a node the list was built from; a
            // forward pass could skip entries. Only Delete='false' nodes go, so types dropped from
            // the list stay in the file as Delete='true' rather than vanishing.
            for (int indx = nodeList.Count - 1; indx >= 0; indx--)
            {
                XmlNode node = nodeList[indx];
                node.ParentNode.RemoveChild(node);
            }
            
            // Add the document types from the list
            foreach (DocumentType docType in ListBase.InnerList)
            {
                // Build a new document type element
                XmlElement docTypeElement = xDoc.CreateElement(DOCUMENT_ELEMENT);
                
                 // Populate the root element with its attributes
                WriteRootAttributes(docTypeElement, docType);

                // Write security
                WriteDocumentSecurity(xDoc, docTypeElement, docType);

                // Write the custom display spec.
                WriteCustomDisplaySpec(xDoc, docTypeElement, docType);

                // Write the custom display conditions spec
                WriteDisplayConditions(xDoc, docTypeElement, docType);

                // Write out the indexes collection. 
                // NOTE: It only saves the ACTIVE indexes.
                WriteIndexes(xDoc, docTypeElement, docType.ActiveIndexes);

                // Write DocGroups.
                WriteDocGroups(xDoc, docTypeElement, docType.DocGroups);

                // Append the doc type node to its parent
                parent.AppendChild(docTypeElement);
            }
        }

        /// <summary>
        /// Returns the document types fragment of the passed xml.
        /// </summary>
        /// <param name="xDoc"></param>
        /// <returns>Xml fragment.</returns>
        public override IXPathNavigable GetFragment(IXPathNavigable xDoc)
        {
            ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "DocumentTypePersist.GetFragment");//DI1116

            return xDoc.CreateNavigator().SelectSingleNode(DOCUMENT_TYPES_QUERY);
        }

        /// <summary>
        /// This populates a node with its child nodes recursively.
        /// </summary>
        /// <param name="mainDoc"></param>
        /// <param name="parentNode"></param>
        /// <param name="parentElem"></param>
        private void WriteChildNodes(XmlDocument mainDoc, XmlNode parentNode, XmlElement parentElem)
        {
            foreach (XmlNode node in parentNode.ChildNodes)
            {
                if (node.Name != "#text")
                {
                    XmlElement nodeElem = mainDoc.CreateElement(node.Name);
                    foreach (XmlAttribute att in node.Attributes)
                    {
                        nodeElem.SetAttribute(att.Name, att.Value);
                    }
                    WriteChildNodes(mainDoc, node, nodeElem);
                    parentElem.AppendChild(nodeElem);
                }
                if (node.Value != null)
                {
                    // Setting InnerText replaces all existing children of parentElem, so a text
                    // node that follows element siblings wipes the elements copied just before it.
                    parentElem.InnerText = node.Value;
                }
            }
        }

        /// <summary>
        /// This method will determine the document type's active setting based on the active document groups
        /// that it uses.  This should be used to activate or deactivate document types appropriately.
        /// </summary>
        /// <param name="docType"></param>
        private void SetDocTypeActiveFromDocGroupSettings(DocumentType docType)
        {
            // If the document type is marked as active, then leave it alone.
            if (docType.IsActive == false)
            {
                // This flag is used to track if any groups are currently active.
                bool _isAnyDocGroupActive = false;
                foreach (string docGroup in docType.DocGroups)
                {
                    // Get the document group from the doc group list.
                    VelraZo.DMItems.DocumentGroup savedDocGroup = (VelraZo.DMItems.DocumentGroup)_docGroupList[docGroup];
                    if (savedDocGroup != null)
                    {
                        // Check if the saved doc group is active.
                        if (savedDocGroup.IsActive)
                        {
                            // Set the flag to true and exit the loop.
                            _isAnyDocGroupActive = true;
                            break;
                        }
                    }
                }
                // Set the active flag for the doc type.
                docType.IsActive = _isAnyDocGroupActive;
            }
        }

        private void WriteDocumentSecurity(XmlDocument xDoc, XmlNode parent, DocumentType docType)
        {
            // avoid saving the doc type security when there are no security definitions
            if (docType.Security != null &&
                ((docType.Security.SecuredOperators.Count > 0) ||
                (docType.Security.SecuredRoles.Count > 0)))
            {
                // The element is always newly created, so this finds nothing and a fresh Security
                // node is appended; InnerXml replaces any children with the serialized security.
                XmlNode targetNode = parent.SelectSingleNode(_elemDocTypeSecurity);
                if (targetNode == null)
                {
                    // Write the Security node
                    targetNode = xDoc.CreateElement(_elemDocTypeSecurity);
                    parent.AppendChild(targetNode);
                }
                // Write the Security
                targetNode.InnerXml = docType.Security.ToXml();
            }
        }

        private void ReadDocumentSecurity(XmlNode docTypeNode, DocumentType docType)
        {
            XmlNode securityNode = docTypeNode.SelectSingleNode(_elemDocTypeSecurity);
            if (securityNode != null)
            {
                // Get the Security
                docType.Security.FromXml(securityNode.InnerXml, LoadServiceTargets);
            }
        }

        /// <summary>
        /// This will place the custom display specification into the xml itself when saving document types.
        /// This differs from how the grid layouts are saved: those are saved as name references only,
        /// while document types save the whole specification.
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="parent"></param>
        /// <param name="docType"></param>
        private void WriteCustomDisplaySpec(XmlDocument xDoc,
                                             XmlElement parent,
                                             DocumentType docType)
        {
            // The specification is copied only when it has both a name and stored XML;
            // ReadCustomDisplaySpec sets both only if the node has a Name attribute, so an unnamed
            // spec is dropped on save.
            if (!String.IsNullOrEmpty(docType.CustomDisplaySpecificationName) &&
                docType.CustomDisplaySpecificationXml != null)
            {
                XmlDocument tempFrag = new XmlDocument();
                tempFrag.LoadXml(docType.CustomDisplaySpecificationXml);
                // Selects from the temporary document root, so it matches only when the stored
                // XML's root element is CustomDisplaySpecification; with any other root the count
                // is zero and the exception below is thrown.
                XmlNodeList nodes = tempFrag.SelectNodes(CUSTOMDISPLAYSPECIFICATION_ELEMENT);
                if (nodes != null)
                {
                    string message;
                    if (nodes.Count != 1)
                    {
                        message = String.Format(
                            Thread.CurrentThread.CurrentCulture,
                            Resources.msgMultipleDisplaySpecsForDocType,
                            docType.Description);

                        // Multiple 'CustomDisplaySpecification' element not allowed under a single 'DocumentType' element sifnifies a user XML error and should throw XMLException
                        throw new XmlException(message, null);
                    }

                    // Get the node's reference
                    XmlNode cdsNode = nodes.Item(0);
                    XmlElement parentElem = xDoc.CreateElement(CUSTOMDISPLAYSPECIFICATION_ELEMENT);

                    // Copy the node's attributes to this document element
                    foreach (XmlAttribute att in cdsNode.Attributes)
                    {
                        parentElem.SetAttribute(att.Name, att.Value);
                    }
                    
                    // Save off the child nodes.
                    foreach (XmlNode columnNode in cdsNode.ChildNodes)
                    {
                        // Then add the list of columns.
                        XmlElement colElem = xDoc.CreateElement(columnNode.Name);

                        // Copy the node's attributes to this document element
                        foreach (XmlAttribute att in columnNode.Attributes)
                        {
                            colElem.SetAttribute(att.Name, att.Value);
                        }
                        parentElem.AppendChild(colElem);
                    }
                    // Save the child notes within the document.
                    parent.AppendChild(parentElem);
                }
            }
        }

        private void ReadCustomDisplaySpec(XmlNode docTypeNode, DocumentType docType)
        {
            // Check if there is a custom display Specification
            XmlNode displaySpecNode = docTypeNode.SelectSingleNode(CUSTOMDISPLAYSPECIFICATION_ELEMENT);
            if (displaySpecNode != null)
            {
                // A spec without a Name attribute is ignored entirely, leaving the name and XML at
                // their defaults.
                if (XmlHelper.AttributeExists(displaySpecNode, "Name"))
                {
                    // Set the name from the attribute.
                    docType.CustomDisplaySpecificationName = 
                        XmlHelper.GetRequiredAttribute(displaySpecNode, "Name");
                    // Set the custom layout as a node element.
                    docType.CustomDisplaySpecificationXml = displaySpecNode.OuterXml;
                }
            }
        }

        /// <summary>
        /// This will set all the values for the supplied doc element.
        /// </summary>
        /// <param name="docElement"></param>
        /// <param name="docType"></param>
        private void WriteRootAttributes(XmlElement docElement, DocumentType docType)
        {
            docElement.SetAttribute(DOCUMENTID_ATTRIBUTE, docType.DocumentTypeId);
            docElement.SetAttribute(DESCRIPTION_ATTRIBUTE, docType.Description);
            // Check if this is when the user was way down in the document maintenance area.
            if (_setupMode)
            {
                // Set the active flag based on the doc group settings
                SetDocTypeActiveFromDocGroupSettings(docType);
            }
            docElement.SetAttribute(ACTIVE_ATTRIBUTE, XmlConvert.ToString(docType.IsActive));
            // Every newly written type keeps its own deleted state; the Delete stamp in SaveTo
            // lets the Delete='false' query find and replace it on the next save.
            docElement.SetAttribute("Delete", "", XmlConvert.ToString(docType.IsDeleted));
            docElement.SetAttribute(RECEIVEDSTAMPID_ATTRIBUTE, docType.ReceivedStampId);
            docElement.SetAttribute(CODINGSTAMPID_ATTRIBUTE, docType.CodingStampId);
            docElement.SetAttribute(REVIEWEDSTAMPID_ATTRIBUTE, docType.ReviewedStampId);
            docElement.SetAttribute(APPROVEDSTAMPID_ATTRIBUTE, docType.ApprovedStampId);

            // Add ReadOnlyInSettings only if it is set to true since there has been
            // some concerns with the file size of the server_cfg.xml.  Subsequently,
            // the ReadOnlyInSettings can be added back in at a later time.
            if (docType.ReadOnlyInSettings)
            {
                docElement.SetAttribute(READONLYINSETTINGS_ATTRIBUTE, docType.ReadOnlyInSettings ? "true" : "false");
            }
            if (docType.Visible == false)
            {
                docElement.SetAttribute(VISIBLE_ATTRIBUTE, docType.Visible ? "true" : "false");
            }

            if (docType.AlwaysShowInQuery)
            {
                docElement.SetAttribute(ALWAYSSHOWINQUERY_ATTRIBUTE,
                    docType.AlwaysShowInQuery ? "true" : "false");
            }
            if (docType.LinkedDocType)
            {
                docElement.SetAttribute(LINKEDDOCTYPE_ATTRIBUTE,
                    docType.LinkedDocType ? "true" : "false");
            }
        }

        /// <summary>
        /// This will populate the passed document type with all the values from the passed xml node.
        /// The xml node should be a single DocumentType node.
        /// </summary>
        /// <param name="docTypeNode"></param>
        /// <param name="docType"></param>
        private void ReadRootAttributes(XmlNode docTypeNode, DocumentType docType)
        {
            //DocTypeID was already set before this method
            docType.Description = XmlHelper.GetRequiredAttribute(docTypeNode, DESCRIPTION_ATTRIBUTE);

            docType.IsActive = XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(docTypeNode, ACTIVE_ATTRIBUTE));
            docType.IsDeleted = XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(docTypeNode, 
                                    "Delete"));
            docType.ReceivedStampId = XmlHelper.GetRequiredAttribute(docTypeNode, RECEIVEDSTAMPID_ATTRIBUTE);
            docType.CodingStampId = XmlHelper.GetRequiredAttribute(docTypeNode, CODINGSTAMPID_ATTRIBUTE);
            docType.ReviewedStampId = XmlHelper.GetRequiredAttribute(docTypeNode, REVIEWEDSTAMPID_ATTRIBUTE);
            docType.ApprovedStampId = XmlHelper.GetRequiredAttribute(docTypeNode, APPROVEDSTAMPID_ATTRIBUTE);
            if (XmlHelper.AttributeExists(docTypeNode, READONLYINSETTINGS_ATTRIBUTE))
            {
                docType.ReadOnlyInSettings = XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(docTypeNode, READONLYINSETTINGS_ATTRIBUTE));
            }
            if (XmlHelper.AttributeExists(docTypeNode, VISIBLE_ATTRIBUTE))
            {
                docType.Visible = XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(docTypeNode, VISIBLE_ATTRIBUTE));
            }

            // set AlwaysShowInQuery
            if (XmlHelper.AttributeExists(docTypeNode, ALWAYSSHOWINQUERY_ATTRIBUTE))
            {
                docType.AlwaysShowInQuery = XmlConvert.ToBoolean(
                    XmlHelper.GetRequiredAttribute(docTypeNode, ALWAYSSHOWINQUERY_ATTRIBUTE));
            }
            // set LinkedDocType
            if (XmlHelper.AttributeExists(docTypeNode, LINKEDDOCTYPE_ATTRIBUTE))
            {
                docType.LinkedDocType = XmlConvert.ToBoolean(
                    XmlHelper.GetRequiredAttribute(docTypeNode, LINKEDDOCTYPE_ATTRIBUTE));
            }
        }

        private void WriteDisplayConditions(XmlDocument xDoc,
                                             XmlElement parent,
                                             DocumentType docType)
        {
            // The second check adds nothing; IsNullOrEmpty already rejects null.
            if ((!String.IsNullOrEmpty(docType.DisplayConditionsXml)) &&
                (docType.DisplayConditionsXml != null))
            {
                XmlDocument tempFrag = new XmlDocument();
                tempFrag.LoadXml(docType.DisplayConditionsXml);
                // As with the display spec, the stored XML must have DisplayConditions as its root
                // or the count is zero and an XmlException is raised.
                XmlNodeList nodes = tempFrag.SelectNodes(DISPLAYCONDITIONS_ELEMENT);
                if (nodes != null)
                {
                    string message;
                    if (nodes.Count != 1)
                    {
                        message = String.Format(
                            Thread.CurrentThread.CurrentCulture,
                            Resources.msgMultipleDisplayConditionElementsForDocType,
                            docType.Description);

                        // Multiple 'DisplayConditions' element not allowed under a single 'DocumentType' element sifnifies a user XML error and should throw XMLException
                        throw new XmlException(message, null);
                    }

                    // Get the node's reference
                    XmlNode condNode = nodes.Item(0);
                    XmlElement parentElem = xDoc.CreateElement(DISPLAYCONDITIONS_ELEMENT);

                    // Copy the node's attributes to this document element
                    foreach (XmlAttribute att in condNode.Attributes)
                    {
                        parentElem.SetAttribute(att.Name, att.Value);
                    }
                    // Unlike the display spec, conditions are copied at full depth through
                    // WriteChildNodes.
                    WriteChildNodes(xDoc, condNode, parentElem);
                    parent.AppendChild(parentElem);
                }
            }
        }

        private void ReadDisplayConditions(XmlNode docTypeNode, DocumentType docType)
        {
            // Check if this doc type contains display conditions
            XmlNode displayCondNode = docTypeNode.SelectSingleNode(DISPLAYCONDITIONS_ELEMENT);
            if (displayCondNode != null)
            {
                // Set the Display Condition XML. For partial the condition will not
                // have been evaluated.
                docType.DisplayConditionsXml = displayCondNode.OuterXml;

                // Display conditions are evaluated only when service targets are loaded; otherwise
                // DisplayConditionsMet keeps whatever value the DocumentType gave it, and no
                // security objects are created.
                DocumentTypeDataReader dataReader = new DocumentTypeDataReader(docType, this.ServiceManager);

                if (LoadServiceTargets)
                {
                    // Set the Boolean value of the display conditions.
                    docType.DisplayConditionsMet = dataReader.GetDisplayConditions();

                    // Get the security definitions of the display conditions.
                    XmlNodeList dmSecList =
                        displayCondNode.SelectNodes(".//DMSecurity/TypeInstance");

                    // Each security object may turn DisplayConditionsMet to false; once false,
                    // later TypeInstance nodes are skipped, so the result is a logical AND over
                    // all of them in document order.
                    foreach (XmlNode dmSecNode in dmSecList)
                    {
                        try
                        {
                            if (docType.DisplayConditionsMet)
                            {
                                IDMSecurity dmSec =
                                    DMSecurityFactory.CreateSecurityObject(dmSecNode.OuterXml);
                                docType.DMSecurityColl.Add(dmSec);
                                docType.DisplayConditionsMet = dmSec.CheckSecurity();
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failing security object is traced and DisplayConditionsMet is set
                            // to false, so the remaining entries are skipped.
                            docType.DisplayConditionsMet = false;
                            Trace.WriteLine(String.Format(CultureInfo.InvariantCulture,
                                "Exception when creating security object: {0}",
                                exc.Message));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the indexes in this collection are written; anything else known about indexes is
        /// not stored under the document type.
        /// </summary>
        private void WriteIndexes(XmlDocument xDoc, XmlElement parent, ActiveIndexListCollection idxs)
        {
            foreach (ActiveIndex idx in idxs)
            {
                XmlElement idxElem = xDoc.CreateElement(INDEX_ELEMENT);
                idxElem.SetAttribute(INDEXID_ATTRIBUTE, idx.IndexId);
                // IndexID and InUse are always written because ReadIndexes requires them; all
                // other attributes are optional and written only when true or non-empty.
                idxElem.SetAttribute(INUSE_ATTRIBUTE, XmlConvert.ToString(idx.InUse));
                // Add ReadOnlyInSettings only if it is set to true since there has been
                // some concerns with the file size of the server_cfg.xml.  Subsequently,
                // the ReadOnlyInSettings can be added back in at a later time.
                if (idx.ReadOnlyInSettings)
                {
                    idxElem.SetAttribute(READONLYINSETTINGS_ATTRIBUTE, XmlConvert.ToString(idx.ReadOnlyInSettings));
                }
                if (idx.ReadOnlyInCodingPane)
                {
                    idxElem.SetAttribute(READONLYINCODINGPANE_ATTRIBUTE, XmlConvert.ToString(idx.ReadOnlyInCodingPane));                    
                }

                // Set the Hide attributes
                if (idx.HideInMaintenance)
                {
                    idxElem.SetAttribute(HIDEINMAINTENANCE_ATTRIBUTE, XmlConvert.ToString(idx.HideInMaintenance));
                }
                if (idx.HideInQuery)
                {
                    idxElem.SetAttribute(HIDEINQUERY_ATTRIBUTE, XmlConvert.ToString(idx.HideInQuery));
                }
                if (idx.HideInCoding)
                {
                    idxElem.SetAttribute(HIDEINCODING_ATTRIBUTE, XmlConvert.ToString(idx.HideInCoding));
                }

                // Add the custom display specification if used.
                if (!String.IsNullOrEmpty(idx.CustomDisplaySpecification))
                {
                    idxElem.SetAttribute(CUSTOMDISPLAYSPECIFICATION_ATTRIBUTE, idx.CustomDisplaySpecification);
                }
                // If this isn't set the user controls won't work
                if (!String.IsNullOrEmpty(idx.FieldName))
                {
                    idxElem.SetAttribute(FIELD_NAME_ATTRIBUTE, idx.FieldName);
                }
                // If this isn't set the user controls won't work
                if (!String.IsNullOrEmpty(idx.DBTableName))
                {
                    idxElem.SetAttribute(DB_NAME_ATTRIBUTE, idx.DBTableName);
                }
                parent.AppendChild(idxElem);
            }
        }

        /// <summary>
        /// The path is relative to the Document node, so only its direct Index children are read.
        /// Optional boolean flags default to false and optional strings to empty when absent.
        /// </summary>
        private void ReadIndexes(XPathNavigator nav, DocumentType docType)
        {
            // First iterate over all the Index Nodes
            XPathNodeIterator indxIt = nav.Select(INDEX_ELEMENT);
            while (indxIt.MoveNext())
            {
                // Get the Index ID
                string indxId = XPathHelper.GetRequiredAttribute(indxIt, INDEXID_ATTRIBUTE);

                // Get the InUse flag
                bool inUse = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(indxIt, INUSE_ATTRIBUTE));

                // Get the ReadOnlyInSettings flag that is optional
                bool readOnlyInSettings = false;

                // Check to see if it exists
                if (XPathHelper.AttributeExists(indxIt, READONLYINSETTINGS_ATTRIBUTE))
                {
                    readOnlyInSettings = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(indxIt,
                                                                READONLYINSETTINGS_ATTRIBUTE));
                }

                bool readOnlyInCodingPane = false;
                if (XPathHelper.AttributeExists(indxIt, READONLYINCODINGPANE_ATTRIBUTE))
                {
                    readOnlyInCodingPane = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(
                        indxIt, READONLYINCODINGPANE_ATTRIBUTE));
                }

                // Get the optional Hide flags
                bool hideInMaintenance = false;

                // Check to see if it exists
                if (XPathHelper.AttributeExists(indxIt, HIDEINMAINTENANCE_ATTRIBUTE))
                {
                    hideInMaintenance = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(
                        indxIt, HIDEINMAINTENANCE_ATTRIBUTE));
                }

                bool hideInQuery = false;
                if (XPathHelper.AttributeExists(indxIt, HIDEINQUERY_ATTRIBUTE))
                {
                    hideInQuery = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(indxIt, HIDEINQUERY_ATTRIBUTE));
                }

                bool hideInCoding = false;
                if (XPathHelper.AttributeExists(indxIt, HIDEINCODING_ATTRIBUTE))
                {
                    hideInCoding = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(indxIt, HIDEINCODING_ATTRIBUTE));
                }

                // Get the custom display specification if present
                string customDispSpec = String.Empty;
                if (XPathHelper.AttributeExists(indxIt, CUSTOMDISPLAYSPECIFICATION_ATTRIBUTE))
                {
                    customDispSpec = XPathHelper.GetRequiredAttribute(indxIt, CUSTOMDISPLAYSPECIFICATION_ATTRIBUTE);
                }
                // Get the field name if present
                string fieldName = String.Empty;
                if (XPathHelper.AttributeExists(indxIt, FIELD_NAME_ATTRIBUTE))
                {
                    fieldName = XPathHelper.GetRequiredAttribute(indxIt, FIELD_NAME_ATTRIBUTE);
                }
                // Get the table name if present
                string tabName = String.Empty;
                if (XPathHelper.AttributeExists(indxIt, DB_NAME_ATTRIBUTE))
                {
                    tabName = XPathHelper.GetRequiredAttribute(indxIt, DB_NAME_ATTRIBUTE);
                }

                // Create one from the attributes
                docType.AddActiveIndex(new ActiveIndex(docType.Description, indxId, inUse, _indexList,
                                                        readOnlyInSettings, readOnlyInCodingPane,
                                                        hideInMaintenance, hideInQuery, hideInCoding, customDispSpec,
                                                        fieldName, tabName));
            }
        }

        private void WriteDocGroups(XmlDocument xDoc, XmlElement parent, StringCollection docGroupNames)
        {
            for (int indx = 0; indx < docGroupNames.Count; indx++)
            {
                XmlElement docGroupElem = xDoc.CreateElement(DOC_GROUP_ELEMENT);
                // GroupID is the attribute ReadDocGroups requires; an empty or missing one fails
                // on load.
                docGroupElem.SetAttribute("GroupID", docGroupNames[indx]);
                parent.AppendChild(docGroupElem);
            }
        }

        private void ReadDocGroups(XPathNavigator nav, DocumentType docType)
        {
            // Iterate over all the DocGroup Nodes
            XPathNodeIterator indxIt = nav.Select(DOC_GROUP_ELEMENT);
            while (indxIt.MoveNext())
            {
                // Get the Group ID
                string groupId = XPathHelper.GetRequiredAttribute(indxIt, "GroupID");
                // Duplicates are not filtered; a group listed twice is added twice and written
                // twice on save.
                docType.DocGroups.Add(groupId);
            }
        }

        #endregion
    }

    /// <summary>
    /// This collection holds the ActiveIndex items. This collection is used to represent
    /// the active indexes collection of a given DocumentType.
    /// </summary>
    public class ActiveIndexListCollection : CollectionBase
    {
        #region Constructor

        /// <summary>Initializes a new instance of the ActiveIndexListCollection class </summary>
        public ActiveIndexListCollection()
        {
        }
        #endregion 

        #region Indexer properties

        /// <summary>
        /// Sets/Gets an ActiveIndex in the list based on its position.
        /// An ArgumentOutOfRange exception will be thrown if the position is out of bounds.
        /// </summary>
        public ActiveIndex this[int index]
        {
            get
            {
                return (ActiveIndex)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Sets/Gets a ActiveIndex in the list based on its ID.
        /// </summary>
        /// <returns>Returns null if the ID doesn't exist in the list.</returns>
        public ActiveIndex this[string id]
        {
            get
            {
                ArgumentValidator.ValidateNonNullReference(id, "id", "ActiveIndexListCollection.get_ActiveIndex");//DI1116
                // Search for the name in the list
                ActiveIndex index = null;
                foreach (ActiveIndex rule in List)
                {
                    // IDs are matched case-insensitively under the current thread culture, so the
                    // same pair of IDs may compare differently on machines with different
                    // cultures.
                    if (String.Compare(rule.IndexId,
                                         id,
                                         true,
                                         Thread.CurrentThread.CurrentCulture) == 0)
                    {
                        index = rule;
                        // Once found we can exit...ASSUMES there is only 1
                        break;
                    }
                }
                return index;
            }
            set
            {
                ArgumentValidator.ValidateNonNullReference(id, "id", "ActiveIndexListCollection.set_ActiveIndex");//DI1116

                bool updated = false;
                // Look for this item. If we don't find it we default to add.
                for (int indx = 0; indx < List.Count; indx++)
                {

                    if (String.Compare(((ActiveIndex)List[indx]).IndexId,
                                            id,
                                            true,
                                            Thread.CurrentThread.CurrentCulture) == 0)
                    {
                        List[indx] = value;
                        updated = true;
                        break;
                    }
                }
                if (updated == false)
                {
                    List.Add(value);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Adds an item of type ActiveIndex to the Collection.
        /// </summary>
        /// <param name="index">The ActiveIndex object.</param>
        public int Add(
            ActiveIndex index)
        {
            return List.Add(index);
        }

        /// <summary>
        /// This method lets the client know if the collection contains a given ActiveIndex object.
        /// </summary>
        /// <param name="index">The ActiveIndex object to check for.</param>
        /// <returns>True if the Index exists in the list, False otherwise.</returns>
        public bool Contains(
            ActiveIndex index)
        {
            // Uses the list's own equality for ActiveIndex, not the ID comparison the string
            // indexer uses.
            return List.Contains(index);
        }

        /// <summary>
        /// The IndexOf method returns the zero-based 
        /// index of the first occurrence of the specified index in the ActiveIndexListCollection.
        /// </summary>
        /// <param name="index">An index to locate in the ActiveIndexListCollection itself.</param>
        /// <returns>The zero-based index of the first occurrence of the specified index in the 
        /// ActiveIndexListCollection, if found, otherwise -1.</returns>
        public int IndexOf(ActiveIndex index)
        {
            return List.IndexOf(index);
        }

        /// <summary>
        /// Inserts an index into the ActiveIndexListCollection at 
        /// the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value will be inserted into the ActiveIndexListCollection.</param>
        /// <param name="indx">The index to insert into the ActiveIndexListCollection.</param>
        public void Insert(int index, ActiveIndex indx)
        {
            List.Insert(index, indx);
        }

        /// <summary>
        /// Removes the first occurrence of a specific index object from the 
        /// ActiveIndexListCollection.
        /// </summary>
        /// <param name="index">The index from the ActiveIndexListCollection.</param>
        public void Remove(
            ActiveIndex index)
        {
            List.Remove(index);
        }

        #endregion
    }

    /// <summary>
    /// Exposes document types to security setup: lists the securable types by description and
    /// supplies a single Access permission as the default.
    /// </summary>
    public class SecurableDmObjectDocumentTypeSecurity : ISecurableDmObject
    {
        #region Members

        private DocumentTypeCollection _docTypes;
        /// <summary>
        /// Defaults grant access unless this field is changed; nothing here changes it.
        /// </summary>
        private bool _defaultAccessPermission = true;
        #endregion

        #region Constructor

        public SecurableDmObjectDocumentTypeSecurity(DocumentTypeCollection docTypes)
        {
            _docTypes = docTypes;
        }
        #endregion

        #region Overridden Methods

        public override string ToString()
        {
            return this.Name;
        }
        #endregion

        #region ISecurableDmObject members

        public string Name
        {
            get
            {
                return Resources.msgSecurableObjectTypeDocumentTypes;
            } // Get
        } // Name

        /// <summary>
        /// Items are returned by Description, not by ID, so two types sharing a description appear
        /// twice. A null collection yields an empty list.
        /// </summary>
        public System.Collections.Generic.List<string> GetSecurableItems()
        {
            System.Collections.Generic.List<string> itemList = new System.Collections.Generic.List<string>();
            // Add only secureable document types
            if (_docTypes != null)
            {
                foreach (DocumentType docType in _docTypes)
                {
                    if (IsSecurableDocType(docType))
                    {
                        itemList.Add(docType.Description);
                    }
                }
            }
            return itemList;
        } // GetSecurableItems

        public PermissionItemCollection GetDefaultPermissions()
        {
            return InternalGetPermissions(_defaultAccessPermission, false);
        } // GetDefaultPermissions

        public PermissionItemCollection GetDefaultPermissions(bool readOnly)
        {
            return InternalGetPermissions(_defaultAccessPermission, readOnly);
        } // GetDefaultPermissions(bool readOnly)
        #endregion

        #region Helper Methods
        /// <summary>
        /// Determines if a doc type can be included in SecurableItems
        /// </summary>
        /// <param name="docType">document type</param>
        /// <returns>Returns true if the doc type's display conditions are met and it is either
        /// not read only in settings or is a linked doc type.</returns>
        public static bool IsSecurableDocType(DocumentType docType)
        {
            return (docType.DisplayConditionsMet &&
                ((!docType.ReadOnlyInSettings) ||
                (docType.ReadOnlyInSettings && docType.LinkedDocType)));
        }
        /// <summary>
        /// Builds a single-item permission list for a document type
        /// </summary>
        private PermissionItemCollection InternalGetPermissions(bool hasPermission, bool readOnly)
        {
            // Build one permission detail
            PermissionItemCollection permissionItems = new PermissionItemCollection();
            PermissionItem permission = new PermissionItem(DmSecurityPermissionTypes.Access,
                                                            hasPermission,
                                                            false,  //override
                                                            readOnly);
            permissionItems.Add(permission.PermissionTypeAsString, permission);
            return permissionItems;
        } // InternalGetPermissions(bool hasPermission, bool readOnly)
        #endregion
    } // SecurableDmObjectDocumentTypeSecurity
}
