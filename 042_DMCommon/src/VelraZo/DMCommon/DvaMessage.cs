using System;
using Sage.Messaging;
using VelraZo.DMCommon.Resources;
using System.Security;
using System.Xml;
using System.Xml.Schema;
using Sage.Diagnostics;

namespace VelraZo.DMCommon
{
	/// <summary>
	/// Contains constant values for strings used by the Cypress PDE and DocMgmt3.
	/// </summary>
	public class DvaMessageConstants
	{
		/// <summary>
		/// Indicates which Cypress method appears in the XML content of the message.
		/// </summary>
		public const string DvaUpdateMtd = "DVAUpdate";
		/// <summary>
		/// Indicates whether this is a query or an update.
		/// </summary>
		public const string DvaUpdateMtdMethodName = "MethodName";
		/// <summary>
		/// The value for a DoQuery.
		/// </summary>
		public const string DvaUpdateMtdMethodNameDoQuery = "DoQuery";
		/// <summary>
		/// The value for a GetBatchList.
		/// </summary>
		public const string DvaUpdateMtdMethodNameGetBatchList = "GetBatchList";
		/// <summary>
		/// The value for a SetDocSecurity.
		/// </summary>
		public const string DvaUpdateMtdMethodNameSetDocSecurity = "SetDocSecurity";
		/// <summary>
		/// These values are placed in the MethodName parameter of a DVAUpdate message to pick the
		/// operation DocuVault performs.
		/// </summary>
		public const string DvaUpdateMtdMethodNameRouteDocument = "RouteDocument";
		public const string DvaUpdateMtdMethodNameSetWorkflowIndexes = "SetWorkflowIndexes";
		public const string DvaUpdateMtdMethodNameSendFileToDV = "SendFileToDV";
		public const string DvaUpdateMtdMethodNameGetDocSecurity = "GetDocSecurity";
		public const string DvaUpdateMtdMethodNameRenameDocType = "RenameDocType";
		public const string DvaUpdateMtdMethodNameUnlink = "Unlink";
		public const string DvaUpdateMtdMethodNameMoveToHistory = "MoveToHistory";
		public const string DvaUpdateMtdMethodNameUpdate = "Update";
		public const string TargetSynchWithSageSecurity = "SynchWithSageSecurity";
		public const string DvaUpdateMtdQueryResults = "QueryResultsXml";
		/// <summary>
		/// Shares the "DocID" value with DvaUpdateMtdDocId; both name the same message parameter.
		/// </summary>
		public const string DvaUpdateMtdGetIndexesDocId = "DocID";
		public const string DvaUpdateMtdDocType = "DocType";
		public const string DvaUpdateMtdQueryDepth = "QueryDepth";
		/// <summary>
		/// Value for a MethodName of DvaUpdateMtdMethodNameDoQuery to indicate a document.
		/// </summary>
		public const string DvaUpdateMtdCypressDocTypeDoc = "document";
		/// <summary>
		/// Value for a MethodName of DvaUpdateMtdMethodNameDoQuery to indicate a batch.
		/// </summary>
		public const string DvaUpdateMtdCypressDocTypeBatch = "batch";
		/// <summary>
		/// Value for a MethodName of DvaUpdateMtdMethodNameDoQuery to indicate a either a document or a batch.
		/// </summary>
		public const string DvaUpdateMtdCypressDocTypeBoth = "both";
		public const string DvaUpdateMtdVendor = "Vendor";
		public const string DvaUpdateMtdInvoice = "Invoice";
		/// <summary>
		/// Used as the name of the DocuVault product if it must be hard-coded.
		/// </summary>
		public const string DvaUpdateMtdDVName = "DocuVault";
		/// <summary>
		/// True when DocuVault is in demo mode.
		/// </summary>
		public const string DvaUpdateIsDemoMode = "IsDemoMode";
		/// <summary>
		/// If neither the DocuVault application nor the Cypress services are
		/// on the same machine as the script engine (VBX processor)
		/// this parameter is required. The parameter identifies the name of the
		/// machine that should be connected to over the network.
		/// </summary>
		public const string DvaUpdateMtdDVServer = "DVServer";
		/// <summary>
		/// Parameter names used inside DVAUpdate messages; the string values are what the remote
		/// side matches, so they must not change.
		/// </summary>
		public const string DvaUpdateMtdDocId = "DocID";
		public const string DvaUpdateMtdOperator = "Operator";
		public const string DvaUpdateMtdEventType = "EventType";
		public const string DvaUpdateMtdDocCreator = "Creator";
		public const string DvaUpdateMtdRetentionPeriod = "RetentionPeriod";
		public const string DVAUpdateMtdTSCompanyName = "CompanyName";
		public const string DvaUpdateMtdDocumentType = "DocType";

		public const string DvaUpdateMtdFileNameToSendToDV = "FileName";

		public const string DvaUpdateMtdIsFileSharedInDV = "FileSharedInDV";
		
		public const string DvaUpdateMtdCypressDocId = "CypressDocId";
		public const string DvaUpdateMtdOldDocType = "OldDocType";
		public const string DvaUpdateMtdNewDocType = "NewDocType";
		public const string DvaUpdateMtdCypressSecurity = "CypressSecurity";
		public const string DVAUpdateMtdClearDocSecurity = "ClearDocSecurity";
		public const string DvaUpdateMtdUserId = "UserID";
		public const string DvaDocDisassociatedLogMsg = "DocDisassociated";
		public const string DvaDocDeletedLogMsg = "DocDeleted";
		/// <summary>
		/// Element and attribute names for the message-queue item XML.
		/// </summary>
		public const string MsgQRootName = "MsgQItems";
		public const string MsgQItemElement = "MsgQItem";
		public const string MsgQItemNameAttr = "MsgQItemName";

		public const string DvaUdateMtdGetInvoicesAccocWithDMResults = "InvoicesAssocWithDMResults";
		public const string DvaUpdateMtdMethodNameGetInvoicesAssociatedWithDM = "GetInvoicesAssociatedWithDM";
		public const string MsgIdConfigureDv = "ConfigureDV";
		/// <summary>
		/// Message parameter for the DVName.
		/// </summary>
		public const string ConfigureDvParamDvName = "DVName";
		/// <summary>
		/// Message parameter for the DVServer.
		/// </summary>
		public const string ConfigureDvParamDvServer = "DVServer";
		/// <summary>
		/// Message parameter for the Cypress configuration file path.
		/// </summary>
		public const string ConfigureDvParamFullDMConfigFilePath = "FullDMConfigFilePath";
		public const string DvaUpdateMtdQName = "QueueName";


		/// <summary>
		/// Message identifier that allows for check if routing is supported by DV. And gets index params.
		/// </summary>
		public const string WFMsgIdRouteUpdIdx = "RouteUpdIdx";
		/// <summary>
		/// Message parameter used by DVA to indicate if it should get all recipients.
		/// </summary>
		public const string WFUpdateRecipientNeedToRespondIdx = "RecipientNeedToRespond";
		/// <summary>
		/// Message parameter used by DVA to route new document to WF server.
		/// </summary>
		public const string WFUpdateRecipIdx = "UpdateRecipIdx";
		/// <summary>
		/// Calss send WF index for document with this id.
		/// </summary>
		public const string WFRouteCypressDocId = "CypressDocId"; 
		/// <summary>
		/// Message parameter.
		/// </summary>
		public const string WFCypressParamWFName = "WorkflowName";
		/// <summary>
		/// Parameter names for workflow routing messages.
		/// </summary>
		public const string WFCypressParamWFId = "WorkflowId";
		public const string WFCypressParamRecipId = "RecipientId";
		public const string WFCypressParamInboxName = "InboxName";
		public const string WFCypressParamDTICNote = "DTICNote"; 
		public const string WFCypressParamRecipName = "RecipientName";
		public const string WFCypressParamSender = "Sender";
		public const string WFCypressParamFinalOwner = "FinalOwner";
		public const string WFCypressParamDocStatus = "DocumentStatus";
		public const string WFCypressParamWFStatus = "WorkflowStatus";
		public const string WFCypressParamDueDate = "DueDate";
		public const string WFCypressParamEndDate = "EndDate";
		public const string WFCypressParamExpDate = "ExpirationDate";
		public const string WFCypressParamRouteTo = "RouteTo";
		public const string WFCypressParamInboxFolderName = "InboxFolder";
	}

	/// <summary>
	/// Contains logic for communicating with the DocuVault product.
	/// </summary>
	public static class DvaMessageHelper
	{
		/// <summary>
		/// Zero means "no depth given"; queries with it leave QueryDepth out so DocuVault applies
		/// its own default.
		/// </summary>
		const int _queryDepthNone = 0;

		#region Public methods

		/// <summary>
		/// Indicates whether or not a linked document exists that is linked to ALL of the specified vendor 
		/// and invoice names.
		/// </summary>
		/// <param name="docId">The CypressDocId to exclude from the query. The document referenced by this 
		/// CypressDocId exists already so it should be ignored.</param>
		/// <param name="vendorId">The vendor name to check for in link.</param>
		/// <param name="invoiceId">The invoice name to check for in link.</param>
		/// <returns>True if the linked document exists. False if it does not.</returns>
		public static bool DoesLinkedDocExistForVendorAndInvoice(string docId, string vendorId, 
			string invoiceId)
		{
			// All three values are required; the query excludes docId so the caller's own document
			// is not counted as a duplicate.
			ArgumentValidator.ValidateNonEmptyString(docId, "docId",
				"DvaMessageHelper.DoesLinkedDocExistForVendorAndInvoice");
			ArgumentValidator.ValidateNonEmptyString(vendorId, "vendorId",
				"DvaMessageHelper.DoesLinkedDocExistForVendorAndInvoice");
			ArgumentValidator.ValidateNonEmptyString(invoiceId, "invoiceId",
				"DvaMessageHelper.DoesLinkedDocExistForVendorAndInvoice");

			// Create a message board
			ClientLocator.CreateClientMessageBoard();

			// Build the message.
			MessageTypeDescriptor mtd = new MessageTypeDescriptor(DvaMessageConstants.DvaUpdateMtd);

			// Every DVAUpdate message carries the demo-mode flag alongside the method name.
			mtd[DvaMessageConstants.DvaUpdateMtdMethodName] = DvaMessageConstants.DvaUpdateMtdMethodNameDoQuery;
			mtd[DvaMessageConstants.DvaUpdateIsDemoMode] = ClientLocator.IsDemoMode.ToString();

			string strQryExpr = DMXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDocId(vendorId, 
				invoiceId, docId);

			// This is the reply from the server.
			string strResponse = String.Empty;
			// The client is disposed as soon as the reply arrives; the response is parsed after
			// the channel is closed.
			using (DVUpdaterClient updaterClient = DVUpdaterClient.GetConfiguredInstance())
			{
				// Ask DocuVault if it can update its index value.
				strResponse = updaterClient.UpdateDocuVault(mtd.Xml, strQryExpr);
			}

			// Parse the response.
			MessageResponseCollection responses = new MessageResponseCollection(strResponse);

			// Ensures that the doc does not exist in history or is defined as no longer part of history
			responses.ThrowExceptionIfErrorExists();

			// Make sure we got results.
            Sage.Messaging.ISuccessResponse successResponse = responses.Successes.Find(DvaMessageConstants.DvaUpdateMtdQueryResults);
			// A reply with no errors but no query-results entry is treated as a failure, not as
			// "no documents".
			if (successResponse == null || successResponse.ReturnParams == null ||
				successResponse.ReturnParams.Count <= 0)
			{
				throw new DMBaseException(VelraZo.DMCommon.Resources.DMCommon.msgDvaMessageTargetReturnedNoResults);
			}
			// A null first parameter is read as an empty result string.
			string strOrigOfIdxValue = (successResponse.ReturnParams.Item(0).Value == null) ? 
				"" : successResponse.ReturnParams.Item(0).Value;

			// Now unescape the entity references for &lt;, &gt;, &amp;, &quot;, &apos;
			// so that we can access individual elements.
			string strEscapedResult = Sage.Xml.XmlStringEscape.UnEscape(strOrigOfIdxValue);

			DMQueryResultsCollection results = new DMQueryResultsCollection(strEscapedResult);
			// Any match at all, not an exact count, makes the answer true.
			return results.Count > 0;
		}

		/// <summary>
		/// Tells DocuVault to unlink the specified document.
		/// </summary>
		/// <param name="vendorId"></param>
		/// <param name="invoiceId"></param>
		/// <param name="oldVendorId"></param>
		/// <param name="oldInvoiceId"></param>
		/// <param name="operatorId"></param>
		/// <param name="tsUserName"></param>
		/// <param name="methodName"></param>
		/// <returns>The response from DocuVault.</returns>
		public static string UnlinkDocumentForVendorAndInvoice(string vendorId, string invoiceId,
			string oldVendorId, string oldInvoiceId, string operatorId, string tsUserName, string methodName)
		{
			// The old vendor, old invoice and user name may be null; they are sent as empty
			// strings.
			ArgumentValidator.ValidateNonEmptyString(vendorId, "vendorId", 
				"DvaMessageHelper.UnlinkDocumentForVendorAndInvoice");
			ArgumentValidator.ValidateNonEmptyString(invoiceId, "invoiceId", 
				"DvaMessageHelper.UnlinkDocumentForVendorAndInvoice");
			ArgumentValidator.ValidateNonEmptyString(operatorId, "operatorId", 
				"DvaMessageHelper.UnlinkDocumentForVendorAndInvoice");
			ArgumentValidator.ValidateNonEmptyString(methodName, "methodName", 
				"DvaMessageHelper.UnlinkDocumentForVendorAndInvoice");

			// Create a message board
			ClientLocator.CreateClientMessageBoard();

			// Build the message.
			MessageTypeDescriptor mtd = new MessageTypeDescriptor(DvaMessageConstants.DvaUpdateMtd);
			// The method name comes from the caller rather than a constant, so the same message
			// shape serves different unlink-style operations.
			mtd[DvaMessageConstants.DvaUpdateMtdMethodName] = methodName;
			// Values are XML-escaped because they are placed into the message XML.
			mtd[DvaMessageConstants.DvaUpdateMtdVendor] = Sage.Xml.XmlStringEscape.Escape(vendorId);
			mtd[DvaMessageConstants.DvaUpdateMtdInvoice] = Sage.Xml.XmlStringEscape.Escape(invoiceId);
			mtd["OldVendor"] = 
				Sage.Xml.XmlStringEscape.Escape((oldVendorId == null) ? "" : oldVendorId);
			mtd["OldInvoice"] = 
				Sage.Xml.XmlStringEscape.Escape((oldInvoiceId == null) ? "" : oldInvoiceId);
			mtd[DvaMessageConstants.DvaUpdateMtdOperator] = Sage.Xml.XmlStringEscape.Escape(operatorId);
			mtd[DvaMessageConstants.DvaUpdateMtdUserId] = 
				Sage.Xml.XmlStringEscape.Escape((tsUserName == null) ? "" : tsUserName);
			mtd[DvaMessageConstants.DvaUpdateIsDemoMode] = ClientLocator.IsDemoMode.ToString();

			// This is the reply from the server.
			string strResponse = String.Empty;
			using (DVUpdaterClient updaterClient = DVUpdaterClient.GetConfiguredInstance())
			{
				// Ask DocuVault if it can update its index value.
				strResponse = updaterClient.UpdateDocuVault(mtd.Xml, null);
			}

			// Parse the response.
			MessageResponseCollection responses = new MessageResponseCollection(strResponse);
			// Will throw DMException with the message of first error message if any error exists.
			responses.ThrowExceptionIfErrorExists();
			// The raw reply is returned only after errors have been raised, so callers receive
			// successful replies only.
			return strResponse;
		}

		/// <summary>
		/// Does the specified query with the default query depth.
		/// </summary>
		/// <param name="qryExpr">The query expression.</param>
		/// <param name="cypDocType">The type of document to query for.</param>
		public static DMQueryResultsCollection DoQuery(string qryExpr, CypressDocType cypDocType)
		{
			return InternalDoQuery(qryExpr, cypDocType, _queryDepthNone);
		}

		/// <summary>
		/// Does the specified query with the given query depth.
		/// </summary>
		/// <param name="qryExpr">The query expression.</param>
		/// <param name="cypDocType">The type of document to query for.</param>
		/// <param name="queryDepth">How deep in the Document Management System the query should travel.</param>
		public static DMQueryResultsCollection DoQuery(string qryExpr, CypressDocType cypDocType, int queryDepth)
		{
			return InternalDoQuery(qryExpr, cypDocType, queryDepth);
		}

		/// <summary>
		/// Renames the indicated document type name to the specified document type name.
		/// </summary>
		/// <param name="oldDocTypeName">The document type name to rename.</param>
		/// <param name="newDocTypeName">The document name to display instead.</param>
		public static void RenameDocType(string oldDocTypeName, string newDocTypeName)
		{
			ArgumentValidator.ValidateNonEmptyString(oldDocTypeName, "oldDocTypeName",
				"DvaMessageHelper.RenameDocType");
			ArgumentValidator.ValidateNonEmptyString(newDocTypeName, "newDocTypeName",
				"DvaMessageHelper.RenameDocType");

			// Create a message board
			ClientLocator.CreateClientMessageBoard();

			// Build the message.
			MessageTypeDescriptor mtd = new MessageTypeDescriptor(DvaMessageConstants.DvaUpdateMtd);
			// Both names are required and escaped; the reply is checked only for errors.
			mtd[DvaMessageConstants.DvaUpdateMtdMethodName] = DvaMessageConstants.DvaUpdateMtdMethodNameRenameDocType;
			mtd[DvaMessageConstants.DvaUpdateMtdOldDocType] = Sage.Xml.XmlStringEscape.Escape(oldDocTypeName);
			mtd[DvaMessageConstants.DvaUpdateMtdNewDocType] = Sage.Xml.XmlStringEscape.Escape(newDocTypeName);
			mtd[DvaMessageConstants.DvaUpdateIsDemoMode] = ClientLocator.IsDemoMode.ToString();

			// This is the reply from the server.
			string response = String.Empty;
			using (DVUpdaterClient updaterClient = DVUpdaterClient.GetConfiguredInstance())
			{
				// Ask DocuVault if it can update its index value.
				response = updaterClient.UpdateDocuVault(mtd.Xml, null);
			}

			// Parse the response.
			MessageResponseCollection responses = new MessageResponseCollection(response);
			// Will throw DMException with the message of first error message if any error exists.
			responses.ThrowExceptionIfErrorExists();
		}

		/// <summary>
		/// Writes the documents for the specified document IDs to DocuVault's log file.
		/// </summary>
		/// <param name="eventType">The type of event requested. Disassociated or Deleted.</param>
		/// <param name="operatorId"></param>
		/// <param name="tsUserName"></param>
		/// <param name="idxs"></param>
		public static void LogMessageToDV(string eventType, string operatorId, string tsUserName, DMIndexesCollection idxs)
		{
			ArgumentValidator.ValidateNonEmptyString(eventType, "eventType", 
				"DvaMessageHelper.LogMessageToDV");
			ArgumentValidator.ValidateNonEmptyString(operatorId, "operatorId", 
				"DvaMessageHelper.LogMessageToDV");
			// The user name is not checked and may be null; only the operator, event type and
			// indexes are required.
			ArgumentValidator.ValidateNonNullReference(idxs, "idxs", "DvaMessageHelper.LogMessageToDV");

			using (LogDocuVaultMessageClient client = LogDocuVaultMessageClient.GetConfiguredInstance())
			{
				// Sent to the logging service directly, without a message board or a parsed reply.
				client.LogMessage(operatorId, eventType, tsUserName, idxs.ToXml());
			}
		}

		/// <summary>
		/// Retrieves those invoice formulas asssociated with the Data Management documents.
		/// </summary>
		/// <param name="xmlListOfInvoices"></param>
		/// <returns>The unparsed response from DocuVault.</returns>
		public static string GetInvoicesAssociatedWithDM(string xmlListOfInvoices)
		{
			ArgumentValidator.ValidateNonEmptyString(xmlListOfInvoices, "xmlListOfInvoices",
				"DvaMessageHelper::GetInvoicesAssociatedWithDM");

			// Create a message board
			ClientLocator.CreateClientMessageBoard();

			// Build the message.
			MessageTypeDescriptor mtd = new MessageTypeDescriptor(DvaMessageConstants.DvaUpdateMtd);
			// The invoice list goes as the second argument; the reply is returned unparsed and
			// errors in it are not raised here.
			mtd[DvaMessageConstants.DvaUpdateMtdMethodName] = 
				DvaMessageConstants.DvaUpdateMtdMethodNameGetInvoicesAssociatedWithDM;
			mtd[DvaMessageConstants.DvaUpdateIsDemoMode] = ClientLocator.IsDemoMode.ToString();
            
			// This is the reply from the server.
			string strResponse = String.Empty;
			using (DVUpdaterClient updaterClient = DVUpdaterClient.GetConfiguredInstance())
			{
				// Ask DocuVault for the list of documents given the list of invoices.
				strResponse = updaterClient.UpdateDocuVault(mtd.Xml, xmlListOfInvoices);
			}
			
			// Return the results to the caller. They will parse.
			return strResponse;
		}

		/// <summary>
		/// Indicates whether or not a linked document exists that is linked to ALL of the specified vendor, invoice, 
		/// and data folder names.
		/// </summary>
		/// <param name="vendorId">The vendor name to check for in link.</param>
		/// <param name="vendorIdOld">The old vendor name to also check for, need this for ADD scenario
		/// that requires the ability to check for the existence of a previously linked document.</param>
		/// <param name="invoiceId">The invoice name to check for in link.</param>
		/// <param name="invoiceIdOld">The old invoice name to check also, need this for ADD scenario
		/// that requires the ability to check for the existence of a previously linked document.</param>
		/// <param name="dataFolderId">The data folder name to check for in link.</param>
		/// <returns>True if the linked document exists. False if it does not.</returns>
		public static bool DoesLinkedDocExistForVendorAndInvoiceAndDataFolder(string vendorId, string vendorIdOld, 
			string invoiceId, string invoiceIdOld, string dataFolderId)
		{
			ArgumentValidator.ValidateNonEmptyString(vendorId, "vendorId",
				"DVAMessageHelper.DoesLinkedDocExistForVendorAndInvoiceAndDataFolder");
			ArgumentValidator.ValidateNonEmptyString(invoiceId, "invoiceId",
				"DVAMessageHelper.DoesLinkedDocExistForVendorAndInvoiceAndDataFolder");
			ArgumentValidator.ValidateNonEmptyString(dataFolderId, "dataFolderId",
				"DVAMessageHelper.DoesLinkedDocExistForVendorAndInvoiceAndDataFolder");

			// Create a message board
			ClientLocator.CreateClientMessageBoard();

			// Build the message.
			MessageTypeDescriptor mtd = new MessageTypeDescriptor(DvaMessageConstants.DvaUpdateMtd);
			
			// A non-empty old vendor or invoice replaces the current one in the query, so an
			// existing link under the previous values is found.
			bool oldVendIdExists = (vendorIdOld != null && vendorIdOld != "");
			bool oldInvIdExists = (invoiceIdOld != null && invoiceIdOld != "");
			string vendId = oldVendIdExists ? vendorIdOld : vendorId;
			string invId = oldInvIdExists ? invoiceIdOld: invoiceId;
			
			mtd[DvaMessageConstants.DvaUpdateMtdMethodName] = DvaMessageConstants.DvaUpdateMtdMethodNameDoQuery;
			mtd[DvaMessageConstants.DvaUpdateIsDemoMode] = ClientLocator.IsDemoMode.ToString();

			string strQryExpr = DMXmlQueryExprHelper.DocLinkedToVendorAndInvoice(vendId, 
				invId, dataFolderId);

			// This is the reply from the server.
			string strResponse = String.Empty;
            using (DVUpdaterClient updaterClient = DVUpdaterClient.GetConfiguredInstance())
			{
				// Ask DocuVault if it can update its index value.
				strResponse = updaterClient.UpdateDocuVault(mtd.Xml, strQryExpr);
			}

			// Parse the response.
			MessageResponseCollection responses = new MessageResponseCollection(strResponse);

			// Ensures that the doc does not exist in history or is defined as no longer part of history
			responses.ThrowExceptionIfErrorExists();

			// Make sure we got results.
            Sage.Messaging.ISuccessResponse successResponse = responses.Successes.Find(DvaMessageConstants.DvaUpdateMtdQueryResults);
			if (successResponse == null || successResponse.ReturnParams == null ||
				successResponse.ReturnParams.Count <= 0)
			{
				throw new DMBaseException(VelraZo.DMCommon.Resources.DMCommon.msgDvaMessageTargetReturnedNoResults);
			}
			string strOrigOfIdxValue = (successResponse.ReturnParams.Item(0).Value == null) ? 
				"" : successResponse.ReturnParams.Item(0).Value;

			// Now unescape the entity references for &lt;, &gt;, &amp;, &quot;, &apos;
			// so that we can access individual elements.
			string strEscapedResult = Sage.Xml.XmlStringEscape.UnEscape(strOrigOfIdxValue);

			DMQueryResultsCollection results = new DMQueryResultsCollection(strEscapedResult);
			return results.Count > 0;
		}

		/// <summary>
		/// Invokes the DocuVault configiguration program.
		/// </summary>
		/// <param name="dvName">The name of the product</param>
		/// <param name="dvServer">The machine on which the product is running</param>
		/// <param name="fullDMConfigFilePath">The Cypress configuration file path.</param>
		public static void ConfigureDv(string dvName, string dvServer, string fullDMConfigFilePath)
		{
			ArgumentValidator.ValidateNonEmptyString(dvName, "dvName", "DvaMessageHelper.ConfigureDv");
			ArgumentValidator.ValidateNonEmptyString(dvServer, "dvServer", "DvaMessageHelper.ConfigureDv");
			ArgumentValidator.ValidateNonEmptyString(fullDMConfigFilePath, "fullDMConfigFilePath",
				"DvaMessageHelper.ConfigureDv");

			// Create a message board
			ServerLocator.CreateServerMessageBoard();

			MessageTypeDescriptor mtd = new MessageTypeDescriptor(DvaMessageConstants.MsgIdConfigureDv);
			mtd[DvaMessageConstants.ConfigureDvParamDvName] = Sage.Xml.XmlStringEscape.Escape(dvName);
			mtd[DvaMessageConstants.ConfigureDvParamDvServer] = Sage.Xml.XmlStringEscape.Escape(dvServer);
			mtd[DvaMessageConstants.ConfigureDvParamFullDMConfigFilePath] = 
				Sage.Xml.XmlStringEscape.Escape(fullDMConfigFilePath);
			// The file path is written to the event log before the request is sent.
			EventLogger.WriteMessage("T", fullDMConfigFilePath + "==%%%%%%%%%", MessageType.Information);

			// This is the reply from the server.
			string strResponse = String.Empty;
            using (ConfigureDVClient dvConfigClient = ConfigureDVClient.GetConfiguredInstance())
			{
				strResponse = dvConfigClient.ConfigureDocuVault(mtd.Xml);
			}

			// Parse the response.
			MessageResponseCollection responses = new MessageResponseCollection(strResponse);
			responses.ThrowExceptionIfErrorExists();

		}

		/// <summary>
		/// Returns TRUE if the integrated security has been applied to DocuVault.
		/// </summary>
		public static bool IsSageSecurityApplied()
		{
			// Whether or not the integrated security was applied.
			bool bIsSageSecurityApplied = false;

			// The response from the invoked method.
			MessageResponseCollection responses = null;
			using (SageSecurityIntegratorClient sageSecurityClient = SageSecurityIntegratorClient.GetConfiguredInstance())
			{
				// Applied means exactly one success in the reply; none or several both count as
				// false.
				responses = new MessageResponseCollection(sageSecurityClient.IsSageSecurityApplied());
				// There is only one response indicating whether or not security was applied.
				bIsSageSecurityApplied = (responses.SuccessCount == 1);
			}
			return bIsSageSecurityApplied;
		}

		/// <summary>
		/// Returns a DMQueryResultsCollection containing batches that are retrieved based on the querying
		/// criteria contained in the method parameter.
		/// </summary>
		public static DMQueryResultsCollection GetBatchList(string queueName)
		{
			// Create a message board
			ClientLocator.CreateClientMessageBoard();

			// Build the message.
			MessageTypeDescriptor mtd = new MessageTypeDescriptor(DvaMessageConstants.DvaUpdateMtd);
			// The queue name is sent unescaped and unchecked, and no demo-mode flag is added here.
			mtd[DvaMessageConstants.DvaUpdateMtdMethodName] = DvaMessageConstants.DvaUpdateMtdMethodNameGetBatchList;
			mtd[DvaMessageConstants.DvaUpdateMtdQName] = queueName;

			string response = string.Empty;
			using (DVUpdaterClient updaterClient = DVUpdaterClient.GetConfiguredInstance())
			{
				// Ask DocuVault.
				response = updaterClient.UpdateDocuVault(mtd.Xml, null);
			}

			// Parse the response.
			MessageResponseCollection responses = new MessageResponseCollection(response);
			responses.ThrowExceptionIfErrorExists();

			// Make sure we got results.
            Sage.Messaging.ISuccessResponse successResponse = responses.Successes.Find(DvaMessageConstants.DvaUpdateMtdQueryResults);
			if (successResponse == null || successResponse.ReturnParams == null ||
				successResponse.ReturnParams.Count <= 0)
			{
				throw new DMBaseException(VelraZo.DMCommon.Resources.DMCommon.msgDvaMessageTargetReturnedNoResults);
			}

			// Now unescape the entity references for &lt;, &gt;, &amp;, &quot;, &apos;
			// so that we can access individual elements.
			string strEscapedResult = 
				Sage.Xml.XmlStringEscape.UnEscape(successResponse.ReturnParams.Item(0).Value);
			return new DMQueryResultsCollection(strEscapedResult);
		}

		/// <summary>
		/// Indicates whether or not DocuVault was upgraded successfull.
		/// </summary>
		/// <returns>True = success; False = failure</returns>
		public static bool DidDVUpgradeSucceed()
		{
			bool success = false;

			using (UpgradeSucceededClient client = UpgradeSucceededClient.GetConfiguredInstance())
			{
				MessageResponseCollection collection = new MessageResponseCollection(client.DidDocuVaultUpgradeSucceed());
				// Success requires exactly one success response.
				success = (collection.SuccessCount == 1);
			}

			return success;
		}

		#endregion Public methods

		#region Private methods

		/// <summary>
		/// Does the specified query and converts the output to a collection.
		/// </summary>
		/// <param name="qryExpr"></param>
		/// <param name="cypDocType"></param>
		/// <param name="queryDepth">An integer representing how deep in the Document Management 
		/// System toe query should travel.</param>
		private static DMQueryResultsCollection InternalDoQuery(string qryExpr, 
			CypressDocType cypDocType, int queryDepth)
		{
			ArgumentValidator.ValidateNonEmptyString(qryExpr, "qryExpr", "DvaMessageHelper.DoQuery");
			ArgumentValidator.ValidateNonNullReference(cypDocType, "cypDocType", "DvaMessageHelper.DoQuery");
			// Create a message board
			ClientLocator.CreateClientMessageBoard();

			// Build the message.
			MessageTypeDescriptor mtd = new MessageTypeDescriptor(DvaMessageConstants.DvaUpdateMtd);
			mtd[DvaMessageConstants.DvaUpdateMtdMethodName] = DvaMessageConstants.DvaUpdateMtdMethodNameDoQuery;
			mtd[DvaMessageConstants.DvaUpdateIsDemoMode] = ClientLocator.IsDemoMode.ToString();
			// The document type is sent as its string form from CypressDocId.TypeAsString.
			mtd[DvaMessageConstants.DvaUpdateMtdDocType] = CypressDocId.TypeAsString(cypDocType);
			// Only add this parameter if it was specified. We want the default in DocuVault.
			if (queryDepth != _queryDepthNone)
			{
				mtd[DvaMessageConstants.DvaUpdateMtdQueryDepth] = 
					queryDepth.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			// This is the reply from the server.
			string strResponse = String.Empty;
            // Disposed in finally so the channel is closed even when the call throws; parsing
            // happens only after a reply arrived.
            DVUpdaterClient updaterClient = DVUpdaterClient.GetConfiguredInstance();
			try
			{
				// Ask DocuVault if it can update its index value.
				strResponse = updaterClient.UpdateDocuVault(mtd.Xml, qryExpr);
			}
			finally
			{
				if (updaterClient != null)
					((IDisposable)updaterClient).Dispose();
			}

			// Parse the response.
			MessageResponseCollection responses = new MessageResponseCollection(strResponse);
			// Will throw DMException with the message of first error message if any error exists.
			responses.ThrowExceptionIfErrorExists();

			// Make sure we got results.
            Sage.Messaging.ISuccessResponse successResponse = responses.Successes.Find(DvaMessageConstants.DvaUpdateMtdQueryResults);
			// Missing results are raised as an exception rather than returned as an empty
			// collection.
			if (successResponse == null || successResponse.ReturnParams == null || successResponse.ReturnParams.Count <= 0)
			{
				throw new DMBaseException(VelraZo.DMCommon.Resources.DMCommon.msgDvaMessageTargetReturnedNoResults);
			}

			// Now unescape the entity references for &lt;, &gt;, &amp;, &quot;, &apos;
			// so that we can access individual elements.
			string strEscapedResult = 
				Sage.Xml.XmlStringEscape.UnEscape(successResponse.ReturnParams.Item(0).Value);
			return new DMQueryResultsCollection(strEscapedResult);
		}

		#endregion Private methods
	}
}
