using System;
using System.Xml;

using Sage.Xml;
using Sage.Diagnostics;
using Sage.Messaging;

namespace VelraZo.DMCommon
{
   /// <summary>
   /// Helper class to construct message descriptors.
   /// </summary>
   public static class DMMessageHelper
   {
      /// <summary>
      /// Message to send to DocuVault to update an invoice when it has been updated.
      /// </summary>
      public const string APMtdPayableInvoiceChanged = "PayableInvoiceChanged";
      
      /// <summary>
      /// Message to send to DocuVault to store a document for an invoice when it is created in SSI.
      /// </summary>
      public const string APMtdPayableInvoiceCreated = "PayableInvoiceCreated";
      
      /// <summary>
      /// Message to send to DocuVault to delete a document when it is deleted in SSI.
      /// </summary>
      public const string APMtdPayableInvoiceDeleted = "PayableInvoiceDeleted";
      
      /// <summary>
      /// Message to send to DocuVault to move a document when it is canceled in SSI.
      /// </summary>
      public const string APMtdPayableInvoiceCanceled = "PayableInvoiceCanceled";
      
      /// <summary>
      /// Event type used in Documents Management in Accounts Payable when the invoice
      /// is moved to AP History.
      /// </summary>
      public const string APMovedToHistoryEventType = "MovedToHistory";

      /// <summary>
      /// Event type used in Documents Management in Accounts Payable when the invoice
      /// is deleted but not because it's older and paid.
      /// </summary>
      public const string APEventTypeManualDelete = "ManualDelete";

      
      /// <summary>
      /// Argument to a message that is the AP invoice data folder path, used to maintain
      /// a mapping between the location where SSI has the file and the location
      /// where DV has the file, i.e. a mapped network drive will only resolve to an absolute
      /// path on the client machine.
      /// </summary>
      public const string APMtdDataFolderId = "DataFolderID";
      
      /// <summary>
      /// Argument that refers to DocuVault/DocMgmt service object that holds a mutex (lock));
      /// </summary>
      public const string APMtdMutexId = "MutexID";
      

      /// <summary>
      /// Message to send when a message need to be sent to a DocuVault (e.g. when service was not started).
      /// </summary>
      public const string DMMtdSendQueuedMessages = "SendQueuedMessages";
      
      /// <summary>
      /// Message to send when a data folder needs to be verified.
      /// </summary>
      public const string DMMtdVerifyDataFolder = "VerifyDataFolder";
      
      /// <summary>
      /// Argument that refers to the DataConnectionUrl; the folder where the 
      /// DocuVault data files resides.
      /// </summary>
      public const string DMDataConnectionUrl = "DataConnectionURL";
      
      /// <summary>
      /// Argument to a message that has the ComputerName to indicate who
      /// started processing of a message.
      /// </summary>
      public const string DMOriginatorMachineName = "OriginatorMachineName";

      /// <summary>
      /// Argument to assign and later get the originator of the message.
      /// </summary>
      public const string DMUserId = "UserID";

      /// <summary>
      /// Argument used to pass the password in clear text to SSI.
      /// </summary>
      public const string DMPwd940 = "OptionID";

      /// <summary>
      /// Argument used to pass the Base64 encoded password to SSI.
      /// </summary>
      public const string DMPwd941 = "OptionIDBase64";

      /// <summary>
      /// Argument used to pass the password to SSI in the second Base64 encoded format.
      /// </summary>
      public const string DMPwd950 = "OptionIDBase64V2";
      
      /// <summary>
      /// Argument that is the xml schema for type InvoiceDataSet.
      /// </summary>
      public const string DMInvoiceDataSchema = "InvoiceDataSetSchema";
      
      /// <summary>
      /// Argument that is the xml serialization of a type InvoiceDataSet.
      /// </summary>
      public const string DMInvoiceDataSet = "InvoiceDataSet";
      
      /// <summary>
      /// Argument that is the old vendor code
      /// </summary>
      public const string DMOldVendor = "OldVendor";

      /// <summary>
      /// Argument that is the old tran number (invoice number)
      /// </summary>
      public const string DMOldInvoice = "OldInvoice";
      
      /// <summary>
      /// Argument that references a reason why a message was put on the queu
      /// </summary>
      public const string DMMessageQReason = "QueuedReason";

      /// <summary>
      /// Argument values that correspond to the reasons why a message was put on the queu
      /// </summary>
      public const string DMMessageQReasonServicesNA = "ServicesNA";

      /// <summary>
      /// Argument that references the source of the queued message
      /// </summary>
      public const string DMMessageQSource = "MessageQSource";

      /// <summary>
      /// Argument value that means the source of the message was the AP Invoice Entry
      /// </summary>
      public const string DMMessageQSourceAPInvoice = "APInvoice";

      /// <summary>
      /// Argument value that means the source of the message was the security component
      /// </summary>
      public const string DMMessageQSourceSageSecurity = "SageSecurity";

      
      /// <summary>
      /// Argument that is the name of a file to append to the message, e.g.
      /// when processing a delete, to tell the UI what file to delete, etc.
      /// </summary>
      public const string DMNewFileName = "newfilename";
      
      /// <summary>
      /// Inform UI that the file should be removed from a history cabinet because it became current.
      /// </summary>
      public const string DMHistoryFileName = "historyfilename";
      
      /// <summary>
      /// Argument to a message indicating message processing is complete - from the UI to the Service
      /// to indicate completion of a move operation.
      /// </summary>
      public const string DMMtdAPMsgProcComplete = "APMessageProcessingComplete";
      
      /// <summary>
      /// Argument to a message that has the processing status of a message.
      /// </summary>
      public const string DMMtdAPCompletedStatus = "Status";
      
      /// <summary>
      /// Argument to a message indicating Mutex ID; unique ID across app domains for the move operation;
      /// </summary>
      public const string DMMtdAPMutexId = "MutexID";

      /// <summary>
      /// Argument destined to AP UI to inform it about changes to DM data.
      /// </summary>
      public const string DMMtdAPUpdateResponse = "UpdateResponse";
      
      
      /// <summary>
      /// Status value indicating the processing completed successfully.
      /// </summary>
      public const string DMMtdValueAPCompletedSuccess = "Success";
      
      /// <summary>
      /// Status value indicating the processing was canceled.
      /// </summary>
      public const string DMMtdValueAPCompletedCanceled = "Canceled";
      
      /// <summary>
      /// Status value indicating the processing ended with an error.
      /// </summary>
      public const string DMMtdValueAPCompletedError = "Error";
   

      /// <summary>
      /// Is the target for messages that have a user related effect.
      /// </summary>
      public const string SecurityMtdTargetId = "TargetId";

      /// <summary>
      /// Is the name of the event (eventId) for security messages indicating a user has been deleted.
      /// </summary>
      public const string SecurityTargetIdUserDeleted = "SecurityUserDeleted";

      /// <summary>
      /// Is the name of the event (eventId) for security messages indicating a user has been updated.
      /// </summary>
      public const string SecurityTargetIdUserUpdated = "SecurityUserUpdated";

      /// <summary>
      /// Is the name of the event (eventId) for security messages indicating a role has been deleted.
      /// </summary>
      public const string SecurityTargetIdRoleDeleted = "SecurityRoleDeleted";

      /// <summary>
      /// Is the name of the event (eventId) for security messages indicating a role has been updated.
      /// </summary>
      public const string SecurityTargetIdRoleUpdated= "SecurityRoleUpdated";

      /// <summary>
      /// Specifies the Id for the user that has been updated or deleted.
      /// </summary>
      public const string SecurityMtdSageId = "SageId";
      
      /// <summary>
      /// Specifies the new UserName after a user has been updated.
      /// </summary>
      public const string SecurityMtdNewSageUserName = "NewSageUserName";

      /// <summary>
      /// Specifies the old UserName after a user has been updated.
      /// </summary>
      public const string SecurityMtdOldSageUserName = "OldSageUserName";

      /// <summary>
      /// Specifies the new LogonId after a user has been updated.
      /// </summary>
      public const string SecurityMtdNewLogonId = "NewLogonId";

      /// <summary>
      /// Specifies the old LogonId after a user has been updated.
      /// </summary>
      public const string SecurityMtdOldLogonId = "OldLogonId";

      /// <summary>
      /// Specifies the new logon domain after the user was updated
      /// </summary>
      public const string SecurityMtdNewDomain = "NewDomain";
      
      /// <summary>
      /// Specifies the old logon domain after the user was updated.
      /// </summary>
      public const string SecurityMtdOldDomain = "OldDomain";

      /// <summary>
      /// Specifies whether the user/role was deleted with Boolean values in string format.
      /// </summary>
      public const string SecurityMtdItemDeleted = "Deleted";

      /// <summary>
      /// Names the role affected by a security message; it pairs with the role events the same way
      /// SecurityMtdSageId pairs with the user events.
      /// </summary>
      public const string SecurityMtdRole = "SageRole";

      /// <summary>
      /// Sends a message to a Document Management Service to instruct it to process queued messages.
      /// </summary>
      public static void SendQueuedMessages()
      {
         // The descriptor carries no arguments; the method name alone tells the service to drain
         // its queue.
         MessageTypeDescriptor mtd = new MessageTypeDescriptor(DMMtdSendQueuedMessages);

         // When no service host message board can be obtained, the request is dropped silently
         // rather than raising an error.
         IMessageChannel msgBoard = ClientLocator.CreateServiceHostMessageBoard();
         if (msgBoard != null)
         {
            // The responses are not read, so failures on the service side are never seen by the
            // caller.
            msgBoard.SendMessage(mtd.Xml, null);
         }
      }

      /// <summary>
      /// Verifies that the data folder can be accessed by DM and that it has a valid SecuritySchema.xml file.
      /// This is done because users might change the default data folder in Document Management and 
      /// forget to create a corresponding DM data folder, i.e. this eliminates a logon error problem.
      /// </summary>
      /// <param name="dataFolder"></param>
      public static void VerifyDataFolder(string dataFolder)
      {
         // Rejects a null or empty folder before anything is sent, so the service never gets a
         // request with no folder.
         ArgumentValidator.ValidateNonEmptyString(dataFolder, "dataFolder", "DMMessageHelper.VerifyDataFolder");
         
         // Create the message - validate before using a Service Host
         MessageTypeDescriptor mtd = new MessageTypeDescriptor(DMMtdVerifyDataFolder);

         // Map the connection URL first then add it to the MTD
         string muncUrl = Sage.IO.PathUtils.UNCPathFromMappedFolder(dataFolder);
         // A null or empty UNC result is left as it is, and no escaping is applied to it.
         if (!string.IsNullOrEmpty(muncUrl))
         {
            muncUrl = Sage.Xml.XmlStringEscape.Escape(muncUrl);
         }

         // The value escaped above goes into the descriptor as it is.
         mtd[DMDataConnectionUrl] = muncUrl;

         // Add the originator machine name argument to the message 
         string getServiceWorkerMachineName = Environment.MachineName == null ? "" : Sage.Xml.XmlStringEscape.Escape(Environment.MachineName);
         // The machine name tells the service which computer started the request; a null name is
         // sent as an empty string.
         mtd[DMOriginatorMachineName] = getServiceWorkerMachineName;

         //Send syncronous message
         IMessageChannel msgBoard = ClientLocator.CreateServiceHostMessageBoard();
         // This call waits for the replies; unlike SendQueuedMessages, it does not check msgBoard
         // for null.
         MessageResponseCollection responses = new MessageResponseCollection(msgBoard.SendMessage(mtd.Xml, null));
         // Any error reply becomes an exception, which is how a missing or invalid data folder
         // reaches the caller.
         responses.ThrowExceptionIfErrorExists();
      }
      

      /// <summary>
      /// Adds Q reason to a message descriptor containing the message for SSI.
      /// </summary>
      /// <param name="xmlMsg">Xml string of existing MessageDescriptor</param>
      /// <param name="qReason">Q Reason string value</param>
      /// <returns>Doc with new Q attribut appended to root node</returns>
      public static string GetQueuedMtdWithQReason(string pwd, string xmlMsg, string qReason, string msgSource)
      {
         // All three strings must be non-empty; pwd is not checked here because the internal
         // method skips a null or empty password.
         ArgumentValidator.ValidateNonEmptyString(xmlMsg, "xmlMsg", "DMMessageHelper.GetQueuedMtdWithQReason");
         ArgumentValidator.ValidateNonEmptyString(qReason, "qReason", "DMMessageHelper.GetQueuedMtdWithQReason");
         ArgumentValidator.ValidateNonEmptyString(msgSource, "msgSource", "DMMessageHelper.GetQueuedMtdWithQReason");
         
         // The password is added under the DMPwd950 argument name only when it is non-empty.
         return InternalGetQueuedMtdWithQReason(pwd, xmlMsg, qReason, msgSource);
      }

      /// <summary>
      /// Adds Q reason to a message descriptor containing the message for SSI.
      /// </summary>
      /// <param name="xmlMsg">Xml string of existing MessageDescriptor</param>
      /// <param name="qReason">Q Reason string value</param>
      /// <returns>Doc with new Q attribut appended to root node</returns>
      public static string GetQueuedMtdWithQReason(string xmlMsg, string qReason, string msgSource)
      {
         // Same checks as the overload that takes a password; this form never adds a password
         // attribute.
         ArgumentValidator.ValidateNonEmptyString(xmlMsg, "xmlMsg", "DMMessageHelper.GetQueuedMtdWithQReason");
         ArgumentValidator.ValidateNonEmptyString(qReason, "qReason", "DMMessageHelper.GetQueuedMtdWithQReason");
         ArgumentValidator.ValidateNonEmptyString(msgSource, "msgSource", "DMMessageHelper.GetQueuedMtdWithQReason");

         // Passing null for pwd means no password attribute is written.
         return InternalGetQueuedMtdWithQReason(null, xmlMsg, qReason, msgSource);
      }
      
      /// <summary>
      /// To know if a message descriptor is for security changes to a user
      /// </summary>
      /// <param name="messageId">MessageId of the incoming message</param>
      /// <returns>Returns true if the incoming message is for security user.</returns>
      public static bool IsSecurityMessageForUser( string messageId)
      {
         // Only the user deleted and user updated event ids count; role events return false.
         return (messageId == SecurityTargetIdUserDeleted || messageId == SecurityTargetIdUserUpdated);
      }

      /// <summary>
      /// To know if a message descriptor is for security changes to a role
      /// </summary>
      /// <param name="messageId">MessageId of the incoming message</param>
      /// <returns>Returns true if the incoming message is for security role.</returns>
      public static bool IsSecurityMessageForRole(string messageId)
      {
         // Only the role deleted and role updated event ids count; user events return false.
         return (messageId == SecurityTargetIdRoleDeleted || messageId == SecurityTargetIdRoleUpdated);
      }

      /// <summary>
      /// Determines whether the message specifies that a user or a role has been deleted.
      /// </summary>
      /// <param name="messageId"></param>
      /// <returns></returns>
      public static bool IsSecurityMessageForUserOrRoleDeleted(string messageId)
      {
         // True for deletes of either kind, whether user or role; update events return false.
         return (
            messageId == SecurityTargetIdRoleDeleted || 
            messageId == SecurityTargetIdUserDeleted);
      }

      /// <summary>
      /// Determines whether we're interested in the message.
      /// </summary>
      /// <param name="messageId"></param>
      /// <returns></returns>
      public static bool IsSecurityMessageRelevantForDM(string messageId)
      {
         // Exactly the four user and role event ids count as relevant; any other id, including
         // null, returns false.
         return IsSecurityMessageForUser(messageId) || IsSecurityMessageForRole(messageId);
      }
      #region non-public functions.

      /// <summary>
      /// Adds Q reason to a message descriptor containing the message for SSI.
      /// </summary>
      /// <param name="xmlMsg">Xml string of existing MessageDescriptor</param>
      /// <param name="qReason">Q Reason string value</param>
      /// <returns>Xml of the message descriptor with the queue attributes added</returns>
      private static string InternalGetQueuedMtdWithQReason(string pwd, string xmlMsg, string qReason, string msgSource)
      {
         // Setting XmlResolver to null stops LoadXml from fetching external entities or DTDs named
         // in the incoming message.
         XmlDocument xmlDoc = new XmlDocument();
         xmlDoc.XmlResolver = null;
         try
         {
            xmlDoc.LoadXml(xmlMsg);
         }
         catch (XmlException e)
         {
            // Parse errors are wrapped in DMBaseException, so callers only need to catch the
            // module's own exception type.
            string error = string.Format(
               System.Threading.Thread.CurrentThread.CurrentCulture,
               Resources.DMCommon.msgCouldNotLoadXml,
               e.Message);

            throw new DMBaseException(error);
         }
         
         // Add new Q reason attribute.
         XmlDocumentBuilder documentBuilder = new XmlDocumentBuilder(xmlDoc);
         // The "//" search finds the first MessageTypeDescriptor element at any depth, not just at
         // the root.
         XmlNode rootNode = xmlDoc.SelectSingleNode("//MessageTypeDescriptor");
         if (rootNode == null)
         {
            throw new DMBaseException(Resources.DMCommon.msgCouldNotFindRootXml);
         }

         // The queue reason and source are written as attributes of the descriptor element, next
         // to the message's own arguments.
         documentBuilder.AddAttribute(rootNode, DMMessageQReason, qReason);
         documentBuilder.AddAttribute(rootNode, DMMessageQSource, msgSource);
         // A null or empty password adds no attribute at all, rather than an empty one.
         if ((null != pwd) && (0 < pwd.Length))
         {
            documentBuilder.AddAttribute(rootNode, DMPwd950, pwd);
         }

         // Return new Q version of message
         return xmlDoc.OuterXml;
      }
      #endregion
   }
}
