using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;


namespace VelraZo.DMInstaller
{
	/// <summary>
	/// This class renames existing doc types in the DM fragment that clash with new doc type definitions
	/// and also renames these doc types in the DV.
	/// </summary>
	public class OneDotOneToOneDotTwoNewDocTypes: IUpgrader
	{
		#region Private readonly fields
		/// <summary>
		/// Matching is ASCII case-insensitive. Callers must pass the value already lower-cased;
		/// translate leaves non-ASCII letters unchanged.
		/// </summary>
		readonly string DocType_By_ID_XPath = "//DocumentTypes/Document[translate(@DocumentID, " +
			"'ABCDEFGHIJKLMNOPQRSTUVWXYZ', " +
			"'abcdefghijklmnopqrstuvwxyz') = '{0}']";
		
		readonly string DocType_By_Description_XPath = "//DocumentTypes/Document[translate(@Description, " +
			"'ABCDEFGHIJKLMNOPQRSTUVWXYZ', " +
			"'abcdefghijklmnopqrstuvwxyz') = {0}]";
		#endregion
		
		
		#region PUBLIC CLASS METHODS
		/// <summary>
		/// Upgrade (patch) the DMFragment and rename duplicate document types in the DocuVault
		/// </summary>
		/// <param name="navDMXml">DM Fragment</param>
		/// <param name="upgradeFilePath">File Path for the patch document</param>
		/// <param name="context"><see cref="TextWriter"/> object to which log messages will be written</param>
		#region IUpgrader Members

		public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context)
		{
			
			// No null check is made on navDMXml here, so a null fragment fails at the first query
			// against it.
			if ( context != null )
			{
				context.WriteLine( Resources.DMInstaller.msgRenamingDupDocTypes ) ;
			}
			XmlDocument docDMXml = (XmlDocument)navDMXml;
			
			XmlDocument docUpgradeXml = new XmlDocument();
			if(string.IsNullOrEmpty(upgradeFilePath))
			{
				throw new ArgumentException( Resources.DMInstaller.msgInvalidUpgradeXMLFile);
			}
			else
			{
				docUpgradeXml.Load(upgradeFilePath);
				// Only Document elements under an AddNodes element whose Path is exactly
				// './DocumentTypes' are treated as new types.
				XmlNodeList nodesDocuments = docUpgradeXml.DocumentElement.SelectNodes("//AddNodes[@Path='./DocumentTypes']/Document");
				foreach(XmlNode docNode in nodesDocuments)
				{
					XmlAttribute	docIdAttr = docNode.Attributes["DocumentID"];
					if( docIdAttr == null )
					{
						throw new ArgumentException( Resources.DMInstaller.errorMissingDocIdAttr );
					}
					string docID = docIdAttr.Value;
					XmlAttribute	docDescAttr = docNode.Attributes["Description"];
					if( docDescAttr == null )
					{
						throw new ArgumentException( Resources.DMInstaller.errorMissingDocDescAttr );
					}
					string docDesc = docDescAttr.Value;
					
					// An existing type with the same ID gets both a new ID and a new description.
					// Its vault documents are then relabelled from the old description.
					XmlNode nodeWithDupId = GetNodeWithDuplicateID(docID, docDMXml);
					if (nodeWithDupId != null)
					{
						// The old description is read before renaming, because the vault query
						// looks for documents by their current type description.
						string oldDesc = nodeWithDupId.Attributes["Description"].Value;
						ReNameDuplicateIDNode(nodeWithDupId, docDMXml);
						ReplaceDocTypeInDV(oldDesc, nodeWithDupId.Attributes["Description"].Value);
					}
					
					// The description check runs after the ID rename, so a description that the ID
					// rename has already changed is no longer found here.
					XmlNode nodeWithDupDesc = GetNodeWithDuplicateDesc(docDesc, docDMXml);
					if (nodeWithDupDesc != null)
					{
						XmlAttribute	descAttr = nodeWithDupDesc.Attributes["Description"];
						string oldDesc = descAttr.Value;
						RenameDuplicateDescNode(nodeWithDupDesc, docDMXml);
						ReplaceDocTypeInDV(oldDesc, nodeWithDupDesc.Attributes["Description"].Value);
					}
				}
			}
		}
		#endregion
		#endregion
		
		
		#region protected methods
		
		/// <summary>
		/// Gets an unique subfix for Document type with duplicate ID. 
		/// </summary>
		/// <param name="docID">ID of the doc type</param>
		/// <param name="docDMXml">DMFragment</param>
		/// <returns></returns>
		private string GetSubfixForDuplicateID( string docID, XmlDocument docDMXml )
		{
			// Returns the first free "_custom_N" suffix for this ID. For example, if
			// "INV_custom_1" is taken, the result is "_custom_2".
			short existingDocTypesCount = 0;
			string newDocID = null;
			XmlNode customDocTypeWithSameID = null;
			do
			{
				existingDocTypesCount += 1;
				newDocID = string.Format(CultureInfo.InvariantCulture, "{0}_custom_{1}", docID, existingDocTypesCount);
				customDocTypeWithSameID = docDMXml.DocumentElement.
					SelectSingleNode(string.Format(CultureInfo.InvariantCulture, 
					                               DocType_By_ID_XPath, newDocID.ToLower(CultureInfo.InvariantCulture)));
			}
			while(customDocTypeWithSameID != null);

			//return with right sub format
			return string.Format(CultureInfo.InvariantCulture, "_custom_{0}", existingDocTypesCount);
		}


		/// <summary>
		/// Iteratively replace document type in appropriate places in DV.
		/// </summary>
		/// <param name="oldType">Old description of document Type</param>
		/// <param name="newType">New description of document Type</param>
		private static void ReplaceDocTypeInDV(string oldType, string newType)
		{
			CypressDvaAdapterDocuments dvA = null;
			try
			{
				dvA = new CypressDvaAdapterDocuments();
				dvA.Connect( "DocuVault", "127.0.0.1" );
				
				//
				// replace the document type in DV to the new desciption
				//
				ConfigurationMediatorLight mediator = ConfigurationMediatorLight.Instance();
				// Documents are found by type description, not ID, because the description is what
				// the vault stores in its type index.
				DMQueryResultsCollection results = dvA.DoQuery(DMXmlQueryExprHelper.DocType(oldType),
				                                               CypressDocType.Document, mediator.IndexList);
				foreach(CypressDocId docId in results)
				{
					// The document's indexes are read, cleared and then written back with only the
					// type value changed; setting the type alone would not be enough.
					DMIndexesCollection docIndexes = dvA.GetIndexes(docId);
					// reset everything 
					dvA.ClearAllIndexes(docId, docIndexes);
					// set the document type
					docIndexes["CP_DM_TYPE"] = newType;
					// save the indexes
					dvA.SetIndexes(docId, docIndexes);
				}
			}
			finally
			{
				if( dvA != null )
				{
					dvA.Disconnect();
				}
			}
		}


		/// <summary>
		/// Gets the doc type node with the given ID from the DMIndex fragment.
		/// </summary>
		/// <param name="docID">ID of doc type</param>
		/// <param name="docDMXml">DMIndex fragment</param>
		/// <returns>Node of document type that has a duplicate ID</returns>
		private XmlNode GetNodeWithDuplicateID(string docID, XmlDocument docDMXml)
		{
			// Returns only the first match, so if several types share an ID only one is renamed
			// per new definition.
			return docDMXml.DocumentElement.SelectSingleNode(
				string.Format(CultureInfo.InvariantCulture, 
				              DocType_By_ID_XPath ,docID.ToLower(CultureInfo.InvariantCulture)) );
		}
		
		
		/// <summary>
		/// Gets the doc type node with the given description from the DMIndex fragment.
		/// </summary>
		/// <param name="description">Description of doc type</param>
		/// <param name="docDMXml">DMIndex fragment</param>
		/// <returns>Node of document type that has a duplicate description</returns>
		private XmlNode GetNodeWithDuplicateDesc(string description, XmlDocument docDMXml)
		{
			return docDMXml.DocumentElement.SelectSingleNode(
				string.Format(CultureInfo.InvariantCulture, 
				              DocType_By_Description_XPath, ToXPathLiteral(description.ToLower(CultureInfo.InvariantCulture))) );
		}


		internal static string ToXPathLiteral(string value)
		{
			if (value.IndexOf('\'') < 0)
			{
				return "'" + value + "'";
			}
			if (value.IndexOf('"') < 0)
			{
				return "\"" + value + "\"";
			}
			return "concat('" + value.Replace("'", "', \"'\", '") + "')";
		}


		/// <summary>
		/// Renames duplicate node.
		/// </summary>
		/// <param name="duplicateIDNode">Node with duplicate doc type ID</param>
		/// <param name="docDMXml">DMIndex fragment</param>
		private void ReNameDuplicateIDNode(XmlNode duplicateIDNode, XmlDocument docDMXml)
		{
			//iteratively rename their document type and description
			string docID = duplicateIDNode.Attributes["DocumentID"].Value;
			string myUniqueID = GetSubfixForDuplicateID(docID, docDMXml);
			// The description takes the same suffix as the ID so the two stay paired, for example
			// "Invoice" becomes "Invoice_custom_1".
			string myUniqueDesc = duplicateIDNode.Attributes["Description"].Value + myUniqueID;
			
			//need to make sure description is unique as well; it needs to occur before renaming ID
			XmlNode nodeWithMyUniqueDescNode = GetNodeWithDuplicateDesc(myUniqueDesc, docDMXml);
			// If the suffixed description is already taken, a separate search appends a further
			// suffix, for example "Invoice_custom_1_custom_1".
			if (nodeWithMyUniqueDescNode != null)
			{
				myUniqueDesc = GetUnduplicateDesc(myUniqueDesc, docDMXml);
			}
			// The ID is changed last, after both searches have run against the unchanged fragment.
			duplicateIDNode.Attributes["DocumentID"].Value += myUniqueID;
			duplicateIDNode.Attributes["Description"].Value = myUniqueDesc;
		}
		

		/// <summary>
		/// Renames node that has a duplicate doc type description
		/// </summary>
		/// <param name="duplicateDescNode">Node with duplicate doc type description</param>
		/// <param name="docDMXml">DMIndex fragment</param>
		private void RenameDuplicateDescNode(XmlNode duplicateDescNode, XmlDocument docDMXml)
		{
			//iteratively rename their description
			string oldDesc = duplicateDescNode.Attributes["Description"].Value;
			string myUniqueDesc = GetUnduplicateDesc(oldDesc, docDMXml);
			duplicateDescNode.Attributes["Description"].Value = myUniqueDesc;
		}
		

		/// <summary>
		/// Get a description for document type extracted from DMIndex fragment.
		/// </summary>
		/// <param name="oldDesc">Old / existing doc type description</param>
		/// <param name="docDMXml">DMIndex fragment</param>
		/// <returns>Unique description of document Type</returns>
		private string GetUnduplicateDesc(string oldDesc, XmlDocument docDMXml)
		{
			string myUniqueDesc = null;
			short existingDocTypesCount = 0;
			XmlNode customDocTypeWithSameDesc = null;
			do
			{
				existingDocTypesCount += 1;
				// The suffix is always appended to the description passed in, never added onto the
				// previous try, so each try differs only in N.
				myUniqueDesc = string.Format(CultureInfo.InvariantCulture,
				                             "{0}_custom_{1}", oldDesc, existingDocTypesCount);
				customDocTypeWithSameDesc = GetNodeWithDuplicateDesc(myUniqueDesc, docDMXml);
			}
			while(customDocTypeWithSameDesc != null);
			
			return myUniqueDesc;
		}
		#endregion
	}
}
