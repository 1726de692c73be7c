/*
 * Converts between IndexDefinitions XML and the Index objects held in a list. LoadFrom clears the
 * list and builds one Index per Index element. For each one it copies the optional flags, the
 * display specification, an optional length override and an optional custom display specification,
 * then either list items or data-list settings depending on the display type. Descriptions and
 * lengths come from an IndexDataReader, and list item displays may be replaced by a service
 * response. SaveTo edits an existing document in place: it drops deleted indexes, removes every
 * custom Index element and rebuilds the custom ones from the list. GetFragment returns only the
 * IndexDefinitions node.
 */
using System;
using System.Xml;
using Sage.Xml;
using System.Xml.XPath;
using VelraZo.DMServiceManager;
using System.Globalization;
using VelraZo.DMIndex;
using Sage.Diagnostics;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// The list being filled or saved and the service manager used for lookups are passed to the
	/// ListPersist base constructor and reached through ListBase and ServiceManager.
	/// </summary>
	public class IndexPersist : ListPersist
	{
        #region constants
        private const string INDEXDEFINITIONS_QUERY = "//IndexDefinitions";
        private const string INDEXDEFINITIONS_ELEMENT = "IndexDefinitions";
        private const string INDEX_ELEMENT = "Index";
        private const string INDEXID_ATTRIBUTE = "IndexID";
        private const string ISCUSTOM_ATTRIBUTE = "IsCustom";
        private const string ISHIDDEN_ATTRIBUTE = "IsHidden";
        private const string HIDEINQUERY_ATTRIBUTE = "HideInQuery";
        private const string HIDEINCODING_ATTRIBUTE = "HideInCoding";
        private const string HIDEINMAINTENANCE_ATTRIBUTE = "HideInMaintenance";
        private const string INDVUSE_ATTRIBUTE = "InDVUse";
        private const string READONLYAFTER_RECEIVED_STAMPED_ATTRIBUTE = "ReadOnlyAfterReceivedStamped";
        private const string READONLYAFTER_REVIEWED_STAMPED_ATTRIBUTE = "ReadOnlyAfterReviewedStamped";
        private const string READONLYAFTER_APPROVED_STAMPED_ATTRIBUTE = "ReadOnlyAfterApprovedStamped";
        private const string DISPLAYSPECIFICATION_ELEMENT = "DisplaySpecification";
        private const string CUSTOMDISPLAYSPECIFICATION_ELEMENT = "CustomDisplaySpecification";
        private const string TYPE_ATTRIBUTE = "Type";
        private const string VALUE_ATTRIBUTE = "Value";
        private const string DESCRIPTION_ELEMENT = "Description";
        private const string LENGTH_ELEMENT = "Length";
        /// <summary>
        /// Prefixed to element names to form relative XPath queries, e.g.
        /// "child::DisplaySpecification".
        /// </summary>
        private const string CHILD_NODE = "child::";
        private const string DATASPECIFICATION_ELEMENT = "DataSpecification";
        private const string SIMPLELIST_ELEMENT = "SimpleList";
        private const string LISTITEM_ELEMENT = "ListItem";
        private const string DISPLAY_ATTRIBUTE = "Display";
        private const string LENGTH_OVERRIDE_DOC_TYPE = "DocType";
        private const string LENGTH_OVERRIDE_LENGTH = "OverrideLength";
        #endregion

        private OperatorList _operatorList;

		public IndexPersist(ListBase lb,ServiceManager serviceManager, OperatorList operatorList) : base(lb, serviceManager)
		{
            _operatorList = operatorList;
		}

		/// <summary>
		/// The argument must be an XmlNode, since the as-cast yields null for any other
		/// IXPathNavigable and the next SelectNodes call would then fail.
		/// </summary>
		public override void LoadFrom(IXPathNavigable xDoc)
		{
            XmlNode node = xDoc as XmlNode;
            // Clearing first makes a load replace the list rather than add to it, so loading the
            // same document twice does not duplicate indexes.
            ListBase.InnerList.Clear();
            
            // The leading // matches Index elements under any IndexDefinitions element in the
            // whole document, not only under the given node.
            XmlNodeList nodeList = node.SelectNodes("//IndexDefinitions/Index");
            foreach(XmlNode indexNode in nodeList)
            {
            	string indexId = XmlHelper.GetRequiredAttribute(indexNode,INDEXID_ATTRIBUTE);
                Index index = new Index(indexId, indexNode);
				
				// The index is added before its properties are set; this works because the list
				// holds the same object that the later steps change.
				ListBase.InnerList.Add(index);
				
				// Each flag below is applied only when its attribute exists, so an absent
				// attribute leaves the Index default. XmlConvert.ToBoolean accepts "true",
				// "false", "1" or "0" and throws FormatException for anything else.
				if(XmlHelper.AttributeExists(indexNode,ISCUSTOM_ATTRIBUTE))
				{
					string attValue = XmlHelper.GetRequiredAttribute(indexNode,ISCUSTOM_ATTRIBUTE);
					bool isCustom = XmlConvert.ToBoolean(attValue);
					index.SetCustom(isCustom);
				}
				
				if(XmlHelper.AttributeExists(indexNode,ISHIDDEN_ATTRIBUTE))
				{
					string attValue = XmlHelper.GetRequiredAttribute(indexNode,ISHIDDEN_ATTRIBUTE);
					bool isHidden = XmlConvert.ToBoolean(attValue);
					index.SetHidden(isHidden);
				}
				
				if(XmlHelper.AttributeExists(indexNode,HIDEINQUERY_ATTRIBUTE))
				{
					string attValue = XmlHelper.GetRequiredAttribute(indexNode,HIDEINQUERY_ATTRIBUTE);
					bool isHidden = XmlConvert.ToBoolean(attValue);
					index.SetHideInQuery(isHidden);
				}
				
				if(XmlHelper.AttributeExists(indexNode,HIDEINCODING_ATTRIBUTE))
				{
					string attValue = XmlHelper.GetRequiredAttribute(indexNode,HIDEINCODING_ATTRIBUTE);
					bool isHidden = XmlConvert.ToBoolean(attValue);
					index.SetHideInCoding(isHidden);
				}
				
				if(XmlHelper.AttributeExists(indexNode,HIDEINMAINTENANCE_ATTRIBUTE))
				{
					string attValue = XmlHelper.GetRequiredAttribute(indexNode,HIDEINMAINTENANCE_ATTRIBUTE);
					bool isHidden = XmlConvert.ToBoolean(attValue);
					index.SetHideInMaintenance(isHidden);
				}

				if(XmlHelper.AttributeExists(indexNode, READONLYAFTER_RECEIVED_STAMPED_ATTRIBUTE))
				{
					string attValue = XmlHelper.GetRequiredAttribute(indexNode,READONLYAFTER_RECEIVED_STAMPED_ATTRIBUTE);
					bool isReadonly = XmlConvert.ToBoolean(attValue);
					index.SetReadOnlyAfterReceivedStamped(isReadonly);
				}
				if(XmlHelper.AttributeExists(indexNode, READONLYAFTER_REVIEWED_STAMPED_ATTRIBUTE))
				{
					string attValue = XmlHelper.GetRequiredAttribute(indexNode,READONLYAFTER_REVIEWED_STAMPED_ATTRIBUTE);
					bool isReadonly = XmlConvert.ToBoolean(attValue);
					index.SetReadOnlyAfterReviewedStamped(isReadonly);
				}
				if(XmlHelper.AttributeExists(indexNode, READONLYAFTER_APPROVED_STAMPED_ATTRIBUTE))
				{
					string attValue = XmlHelper.GetRequiredAttribute(indexNode,READONLYAFTER_APPROVED_STAMPED_ATTRIBUTE);
					bool isReadonly = XmlConvert.ToBoolean(attValue);
					index.SetReadOnlyAfterApprovedStamped(isReadonly);
				}
				if(XmlHelper.AttributeExists(indexNode, INDVUSE_ATTRIBUTE))
				{
					string attValue = XmlHelper.GetRequiredAttribute(indexNode,INDVUSE_ATTRIBUTE);
					bool isin = XmlConvert.ToBoolean(attValue);
					index.InDVUse = isin;
				}

				// Every Index element needs a DisplaySpecification child with a Type attribute.
				// That type decides which list branch runs further down.
				XmlNode displaySpecNode = indexNode.SelectSingleNode(CHILD_NODE + DISPLAYSPECIFICATION_ELEMENT);
            	string indexDisplayTypeDescription = XmlHelper.GetRequiredAttribute(displaySpecNode,TYPE_ATTRIBUTE);
            	index.DisplayTypeDescription = indexDisplayTypeDescription;

                // The override is optional, but when present both DocType and OverrideLength are
                // required. XmlConvert.ToInt32 throws on a non-integer length such as "12.5".
                XmlNode lengthOverrideNode = displaySpecNode.SelectSingleNode("./LengthOverride");
                if (lengthOverrideNode != null)
                {
                    index.OverrideDocType = XmlHelper.GetRequiredAttribute(lengthOverrideNode, LENGTH_OVERRIDE_DOC_TYPE);
                    index.OverrideLength
                        = XmlConvert.ToInt32(
                            XmlHelper.GetRequiredAttribute(lengthOverrideNode, LENGTH_OVERRIDE_LENGTH));
                }

                // The reader is built after DisplayTypeDescription is set and is reused below for
                // the custom specification's description and length.
                IndexDataReader dataReader = new IndexDataReader(index, ServiceManager);
                index.Description = dataReader.GetDescription();
            	index.Length = dataReader.GetFieldLength();
            	
            	// The custom specification needs both Name and Type attributes. Its description
            	// and length come from the reader, not from this node.
            	XmlNode customDisplaySpecNode = indexNode.SelectSingleNode(CHILD_NODE + CUSTOMDISPLAYSPECIFICATION_ELEMENT);
            	if(customDisplaySpecNode != null)
            	{
					string name = XmlHelper.GetRequiredAttribute(customDisplaySpecNode,"Name");
					index.CustomDisplaySpecification.Name = name;

					string displayTypeDescription = XmlHelper.GetRequiredAttribute(customDisplaySpecNode,TYPE_ATTRIBUTE);
	            	index.CustomDisplaySpecification.DisplayTypeDescription = displayTypeDescription;
	            	
	            	index.CustomDisplaySpecification.Description = dataReader.GetCustomDescription();
            		index.CustomDisplaySpecification.Length = dataReader.GetCustomFieldLength();
            	}

                // SimpleList and ComplexList indexes read their items from the same
                // DataSpecification/SimpleList/ListItem path, which CreateIndexFragment also
                // writes.
                if (index.DisplayType == Index.IndexDisplayType.SimpleList ||
                    index.DisplayType == Index.IndexDisplayType.ComplexList)
                {
                    XmlNodeList nodes = indexNode.SelectNodes(CHILD_NODE + DATASPECIFICATION_ELEMENT +"/"+ SIMPLELIST_ELEMENT + "/" + LISTITEM_ELEMENT);
                    
                    foreach(XmlNode itemNode in nodes)
                    {
                        string display = string.Empty;
                        string saveValue = string.Empty;

                        if(XmlHelper.AttributeExists(itemNode, DISPLAY_ATTRIBUTE))
                        {
                            display = XmlHelper.GetRequiredAttribute(itemNode, DISPLAY_ATTRIBUTE);
                        }
                        
                        // Each item's XML becomes the service context before the request, so any
                        // response is specific to that item.
                        ServiceManager.ServiceState["ContextXml"] = itemNode.OuterXml; 
                        
                        if(ServiceManager.HasServiceId)
                        {
                            string sResp = ServiceManager.GetStringResponse();

                            // A null or empty response keeps the Display attribute. For example,
                            // Display="Open" with a response of "Abierto" shows "Abierto".
                            if(!string.IsNullOrEmpty(sResp))
                            {
                                display = sResp;
                            }
                        }
                        
                        
                        if(XmlHelper.AttributeExists(itemNode, VALUE_ATTRIBUTE))
                        {
                            saveValue = XmlHelper.GetRequiredAttribute(itemNode, VALUE_ATTRIBUTE);
                        }
                        else
                        {
                            // Without a Value attribute the stored value is the final display,
                            // including any service replacement. In the example above, both
                            // display and value become "Abierto".
                            saveValue = display;
                        }
                        
                        index.AddListItem( new DisplayItem(display,saveValue) );
                    }
                }
                else if (index.DisplayType == Index.IndexDisplayType.DataList)
                {
                    // The DataList settings are searched with .// anywhere below the Index
                    // element, and each one is optional.
                    XmlNode displayMbr= indexNode.SelectSingleNode(".//DataList/DisplayMember");                    
                    if(displayMbr!= null)
                        index.SetDisplayMember(displayMbr.InnerText);
                    
                    XmlNode valueMbr = indexNode.SelectSingleNode(".//DataList/ValueMember");
                    if(valueMbr != null)
                        index.SetValueMember(valueMbr.InnerText);

                    // NoCache is read as an attribute node, so its Value holds the text; a value
                    // that is not a boolean throws.
                    XmlNode noCacheAtt = indexNode.SelectSingleNode(".//DataList/@NoCache");
                    if(noCacheAtt != null)
                        index.SetNoCache(XmlConvert.ToBoolean(noCacheAtt.Value));

                    XmlNode columnMapNode = indexNode.SelectSingleNode(".//ColumnMap");
                    if(columnMapNode != null)
                        index.ColumnMap.LoadFrom(columnMapNode,ServiceManager);
                }
            }
		}

		/// <summary>
		/// The document must be an XmlDocument. Any other IXPathNavigable gives a null xDoc here.
		/// </summary>
		public override void SaveTo(IXPathNavigable navDoc)
		{
            XmlDocument xDoc = navDoc as XmlDocument;
            XmlNodeList indexDefinitionsList = xDoc.GetElementsByTagName(INDEXDEFINITIONS_ELEMENT);
		    // Custom indexes are appended to the first IndexDefinitions element. If there is none,
		    // Item(0) is null and appending a custom index throws.
		    XmlNode indexDefinitionsNode = indexDefinitionsList.Item(0);
            
		    // Only indexes flagged DeleteIndex are removed here; other non-custom Index elements
		    // keep their existing XML unchanged.
		    foreach (Index index in ListBase)
		    {
		        if (index.DeleteIndex)
		        {
		            CultureInfo invariantCulture = CultureInfo.InvariantCulture;
		            string xpathQuery = "//IndexDefinitions/Index[@IndexID='{0}']";
		            string xpath = string.Format(invariantCulture, xpathQuery, index.Id);
		            XmlNode nodeToRemove = xDoc.SelectSingleNode(xpath);
		            if (nodeToRemove != null)
		            {
		                nodeToRemove.ParentNode.RemoveChild(nodeToRemove);
		            }
		        }
		    }
            // All custom elements are removed, not only changed ones, so the loop below can
            // rebuild them from the list without duplicates. Example: with A standard and B custom
            // in the document, and B custom plus C custom-deleted in the list, the result is A
            // followed by a rebuilt B.
            XmlNodeList customNodesToDelete = xDoc.SelectNodes("//IndexDefinitions/Index[@IsCustom='true']");
            foreach (XmlNode node in customNodesToDelete)
		    {		        
                node.ParentNode.RemoveChild(node);
		    }
		    foreach (Index index in ListBase)
		    {
                // A custom index flagged for deletion is not rewritten, so removing its element
                // above is enough to delete it.
                if (index.IsCustom && !index.DeleteIndex)
		        {
		            XmlElement indexElement = xDoc.CreateElement(INDEX_ELEMENT);
		            indexDefinitionsNode.AppendChild(indexElement);
		            CreateIndexFragment(xDoc, index, indexElement);
		        }
		    }
		}

        /// <summary>
        /// Fills a new Index element under the node the caller has already appended it to. The
        /// attribute and element names match what LoadFrom reads.
        /// </summary>
        private static void CreateIndexFragment(XmlDocument xDoc, Index index, XmlElement indexElement)
        {
            indexElement.SetAttribute(INDEXID_ATTRIBUTE, index.Id);
            // IsCustom is always written as true, so the next SaveTo finds and removes this
            // element before rebuilding it.
            indexElement.SetAttribute(ISCUSTOM_ATTRIBUTE, "true");
            indexElement.SetAttribute(HIDEINQUERY_ATTRIBUTE, XmlConvert.ToString(index.HideInQuery));
            indexElement.SetAttribute(HIDEINCODING_ATTRIBUTE, XmlConvert.ToString(index.HideInCoding));
            // IsHidden and the ReadOnlyAfter flags are not written here, so a reloaded custom
            // index keeps the Index default for them.
            indexElement.SetAttribute(HIDEINMAINTENANCE_ATTRIBUTE, XmlConvert.ToString(index.HideInMaintenance));
            indexElement.SetAttribute(INDVUSE_ATTRIBUTE, XmlConvert.ToString(index.InDVUse));

            XmlElement displaySpecElement = xDoc.CreateElement(DISPLAYSPECIFICATION_ELEMENT);
            indexElement.AppendChild(displaySpecElement);
            // The enum member name is written as Type, the attribute that LoadFrom reads back into
            // DisplayTypeDescription.
            displaySpecElement.SetAttribute(TYPE_ATTRIBUTE, index.DisplayType.ToString());
        
            XmlElement descriptionElement = xDoc.CreateElement(DESCRIPTION_ELEMENT);
            displaySpecElement.AppendChild(descriptionElement);
            descriptionElement.SetAttribute(VALUE_ATTRIBUTE, index.Description);
        
            // A length of zero or less omits the Length element entirely.
            if (index.Length > 0)
            {
                XmlElement lengthElement = xDoc.CreateElement(LENGTH_ELEMENT);
                displaySpecElement.AppendChild(lengthElement);
                lengthElement.SetAttribute(VALUE_ATTRIBUTE, index.Length.ToString(CultureInfo.InvariantCulture));
            }
        	
            // The custom specification is written only when it has a name, because LoadFrom
            // requires the Name attribute once the element exists.
            if(!string.IsNullOrEmpty(index.CustomDisplaySpecification.Name))
            {
            	
            	XmlElement customDisplaySpecElement = xDoc.CreateElement(CUSTOMDISPLAYSPECIFICATION_ELEMENT);
            	indexElement.AppendChild(customDisplaySpecElement);
                customDisplaySpecElement.SetAttribute("Name",index.CustomDisplaySpecification.Name);
                customDisplaySpecElement.SetAttribute(TYPE_ATTRIBUTE, index.CustomDisplaySpecification.DisplayType.ToString());
            	
                XmlElement customDescElement = xDoc.CreateElement(DESCRIPTION_ELEMENT);
                customDisplaySpecElement.AppendChild(customDescElement);
                customDescElement.SetAttribute(VALUE_ATTRIBUTE, index.CustomDisplaySpecification.Description);
            	
                if (index.CustomDisplaySpecification.Length > 0)
                {
                    XmlElement lengthElement = xDoc.CreateElement(LENGTH_ELEMENT);
                    customDisplaySpecElement.AppendChild(lengthElement);
                    lengthElement.SetAttribute(VALUE_ATTRIBUTE, index.CustomDisplaySpecification.Length.ToString(CultureInfo.InvariantCulture));
                }
            	
            }
            
            
            // Only list types get a DataSpecification; DataList settings and the column map are
            // not written for custom indexes.
            if (Index.IndexDisplayType.SimpleList == index.DisplayType || Index.IndexDisplayType.ComplexList == index.DisplayType)
            {
                XmlElement dataSpecElement = xDoc.CreateElement(DATASPECIFICATION_ELEMENT);
                indexElement.AppendChild(dataSpecElement);
                
                XmlElement listElement = xDoc.CreateElement(SIMPLELIST_ELEMENT);
                dataSpecElement.AppendChild(listElement);

                foreach(DisplayItem item in index.SelectList)
                {
                    XmlElement elem = xDoc.CreateElement(LISTITEM_ELEMENT);
                    listElement.AppendChild(elem);
                    
                    elem.SetAttribute(DISPLAY_ATTRIBUTE, item.Display);
                    // Value is always written, so after a reload the stored value comes from the
                    // attribute even when it equals the display.
                    elem.SetAttribute(VALUE_ATTRIBUTE, item.Value);
                }
                
            }
        }

		public override IXPathNavigable GetFragment(IXPathNavigable xDoc)
		{
		    // Throws for a null document; otherwise returns the first IndexDefinitions element
		    // anywhere in the document, or null when there is none.
		    ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "IndexPersist.GetFragment");
            return xDoc.CreateNavigator().SelectSingleNode(INDEXDEFINITIONS_QUERY);
		}
	}
}
