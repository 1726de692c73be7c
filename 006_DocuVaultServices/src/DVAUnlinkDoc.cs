/*
 * Unlinks documents from a vendor and invoice pair. DoUpdate checks the Vendor and Invoice fields
 * and queries the documents linked to the pair, using OldVendor and OldInvoice when they are
 * given. For each match, UnlinkDocument switches the document to the "History" or "Unlinked" type
 * and rewrites its vendor and invoice indexes. Each change is then logged to history, with
 * impersonation ended for the log and begun again afterwards.
 */
using System;

using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMItems;
using VelraZo.DMItemLists;
using VelraZo.CypressDVAAdapters;


namespace DocuVaultServices
{
    class DVAUnlinkDoc : IDVAUpdate
    {
        /// <summary>
        /// Implements IDVAUpdate interface
        /// </summary>
        public string DoUpdate(STO.LinkedSourceCodeFiles.DVImpersonator impersonator, CypressDvaAdapterDocuments adapter, Sage.Messaging.MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed)
        {
            //Read data from message
            string oldVendorId = (reader["Vendor"] != null) ? reader["Vendor"] : "";
            string invoiceId = (reader["Invoice"] != null) ? reader["Invoice"] : "";
            string strOperatorID = (reader["Operator"] != null) ? reader["Operator"] : "";
            string strUserID = (reader["UserID"] != null) ? reader["UserID"] : "";
            string strMethodName = (reader["MethodName"] != null) ? reader["MethodName"] : "";
            string strInHistory = string.Empty;

            // The chosen word is later looked up as a document type description in UnlinkDocument;
            // it has to match a configured type or the unlink throws.
            if (strMethodName == "MoveToHistory")
            {
                strInHistory = "History";
            }
            else
            {
                strInHistory = "Unlinked";
            }

            if (string.IsNullOrEmpty(oldVendorId))
            {
                string redErrMsg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.msgInvalidInputParamX, "Vendor");
                return new Sage.Messaging.ErrorResponse(reader.MessageId, new MessageTargetException(redErrMsg)).Xml;
            }

            if (string.IsNullOrEmpty(invoiceId))
            {
                string redErrMsg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.msgInvalidInputParamX, "Invoice");
                return new Sage.Messaging.ErrorResponse(reader.MessageId, new MessageTargetException(redErrMsg)).Xml;
            }

            // Only MessageTargetException is caught below; other exception types thrown in this
            // block propagate out of DoUpdate.
            try
            {
                string vendorIdVal = GetVendorOrInvoiceIdToLookup(reader, "OldVendor", oldVendorId);
                string invoiceIdVal = GetVendorOrInvoiceIdToLookup(reader, "OldInvoice", invoiceId);
                // The lookup values come from GetVendorOrInvoiceIdToLookup, so the query can use
                // the old pair while the not-found message below reports the new one.
                string query = DMXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDataFolder(vendorIdVal, invoiceIdVal);
                DMQueryResultsCollection results = adapter.DoQuery(query, CypressDocType.Document, configMed.IndexList);

                if (results == null || results.Count < 1)
                {
                    string strMessage = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, 
                        Resources.msgDocOrBatchNotFoundForInvoice,
                        oldVendorId,invoiceId);
                    return new Sage.Messaging.ErrorResponse(reader.MessageId, new MessageTargetException(strMessage)).Xml;
                }

                foreach (CypressDocId cypDocId in results)
                {
                    // The message's Vendor and Invoice values are the ones written to the
                    // document.
                    UnlinkDocument(adapter, cypDocId, oldVendorId, invoiceId, strInHistory, configMed);

                    //Log to history
                    try
                    {
                        // Impersonation is ended for the history read and log, and the finally
                        // block begins it again even if logging throws, before the next document
                        // is unlinked.
                        impersonator.End();
                        // Indexes are read after UnlinkDocument so the log records the values the
                        // document now holds.
                        DMIndexesCollection docIdxs = adapter.GetIndexes(cypDocId);
                        DMLogHelper.LogEvent(strMethodName, strOperatorID, strUserID, docIdxs, configMed.IndexList);
                    }
                    finally
                    {
                        impersonator.Begin();
                    }
                }
            }
            catch (MessageTargetException mtEx)
            {
                return new Sage.Messaging.ErrorResponse(reader.MessageId, mtEx).Xml;
            }

            return new Sage.Messaging.SuccessResponse().Xml;
        }

        /// <summary>
        /// Returns the message's old field when it has a value, else the new one; with OldVendor
        /// "V1" and Vendor "V2" the lookup uses "V1".
        /// </summary>
        private static string GetVendorOrInvoiceIdToLookup(Sage.Messaging.MessageTypeDescriptorReader reader, string oldFieldId, string newFieldIdVal)
        {
            if (!String.IsNullOrEmpty(reader[oldFieldId]))
            {
                return reader[oldFieldId];
            }

            return newFieldIdVal;
        }

        /// <summary>
        /// Unlink a specific doc associated with an invoice
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="cypDocId"></param>
        /// <param name="newVendorId"></param>
        /// <param name="newInvoiceId"></param>
        /// <param name="docTypeDescription"></param>
        /// <param name="configMed"></param>
        private static void UnlinkDocument(CypressDvaAdapterDocuments adapter, CypressDocId cypDocId
            , string newVendorId, string newInvoiceId, string docTypeDescription, ConfigurationMediatorLight configMed)
        {
            // The document's current type is resolved from its stored indexes and the target type
            // from the description; if either is missing, DMBaseException is thrown.
            DMIndexesCollection idxs = adapter.GetIndexes(cypDocId);

            DocumentType currDocType = DMDocumentHelper.GetDocTypeFromIndexes(idxs, configMed.DocumentTypeList);
            DocumentType newDocType = configMed.DocumentTypeList.FindFromDescription(docTypeDescription);

            if (currDocType == null || newDocType == null)
            {
                throw new DMBaseException(Resources.msgCouldNotGetDocType);
            }

            // GetIndexesAfterUnlink builds the index set for the new type from the current one,
            // and vendor and invoice are then overwritten with the values passed in.
            DMIndexesCollection idxsTo = DMDocumentHelper.GetIndexesAfterUnlink(true,currDocType,newDocType, idxs);

            idxsTo["TS_AP_Vendor"] = newVendorId;
            idxsTo["TS_DM_InvoiceNumber"] = newInvoiceId;

            //Clear the current link and set the new doct type indexes
            adapter.ClearAllIndexes(cypDocId, idxs);
            adapter.SetIndexes(cypDocId, idxsTo);
        }
    }
}
