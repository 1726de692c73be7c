/*
 * Refreshes the AP invoice indexes on every document linked to a vendor and invoice pair. DoUpdate
 * validates the message and fetches the TS_APInvoice document type. It then loads the invoice
 * DataSet from the XML in msgArg and the schema in the message, converts it to an index
 * collection, finds the matching documents and merges the new values into each one. Helpers signal
 * message problems with MessageTargetException, and only that exception type is turned into an
 * error response.
 */
using System;
using System.Data;
using System.Xml;
using System.Xml.Schema;

using VelraZo.DMCommon;
using VelraZo.DMItems;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMItemLists;
using VelraZo.CypressDVAAdapters;


using Sage.Xml;

namespace DocuVaultServices
{
	/// <summary>
	/// Summary description for DVAUpdateDoc.
	/// </summary>
    class DVAUpdateDoc : IDVAUpdate
    {
        #region IDVAUpdate Members

        public string DoUpdate(STO.LinkedSourceCodeFiles.DVImpersonator impersonator, CypressDvaAdapterDocuments adapter, Sage.Messaging.MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed)
        {

            //Read data from message
            string vendorIdNew = (reader["Vendor"] != null) ? reader["Vendor"] : "";
            string invoiceIdNew = (reader["Invoice"] != null) ? reader["Invoice"] : "";
            string oldVendorID = (reader["OldVendor"] != null) ? reader["OldVendor"] : "";
            string oldInvoiceID = (reader["OldInvoice"] != null) ? reader["OldInvoice"] : "";
            // A null msgArg becomes an empty string, which ValidateRequiredParams then rejects.
            string xmlInoviceDataSet = (msgArg == null) ? "" : msgArg.ToString(); 
            string xmlInvoiceDataSetSchema = (reader["InvoiceDataSetSchema"] != null) ? reader["InvoiceDataSetSchema"] : "";

            try
            {
                // Validation runs first, so the document type, XML and query steps only see
                // non-empty inputs.
                ValidateRequiredParams(vendorIdNew, invoiceIdNew, xmlInoviceDataSet, xmlInvoiceDataSetSchema);

                //Get the dminv doc type first
                DocumentType apDocType = GetAPDocType(configMed);

                //Convert the xml data into a table
                DataSet apData = GetAPDataSetFromXml(xmlInoviceDataSet, xmlInvoiceDataSetSchema);

                //Builds the DMDocumentIndexes that corresponds to the DataSet using the active doctype indexes
                DMIndexesCollection apIdxsUpdated = GetDMIndexesForAPDataSet(apData, apDocType, vendorIdNew, invoiceIdNew);

                // look up docs for old and new vendor and invoice combos
                DMQueryResultsCollection cypIds = GetDMDocumentsForInvoice(adapter, configMed.IndexList, oldVendorID, oldInvoiceID, vendorIdNew, invoiceIdNew);

                // update items
                UpdateDV(adapter, apDocType.ActiveIndexes, cypIds, apIdxsUpdated);
            }
            catch (MessageTargetException mtEx)
            {
                // The exception's message becomes the error response for this message's id.
                return new Sage.Messaging.ErrorResponse(reader.MessageId, mtEx).Xml;
            }
            return new Sage.Messaging.SuccessResponse().Xml;
        }


        private static DMIndexesCollection GetDMIndexesForAPDataSet(DataSet apData, DocumentType apDocType, string vendorIdNew, string invoiceIdNew)
        {
            // A null result from the conversion is reported as an error naming the new vendor and
            // invoice.
            DMIndexesCollection apIdxsUpdated = EntityHelperBase.GetDMIndexesForTSData(apData, apDocType);
            if (apIdxsUpdated == null)
            {
                string strMessage = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.msgCouldNotGetAPData,
                    vendorIdNew, invoiceIdNew);

                throw new MessageTargetException(strMessage);
            }
            return apIdxsUpdated;
        }



        /// <summary>
        /// Update DV for each doc listed
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="activeIdxs"></param>
        /// <param name="qryResults"></param>
        /// <param name="idxsUpdated"></param>

        private static void UpdateDV(CypressDvaAdapterDocuments adapter
            , ActiveIndexListCollection activeIdxs, DMQueryResultsCollection qryResults, DMIndexesCollection idxsUpdated)
        {
            // Documents are merged one at a time; an exception on one stops the loop and leaves
            // the remaining documents unchanged.
            foreach (CypressDocId cypDocId in qryResults)
            {
                MergeIndexes(adapter, cypDocId, activeIdxs, idxsUpdated);
            }
        }

        /// <summary>
        /// Reads the document's stored indexes, clears them all from the store, strips linked
        /// indexes from the in-memory copy, and writes idxsUpdated merged with what remains of that
        /// copy. A document whose indexes come back null is left untouched.
        /// </summary>
        public static void MergeIndexes(CypressDvaAdapterDocuments adapter,
            CypressDocId cypDocId,
            ActiveIndexListCollection activeIdxs,
            DMIndexesCollection idxsUpdated)
        {
            // load indexes from DV
            DMIndexesCollection idxso = adapter.GetIndexes(cypDocId);
            if (idxso != null)
            {
                adapter.ClearAllIndexes(cypDocId, idxso);
                // ClearLinkedIndexes runs after the store is cleared, so it changes only the local
                // copy used for the merge, not the document directly.
                DMDocumentHelper.ClearLinkedIndexes(idxso, activeIdxs);

                DMIndexesCollection idxsMerged = idxsUpdated.Merge(idxso);

                // commit the changes
                adapter.SetIndexes(cypDocId, idxsMerged);
            }
        }

        private static DMQueryResultsCollection GetDMDocumentsForInvoice(CypressDvaAdapterDocuments adapter
            , IndexList idxList, string oldVendorID, string oldInvoiceID, string vendorIdNew, string invoiceIdNew)
        {
            DMQueryResultsCollection cypIds = null;

            // booOldVendIsEmpty and booOldInvoiceIsEmpty are true when the old value is present,
            // and each old value is used only then. For example, OldVendor empty, Vendor "V2",
            // OldInvoice "I1" and Invoice "I2" queries for "V2" and "I1".
            bool booOldVendIsEmpty = !(string.IsNullOrEmpty(oldVendorID));
            bool booOldInvoiceIsEmpty = !(string.IsNullOrEmpty(oldInvoiceID));

            string strOrigVendorID = (booOldVendIsEmpty) ? oldVendorID : vendorIdNew;
            string strOrigInvoiceID = (booOldInvoiceIsEmpty) ? oldInvoiceID : invoiceIdNew;

            cypIds = GetDocsForVendorAndInvoice(strOrigVendorID,strOrigInvoiceID,adapter,idxList);

            // No match, or a null result, throws MessageTargetException naming the pair that was
            // searched.
            if (cypIds == null || cypIds.Count < 1)
            {
                string strMessage = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                    Resources.msgDocOrBatchNotFoundForInvoice,
                    strOrigVendorID, strOrigInvoiceID);
                throw new MessageTargetException(strMessage);
            }

            return cypIds;
        }


        /// <summary>
        /// Validate paramters
        /// </summary>
        /// <param name="vendorIdNew"></param>
        /// <param name="invoiceIdNew"></param>
        /// <param name="xmlInoviceDataSet"></param>
        /// <param name="xmlInvoiceDataSetSchema"></param>
        private static void ValidateRequiredParams(string vendorIdNew, string invoiceIdNew, string xmlInoviceDataSet, string xmlInvoiceDataSetSchema)
        {
            // Each failed check overwrites strErrMsg, so only the last missing field is reported:
            // with Vendor and InvoiceDataSetSchema both empty, the message names
            // InvoiceDataSetSchema.
            string strErrMsg = "";

            if (string.IsNullOrEmpty(vendorIdNew))
            {
                strErrMsg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                    Resources.msgInvalidInputParamX,
                    "Vendor");
            }

            if (string.IsNullOrEmpty(invoiceIdNew))
            {
                strErrMsg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                    Resources.msgInvalidInputParamX,
                    "Invoice");
            }

            if (string.IsNullOrEmpty(xmlInoviceDataSet))
            {
                strErrMsg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                    Resources.msgInvalidInputParamX,
                    "InvoiceDataSet");
            }

            if (string.IsNullOrEmpty(xmlInvoiceDataSetSchema))
            {
                strErrMsg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                    Resources.msgInvalidInputParamX,
                    "InvoiceDataSetSchema");
            }

            if (!String.IsNullOrEmpty(strErrMsg))
            {
                throw new MessageTargetException(strErrMsg);
            }
        }

        private static DataSet GetAPDataSetFromXml(string xmlInoviceDataSet, string xmlInvoiceDataSetSchema)
        {
            // Returns null on empty input, though DoUpdate has already rejected empty values
            // before calling it.
            if (string.IsNullOrEmpty(xmlInoviceDataSet) || string.IsNullOrEmpty(xmlInvoiceDataSetSchema))
            {
                return null;
            }

            DataSet apData = new DataSet();

            //Get the locale
            apData.Locale = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Only the schema is unescaped; the data XML is read as given.
            string invDataSetSchema = Sage.Xml.XmlStringEscape.UnEscape(xmlInvoiceDataSetSchema);

            // load xml and schema into XmlDocument and Dataset correspondingly
            XmlTextReader invoiceDataReader = new XmlTextReader(xmlInoviceDataSet, XmlNodeType.Document, null);
            invoiceDataReader.XmlResolver = null;
            XmlTextReader invoiceSchemaReader = new XmlTextReader(invDataSetSchema, XmlNodeType.Document, null);
            invoiceSchemaReader.XmlResolver = null;
            try
            {
                // The schema is read before the data so the tables and column types exist when the
                // rows load; a failure in either is rethrown as a MessageTargetException carrying
                // the original message.
                apData.ReadXmlSchema(invoiceSchemaReader);
                apData.ReadXml(invoiceDataReader);
            }
            catch (Exception exc)
            {
                string strMessage = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.msgCouldNotLoadXml,
                exc.Message);
                throw new MessageTargetException(strMessage);
            }
            return apData;
        }

        /// <summary>
        /// Performs a search to get the DM Docs that match the incoming vendorID and invoiceID
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="invoiceId"></param>
        /// <param name="adapter"></param>
        /// <param name="idxList"></param>
        /// <returns></returns>
        private static DMQueryResultsCollection GetDocsForVendorAndInvoice(string vendorId, string invoiceId
            , CypressDvaAdapterDocuments adapter, IndexList idxList)
        {
            // The unlink handler uses the same query helper, so both look up documents for a
            // vendor and invoice pair the same way.
            string query = DMXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDataFolder(vendorId, invoiceId);
            return adapter.DoQuery(query, CypressDocType.Document, idxList);
        }

        /// <summary>
        /// Looks up the TS_APInvoice type in the configured document type list and throws
        /// DMBaseException when the list or the type is missing.
        /// </summary>
        public static DocumentType GetAPDocType(ConfigurationMediator configMed)
        {
            DocumentTypeList docTypes = configMed.DocumentTypeList;
            if (docTypes == null)
            {
                throw new DMBaseException(Resources.msgCouldNotGetDocTypeList);
            }

            DocumentType apDocType = docTypes.DocTypeCollection["TS_APInvoice"];
            if (apDocType == null)
            {
                throw new DMBaseException(Resources.msgCouldNotGetAPDocType);
            }

            return apDocType;
        }

        #endregion
    }
}
