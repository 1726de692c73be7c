/*
 * Renames a document type. It reads OldDocType and NewDocType from the message, queries documents
 * whose type matches the old value, and rewrites each one's CP_DM_TYPE index to the new value. It
 * returns a success response's XML, or an error response when either name is missing.
 */
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMItems;
using VelraZo.DMSecurityManager;

  
namespace DocuVaultServices
{
	/// <summary>
	/// Summary description for DVARenameDocType.
	/// </summary>
	class DVARenameDocType : IDVAUpdate
	{
		#region IDVAUpdate Members

        public string DoUpdate(STO.LinkedSourceCodeFiles.DVImpersonator impersonator, CypressDvaAdapterDocuments adapter, Sage.Messaging.MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed)
		{
            //Read data from message
            string oldDocType = (reader["OldDocType"] != null) ? reader["OldDocType"] : "";
            string newDocType = (reader["NewDocType"] != null) ? reader["NewDocType"] : "";

            // Both names are required; an absent key reads as empty and ends here with an error
            // response.
            if (string.IsNullOrEmpty(oldDocType) || string.IsNullOrEmpty(newDocType))
            {
                return new Sage.Messaging.ErrorResponse(reader.MessageId, new MessageTargetException(Resources.msgInvalidInputParam)).Xml;
            }

            DMQueryResultsCollection resultCol = adapter.DoQuery( 
                DMXmlQueryExprHelper.DocType(oldDocType),
                CypressDocType.Document,
                configMed.IndexList, 
                10);

            foreach (CypressDocId docID in resultCol)
            {
                DMIndexesCollection indexes = adapter.GetIndexes(docID);

                indexes["CP_DM_TYPE"] = newDocType;
                // The full index set is read first, so after the clear every original index is
                // written back with only CP_DM_TYPE changed.
                adapter.ClearAllIndexes(docID);
                adapter.SetIndexes(docID, indexes);
            }

			return new Sage.Messaging.SuccessResponse().Xml;
		}

		#endregion
    }
}
