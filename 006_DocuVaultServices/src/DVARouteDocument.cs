/*
 * Routes one document to an operator's inbox. DoUpdate turns the UpdateRecipIdx flag into a bool
 * and hands off to RouteDocumentToInbox. That method reads and unescapes the recipient, inbox and
 * document fields, resolves the recipient's name from the configured operator list, routes the
 * document and can also write recipient indexes. Any exception inside the routing step is logged
 * and turned into an error response, so failures reach the caller as XML.
 */
using System;
using System.Xml;
using System.Security;

using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMItems;
using VelraZo.DMItemLists;
using VelraZo.DMIndex;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMSecurityManager;
using Sage.Xml;

  
namespace DocuVaultServices
{
	/// <summary>
	/// Summary description for DVARouteDocument.
	/// </summary>
	class DVARouteDocument : IDVAUpdate
	{
		#region IDVAUpdate Members

        //Constants
        public const string LogonIdAttr = "LogonID";
        public const string SettingsElem = "Settings";
        public const string NameAttr = "Name";
        public const string OldNameAttr = "OldName";
        public const string SageUserName = "SageUserName";
        public const string SageUserId = "SageUserId";

        public string DoUpdate(STO.LinkedSourceCodeFiles.DVImpersonator impersonator, CypressDvaAdapterDocuments adapter, Sage.Messaging.MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed)
        {
            //Read data from message
            string cypDocIdStr = (reader["CypressDocId"] != null) ? reader["CypressDocId"] : "";
            string cypSecStr = (reader["CypressSecurity"] != null) ? reader["CypressSecurity"] : "";
            string updateRecipIdxs = (reader["UpdateRecipIdx"] != null) ? reader["UpdateRecipIdx"] : "";
			string result = string.Empty;
			// Only the exact, case-sensitive string "true" enables the index update; any other
			// value, including an absent key, routes without touching indexes.
			if(updateRecipIdxs.Equals("true"))
			{
				result = RouteDocumentToInbox(adapter,reader,true,configMed);
			}
			else
			{
				result = RouteDocumentToInbox(adapter,reader,false,configMed);
			}
			return result;
		}

		private string RouteDocumentToInbox(CypressDvaAdapterDocuments adapter, Sage.Messaging.MessageTypeDescriptorReader reader,bool bUpdateIdx, ConfigurationMediator configMed)
		{
			bool booRetVal = false;
			string strMessage = string.Empty;
			try
			{
				string sRecipientID = (reader["RecipientId"] == null) ? "" : Sage.Xml.XmlStringEscape.UnEscape(reader["RecipientId"]);
				// Validation throws ArgumentException, which the catch below turns into an error
				// response carrying the formatted message that names the parameter.
				ValidateMessageParameter(sRecipientID,"RecipientId");
				
				string sInboxFolder = (reader["InboxFolder"] == null) ? "" : Sage.Xml.XmlStringEscape.UnEscape(reader["InboxFolder"]);
				string sDocID = (reader["CypressDocId"] == null) ? "" : Sage.Xml.XmlStringEscape.UnEscape(reader["CypressDocId"]);
				ValidateMessageParameter(sDocID,"CypressDocId");
				
				string sInboxName = (reader["InboxName"] == null) ? "" : Sage.Xml.XmlStringEscape.UnEscape(reader["InboxName"]);
				ValidateMessageParameter(sInboxName,"InboxName");
				
				string sNote = (reader["DTICNote"] == null) ? "" : Sage.Xml.XmlStringEscape.UnEscape(reader["DTICNote"]);

				// A non-numeric id makes Convert.ToInt32 throw a FormatException, which is also
				// reported through the catch.
				int intCypDocId = Convert.ToInt32(sDocID);
                
				if(string.IsNullOrEmpty(sDocID) || string.IsNullOrEmpty(sRecipientID))
				{
                    return new Sage.Messaging.ErrorResponse(reader.MessageId, new MessageTargetException(Resources.msgInvalidInputParam)).Xml;
				}

				string recName= string.Empty;
				
                OperatorList operators = configMed.OperatorList;
                // The operator is looked up by the recipient id; RouteDocToInbox receives the
                // operator's name, not the id.
                DMOperator op = operators[sRecipientID.ToString()];
				recName = op.Name;

				adapter.RouteDocToInbox(intCypDocId,recName,sInboxName,sInboxFolder,sNote);

				if(bUpdateIdx == true)
                {
					//See if the indexes need to be updated as well.
					CypressDocId cypDocId = new CypressDocId();
					cypDocId.Id = intCypDocId;

					DMIndexesCollection idxsColl = new DMIndexesCollection();
					// The recipient id and name are written twice, once under the recipient
					// indexes and once under the need-to-respond indexes, so both pairs point at
					// the same operator.
					idxsColl.Add("TS_DM_RecipientId",sRecipientID);
					idxsColl.Add("TS_DM_Recipient",recName);
					idxsColl.Add("TS_DM_RecipientNeedToRespondId",sRecipientID);
					idxsColl.Add("TS_DM_RecipientNeedToRespond",recName);

					adapter.SetIndexes(cypDocId, idxsColl);
				}
				booRetVal = true;                     
			}
			catch (Exception exc)
			{
				strMessage = exc.Message;
				EventLogger.WriteMessage("RouteDocumentToinbox", strMessage, MessageType.Error);			
				booRetVal = false;
			}

			if(!booRetVal)
			{
                // The error response uses a fixed text as its identifier instead of
                // reader.MessageId.
                return new Sage.Messaging.ErrorResponse("Routing document to inbox", new MessageTargetException(strMessage)).Xml;
			}
			else
			{
				return new Sage.Messaging.SuccessResponse().Xml;
			}
		}

		/// <summary>
		/// Throws ArgumentException when the value is null or empty, formatting the resource
		/// message in the current thread culture with the parameter name.
		/// </summary>
		private static void ValidateMessageParameter(string paramValue,string pramName)
		{
			if(string.IsNullOrEmpty(paramValue))
			{
				throw new ArgumentException(string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,Resources.msgInvalidInputParamX, pramName));
			}
		}
		#endregion
    }
}
