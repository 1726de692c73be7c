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
	public class OneDotTwoToOneDotThreeNewIndexes : IUpgrader
	{
		/// <summary>
		/// Set only when Upgrade receives a non-null writer; ReplaceIndexInDV and the invalid-index
		/// message both skip logging when it stays null.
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
			ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml", "OneDotOneToOneDotTwoNewIndexes.Upgrade" );
			// The cast needs the navigable to be an XmlDocument; any other IXPathNavigable throws
			// InvalidCastException here.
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
				// './IndexDefinitions' are new indexes; other patch content is ignored by this
				// step.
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
					// XPath 1.0 has no lower-case function, so translate folds ASCII letters on
					// the attribute while the ID is lowered in C#, making the match
					// case-insensitive. Only custom indexes are renamed; a clash with a non-custom
					// index is left alone.
					XmlNode customIndexWithSameID = docDMXml.DocumentElement.
						SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "//IndexDefinitions/Index[@IsCustom='true' and translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']",indexID.ToLower(CultureInfo.InvariantCulture)) );
					if (customIndexWithSameID != null)
					{
						// The suffix must be chosen before the custom node is renamed, because the
						// search looks at the current IDs in the fragment.
						string subFix = OneDotTwoToOneDotThreeNewIndexes.GetSubfixForRename(indexID, docDMXml);
						string storedIndexID = customIndexWithSameID.Attributes["IndexID"].Value;
						// append a subfix to the index ID, iteratively appending to the Description
						OneDotTwoToOneDotThreeNewIndexes.AppendIndexWithSubfix(customIndexWithSameID, subFix);
						// The vault and the document type references are renamed from the original
						// ID, so the new index added below can take that ID without clashing.
						ReplaceIndexInDV(storedIndexID, storedIndexID + subFix, docDMXml);
						OneDotTwoToOneDotThreeNewIndexes.ReplaceIndexInDMXmlDocType(storedIndexID, storedIndexID + subFix, docDMXml);
					}
					
					//now that we know that XML is valid, use it to create a new DVIndex
					CypressIndex newIndex = DMInstallerHelper.CreateDVIndex(indexNode);
					// A null result means the definition could not be turned into a vault index;
					// it is logged and left out of the batch instead of stopping the upgrade.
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
				
				//add them to DV
				
				CypressDvaAdapterIndexes dvA = null;
				try
				{
					dvA = new CypressDvaAdapterIndexes();
					// All new indexes go to the vault in one call, after every clashing custom
					// index has been renamed.
					dvA.Connect( "DocuVault", "127.0.0.1" );
					dvA.AddIndexesSchemaToDV( cypressIndexes );
				}
				finally
				{
					// Disconnect runs even when Connect or the add throws; the exception still
					// propagates to the caller.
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
			// Counts from 1 upward until no custom index has the candidate ID. For example, if
			// "Amount_custom_1" already exists, the result is "_custom_2". A short overflows after
			// 32767 tries.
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
			// Every document type reference to the old ID is matched case-insensitively, and each
			// one gets the new ID in its stored case.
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
				// The schema is renamed in its own connection, which closes before document values
				// are changed below.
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
		/// Appends the subfix to the ID of a custom index node in the DMIndex fragment.
		/// </summary>
		/// <param name="indexNode">Node representing the custom index in the DMIndex fragment</param>
		/// <param name="subFix">Subfix to be appended to index's ID text.</param>
		private static void AppendIndexWithSubfix( XmlNode indexNode, string subFix )
		{
			// The suffix is added to the ID as it is stored in the fragment, so its original
			// casing is kept.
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
