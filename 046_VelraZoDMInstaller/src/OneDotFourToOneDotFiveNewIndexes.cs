using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using Sage.Diagnostics;


namespace VelraZo.DMInstaller
{
	/// <summary>
	/// This class validates and adds new index definitions in to the DM fragment 
	/// and also adds these new indexes into the DV.
	/// </summary>
	public class OneDotFourToOneDotFiveNewIndexes : IUpgrader
	{
		/// <summary>
		/// Set only when Upgrade receives a non-null writer; logging elsewhere checks it for null.
		/// </summary>
		TextWriter _context;
		
		#region IUpgrader Members
		/// <summary>
		/// Upgrade (patch) the DMFragment and add the new indexes into the DocuVault
		/// </summary>
		/// <param name="navDMXml">DM Fragment</param>
		/// <param name="upgradeFilePath">File Path for the patch document</param>
		/// <param name="context"><see cref="TextWriter"/> object to which log messages will be written</param>
		public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context)
		{
			// The cast needs an XmlDocument; any other navigable throws InvalidCastException.
			ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml", "OneDotThreeToOneDotFourNewIndexes.Upgrade" );
			XmlDocument docDMXml = (XmlDocument)navDMXml;
			
			if ( context != null )
			{
				_context = context;								
				context.WriteLine( Resources.DMInstaller.msgRenamingCustomIndex ) ;
			}
			
			XmlDocument docUpgradeXml = new XmlDocument();
			if( string.IsNullOrEmpty( upgradeFilePath ) )
			{
				throw new ArgumentException( Resources.DMInstaller.msgInvalidUpgradeXMLFile);
			}
			else
			{
				docUpgradeXml.Load(upgradeFilePath);
				// Only Index elements under an AddNodes element whose Path is exactly
				// './IndexDefinitions' are new indexes.
				XmlNodeList nodesIndexes = docUpgradeXml.DocumentElement.SelectNodes("//AddNodes[@Path='./IndexDefinitions']/Index");
				CypressIndexCollection cypressIndexes = new CypressIndexCollection();
				foreach(XmlNode indexNode in nodesIndexes)
				{
					XmlAttribute	indexIdAttr = indexNode.Attributes["IndexID"];
					if( indexIdAttr == null )
					{
						throw new ArgumentException( Resources.DMInstaller.errorMissingIndexIdAttr );
					}
							
					string indexID = indexIdAttr.Value;
					// Case-insensitive match against custom indexes only. The ID is lowered in C#
					// and the attribute is folded with translate, because XPath 1.0 has no
					// lower-case function.
					XmlNode customIndexWithSameID = docDMXml.DocumentElement.
						SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "//IndexDefinitions/Index[@IsCustom='true' and translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']",indexID.ToLower(CultureInfo.InvariantCulture)) );
					if (customIndexWithSameID != null)
					{
						// The suffix is chosen before any rename, because the search checks the
						// current IDs in the fragment.
						string subFix = OneDotFourToOneDotFiveNewIndexes.GetSubfixForRename(indexID, docDMXml);
						string storedIndexID = customIndexWithSameID.Attributes["IndexID"].Value;
						// append a subfix to the index ID, iteratively appending to the Description
						OneDotFourToOneDotFiveNewIndexes.AppendIndexWithSubfix(customIndexWithSameID, subFix);
						// The vault and document type references move off the original ID before
						// the new index with that ID is added.
						ReplaceIndexInDV(storedIndexID, storedIndexID + subFix, docDMXml);
						OneDotFourToOneDotFiveNewIndexes.ReplaceIndexInDMXmlDocType(storedIndexID, storedIndexID + subFix, docDMXml);
					}
					
					//now that we know that XML is valid, use it to create a new DVIndex
					CypressIndex newIndex = DMInstallerHelper.CreateDVIndex(indexNode);
					// A definition that cannot be converted is logged and skipped; the other
					// indexes are still added.
					if( newIndex != null)
					{
						cypressIndexes.Add(indexID, newIndex);
					}
					else if( _context != null )
					{
						_context.WriteLine(string.Format(
								Thread.CurrentThread.CurrentCulture, 
								Resources.DMInstaller.msgNewIndexInvalid,
								indexID));
					}
				}
				
				// This cleanup runs after the renames and before the vault add, so the index
				// references and definitions are deduplicated first.
				RemoveDuplicateVendorNodeAndIndexDefinition(docDMXml, context);
				//add them to DV
				
				CypressDvaAdapterIndexes dvA = null;
				try
				{
					dvA = new CypressDvaAdapterIndexes();
					dvA.Connect( "DocuVault", "127.0.0.1" );
					dvA.AddIndexesSchemaToDV( cypressIndexes );
				}
				finally
				{
					if( dvA != null )
					{
						dvA.Disconnect();
					}
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Gets a subfix to be appended to the custom index being renamed. 
		/// </summary>
		/// <param name="indexID">ID of the index</param>
		/// <param name="docDMXml">DMFragment</param>
		/// <returns></returns>
		private static string GetSubfixForRename( string indexID, XmlDocument docDMXml )
		{
			// Finds the first N where "<id>_custom_N" is not a custom index ID. For example, if
			// "Amount_custom_1" exists, the result is "_custom_2".
			short existingIndexesCount = 0;
			string newIndexID = null;
			XmlNode customIndexWithSameID = null;
			do
			{
				existingIndexesCount += 1;
				newIndexID = string.Format(CultureInfo.InvariantCulture, "{0}_custom_{1}", indexID, existingIndexesCount);
				customIndexWithSameID = docDMXml.DocumentElement.
					SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "//IndexDefinitions/Index[@IsCustom='true' and translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']",newIndexID.ToLower(CultureInfo.InvariantCulture)) );
			}
			while(customIndexWithSameID != null);

			//return with right sub format
			return string.Format(CultureInfo.InvariantCulture, "_custom_{0}", existingIndexesCount);
		}


		/// <summary>
		/// Iteratively replace index Id in appropriate places in DMIndex fragment.
		/// </summary>
		/// <param name="indexID">Name of index being replaced</param>
		/// <param name="newindexID">New name of index being replaced</param>
		/// <param name="docDMXml">DMIndex fragment</param>
		private static void ReplaceIndexInDMXmlDocType(string indexID, string newindexID, XmlDocument docDMXml)
		{
			// Every document type reference to the old ID is matched case-insensitively and given
			// the new ID.
			XmlNodeList dupIndexIDNodeList = docDMXml.DocumentElement.
				SelectNodes(string.Format(CultureInfo.InvariantCulture, "//DocumentTypes/Document/Index[translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']",indexID.ToLower(CultureInfo.InvariantCulture)) );
			foreach(XmlNode node in dupIndexIDNodeList)
			{
				// there is no need to check whether the node has the ID being wanted renamed; the XML query
				// already does that.  Just update the index id with the new id
				node.Attributes["IndexID"].Value = newindexID;
			}
		}


		/// <summary>
		/// Iteratively replace index Id in appropriate places in DV.
		/// </summary>
		/// <param name="oldID">Name of index being replaced</param>
		/// <param name="newID">New name of index being replaced</param>
		/// <param name="docDMXml">DMIndex fragment</param>
		private void ReplaceIndexInDV(string oldID, string newID, XmlDocument docDMXml)
		{
			CypressDvaAdapterIndexes dvA = null;
			Collection<StringPair> oldIdNewIdList;
			try
			{
				dvA = new CypressDvaAdapterIndexes();
				dvA.Connect( "DocuVault", "127.0.0.1" );
				
				//
				// replace the indexID in DV to the new Index ID
				//
				oldIdNewIdList = new Collection<StringPair>();
				oldIdNewIdList.Add(new StringPair(oldID, newID));
				// The schema rename uses its own connection, which is closed before document
				// values are changed.
				dvA.RenameIndexesSchemaInDV(oldIdNewIdList);
			}
			finally
			{
				if( dvA != null )
				{
					dvA.Disconnect();
				}
			}
			
			//
			// replace this index to its new name for any DVDocument in with a document type that has this index in use
			//
			XmlNodeList documentTypeWithIndexInUse = docDMXml.DocumentElement.SelectNodes(
				string.Format(CultureInfo.InvariantCulture, "//DocumentTypes/Document[./Index[translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}' and @InUse='true']]", oldID.ToLower(CultureInfo.InvariantCulture)));
			foreach(XmlNode	docNode in documentTypeWithIndexInUse)
			{
				DMInstallerHelper.ReplaceIndexInDVDocuments(docNode, oldID, newID, _context);
			}
		}
		
		/// <summary>
		/// Removes one duplicate TS_AP_VendorName document index and one duplicate index definition from the DM fragment.
		/// </summary>
		/// <param name="docDMXml">DMIndex fragment</param>
		/// <param name="context"><see cref="TextWriter"/> object to which log messages will be written</param>
		public void RemoveDuplicateVendorNodeAndIndexDefinition(XmlDocument docDMXml, TextWriter context)
		{
			// First Remove Invalid Duplicate *Document Index*
			
			string xpathForDuplicateIndexPath = "//DocumentTypes/Document/./Index[@IndexID='TS_AP_VendorName']";
            // Matching here is case-sensitive on the exact ID, unlike the rename queries above.
            XmlNodeList duplicateIndexIDNodeList = docDMXml.DocumentElement.SelectNodes(string.Format(CultureInfo.InvariantCulture, xpathForDuplicateIndexPath));
            foreach (XmlNode node in duplicateIndexIDNodeList)
            {
            	// At most one node is removed per call. With three matches, two remain, and the
            	// first node in document order is the one removed.
            	if (duplicateIndexIDNodeList.Count > 1)
            	{
            		if (context != null)
            		{
            			context.WriteLine("Found a duplicate TS_AP_VendorName in Document Index Id path!");
            		}
            		node.ParentNode.RemoveChild(node);
            		break;
            	}
            }

			// Second Remove Invalid Duplicate *IndexDefinition*
			string xpathDefinition = "//IndexDefinitions/Index[@IndexID= 'TS_AP_VendorName']";
            // Same rule as above: when several definitions share this exact ID, only the first in
            // document order is removed.
            XmlNodeList duplicateIndexDefinitionNodeList = docDMXml.DocumentElement.SelectNodes(string.Format(CultureInfo.InvariantCulture, xpathDefinition));
            foreach(XmlNode node in duplicateIndexDefinitionNodeList)
            {
            	if (duplicateIndexDefinitionNodeList.Count > 1)
            	{
            		if (context != null)
            		{
            			context.WriteLine("Found duplicate node");
            		}
            		node.ParentNode.RemoveChild(node);
            		break;
            	}
    		}
		}
		
		/// <summary>
		/// Appends the subfix to the ID of a custom index node in the DMIndex fragment.
		/// </summary>
		/// <param name="indexNode">Node representing the custom index in the DMIndex fragment</param>
		/// <param name="subFix">Subfix to be appended to index's ID text.</param>
		private static void AppendIndexWithSubfix( XmlNode indexNode, string subFix )
		{
			// The suffix is appended to the ID as stored, so its original casing is kept.
			indexNode.Attributes["IndexID"].Value += subFix;
			//iteratively rename their index description also
			XmlNode descriptionNode = indexNode.SelectSingleNode("./DisplaySpecification/Description");
			// A missing description or Value attribute is skipped; only the ID has to change.
			if( descriptionNode != null)
			{
				XmlAttribute valueAttr = descriptionNode.Attributes["Value"];
				if( valueAttr != null)
				{
					valueAttr.Value += subFix;
				}
			}
		}
	}
}
