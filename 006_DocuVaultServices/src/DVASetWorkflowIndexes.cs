/*
 * Updates a document's workflow indexes from an XML fragment passed as msgArg, but only when
 * RecipientNeedToRespond is "true"; otherwise DoUpdate returns an empty string. UpdateIndexes
 * reads the document's stored indexes once and scans the fragment's Index elements. It clears all
 * stored values of both need-to-respond indexes through ClearIndex, then uses ClearAndSetIndexes
 * to replace TS_DM_RouteStatus. The stored indexes read at the start are the reference for every
 * clear, so the later steps must follow that read.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using VelraZo.DMCommon;
using VelraZo.DMItems;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using Sage.Diagnostics;

  
namespace DocuVaultServices
{
	/// <summary>
	/// Summary description for DVASetWorkflowIndexes.
	/// </summary>
	class DVASetWorkflowIndexes : IDVAUpdate
	{
        #region IDVAUpdate Members

        public string DoUpdate(STO.LinkedSourceCodeFiles.DVImpersonator impersonator, CypressDvaAdapterDocuments adapter, Sage.Messaging.MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed)
        {
            //Read data from message
            string cypDocIdStr = (reader["CypressDocId"] != null) ? reader["CypressDocId"] : "";
            string strRecipientNeedToRespond = (reader["RecipientNeedToRespond"] != null) ? reader["RecipientNeedToRespond"] : "";
            string result = string.Empty;
			if(strRecipientNeedToRespond.Equals("true"))
			{
				// msgArg must be non-null when the flag is "true", because ToString is called on
				// it outside any try.
				result = this.UpdateIndexes(adapter, reader, cypDocIdStr, msgArg.ToString());
			}
            return result;
        }

		//<Indexes>
		//	<Index Name="TS_DM_RecipientNeedToRespondid" Value="3002"/>
		//	<Index Name="TS_DM_RecipientNeedToRespond" Value="..."/>
		//</Indexes>
		public void ClearAndSetIndexes(CypressDvaAdapterDocuments adapter,CypressDocId cypDocId
			,DMIndexesCollection idxsToSet,DMIndexesCollection idxs)
		{
			// Clears every stored value of each index named in idxsToSet, taking the stored values
			// from idxs, then writes idxsToSet. With RouteStatus stored as A and B and the message
			// giving X, A and B are cleared and X is set.
			try
			{
				DMIndexValuesCollection idxVals = new DMIndexValuesCollection();
				if(idxsToSet!=null)
				{
					foreach (string idxName in idxsToSet.Keys) 
					{
						idxVals = (DMIndexValuesCollection)idxs[idxName];
						
						// A null or empty value collection for a name means nothing is cleared for
						// it.
						if(idxVals!=null && idxVals.Count > 0)
						{
							foreach(object val in idxVals)
							{
								adapter.ClearIndex(cypDocId,idxName,val);
							}
						}
					}
				}
				if(idxsToSet!=null)
				{
					//Set the original indexes
					adapter.SetIndexes(cypDocId,idxsToSet);
				}
			}
			catch(Exception exc)
			{
				// Failures are logged and passed on to the caller.
				string strMessage = exc.Message;
				EventLogger.WriteMessage("ClearAllIndexes",strMessage, MessageType.Error);	
				throw;
			}
		}
        
		/// <summary>
		/// Returns a success response's XML, or an error response carrying the exception message
		/// when any step throws, including a rethrow from ClearAndSetIndexes.
		/// </summary>
		string UpdateIndexes(CypressDvaAdapterDocuments adapter, Sage.Messaging.MessageTypeDescriptorReader reader,string docIdXmlRaw
			,string xmldesc)
        {
            DMIndexesCollection docIdxs = new DMIndexesCollection();
			string indexName = string.Empty;
			string indexValue = string.Empty;
			string strMessage = string.Empty;
			bool booRetVal = false;
			try
			{
                
				CypressDocId cypDocId = new CypressDocId();
				// The raw id string is converted without unescaping; a non-numeric value is
				// reported through the catch below.
				cypDocId.Id = Convert.ToInt32(docIdXmlRaw);
				docIdxs = adapter.GetIndexes(cypDocId);

				// XmlNodeType.Element parses the string as an element fragment, and the null
				// resolver keeps external references from being fetched.
				XmlTextReader xmlReader = new XmlTextReader(xmldesc,XmlNodeType.Element,null);
				xmlReader.XmlResolver = null;
				XPathDocument xPathDoc = new XPathDocument(xmlReader);
				XPathNavigator xPathNav = xPathDoc.CreateNavigator();
				XPathNodeIterator indexIter = xPathNav.Select("//Indexes/Index");

				DMIndexesCollection recipNeedToRespondIdxColl = new DMIndexesCollection();
				DMIndexesCollection recipNeedToRespondIdColl = new DMIndexesCollection();
				DMIndexesCollection idxsToSet = new DMIndexesCollection();

				while(indexIter.MoveNext())
				{
					indexName = indexIter.Current.GetAttribute("Name","");
					indexValue = indexIter.Current.GetAttribute("Value","");
					
					// Names are compared exactly and case-sensitively, so other spellings and
					// other Index elements are ignored.
					if(indexName.Equals("TS_DM_RecipientNeedToRespondId"))
					{
						recipNeedToRespondIdColl.Add(indexName,indexValue);
					}
					else if(indexName.Equals("TS_DM_RecipientNeedToRespond"))
					{
						recipNeedToRespondIdxColl.Add(indexName,indexValue);
					}
					if(indexName.Equals("TS_DM_RouteStatus"))
					{
						idxsToSet.Add(indexName,indexValue);
					}
                    
				}
				xmlReader.Close();

				// Both need-to-respond indexes lose all stored values whatever the fragment held
				// for them; only TS_DM_RouteStatus is written afterwards.
				ClearIndex("TS_DM_RecipientNeedToRespondId",recipNeedToRespondIdColl,cypDocId,adapter,docIdxs);
				ClearIndex("TS_DM_RecipientNeedToRespond",recipNeedToRespondIdxColl,cypDocId,adapter,docIdxs);
				ClearAndSetIndexes(adapter,cypDocId,idxsToSet,docIdxs);
				booRetVal = true;
			}
			catch(Exception exc)
			{
				strMessage = exc.Message;
				EventLogger.WriteMessage("UpdatedIndex",strMessage, MessageType.Error);	
				booRetVal = false;
			} 

			if(!booRetVal)
			{
                return new Sage.Messaging.ErrorResponse("UpdatedIndex", new MessageTargetException(strMessage)).Xml;
			}
			else
			{
				return new Sage.Messaging.SuccessResponse().Xml;
			}
        } 

		/// <summary>
		/// Removes each value stored for idxName in idxsOrig. Any exception, including a missing
		/// index that leaves newVals null, is logged as a warning and swallowed, so UpdateIndexes
		/// goes on to the next step.
		/// </summary>
		void ClearIndex(string idxName,DMIndexesCollection idxToClear,CypressDocId docId,CypressDvaAdapterDocuments adapter,DMIndexesCollection idxsOrig)
		{
			try
			{
				DMIndexValuesCollection newVals = new DMIndexValuesCollection();
				
				newVals = (DMIndexValuesCollection) idxsOrig[idxName];
				int valsCnt = newVals.Count;
				foreach(object val in newVals)
				{
					adapter.ClearIndex(docId,idxName,val);
				}    
			}
			catch(Exception exc)
			{
				EventLogger.WriteMessage("SetNeedsToRespondrecipientIdIndexes",exc.Message, MessageType.Warning);
			}
		}
        
        #endregion

    }
}
