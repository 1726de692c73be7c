/*
 * Captures a file into DocuVault, indexes it and stamps it, then answers with success or error
 * response XML. SendFileToDV checks the file and has GetRoleNameAndIndexes parse the index XML
 * from msgArg into instance fields. It then captures the file, and ApplyIndexes sets the collected
 * indexes and applies the received and coding stamps through ApplyStamp. The instance fields carry
 * the document type, company and job-cost values between these steps, so GetRoleNameAndIndexes
 * must run before ApplyIndexes for the same message. A file flagged as shared is deleted
 * afterwards, whether or not the steps succeeded.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

using Sage.Diagnostics;
using Sage.Messaging;
using Sage.Xml;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using VelraZo.DMBusiness;
using STO.LinkedSourceCodeFiles;
using VelraZo.DMItems;
using VelraZo.DMItemLists;
using VelraZo.DMIndex;

namespace DocuVaultServices
{
    internal class DVASendFileToDV : IDVAUpdate
    {
        /// <summary>
        /// Index names and Cypress values collected from the message. Replaced at the start of each
        /// GetRoleNameAndIndexes call and written to the document in ApplyIndexes.
        /// </summary>
        private DMIndexesCollection IdxsToSet = new DMIndexesCollection();
        /// <summary>
        /// Document type id taken from the CP_DM_TYPE index. The capture uses it as the type name,
        /// and ApplyIndexes uses it to find the type's stamp ids and active indexes.
        /// </summary>
        private string docTypeName = string.Empty;
        /// <summary>
        /// Company and job-cost values copied onto the StampGenerator. Unlike IdxsToSet and
        /// docTypeName they are not cleared for each message, so a reused instance keeps an earlier
        /// message's values when the new XML lacks those indexes.
        /// </summary>
        private string companyName = string.Empty;
        private string idxJCJob = string.Empty;
        private string idxJCExtra = string.Empty;
        private string idxJCCostCode = string.Empty;
        private string idxJCCommitment = string.Empty;
        private string idxJCCategory = string.Empty;
        #region IDVAUpdate Members

        public string DoUpdate(DVImpersonator impersonator, CypressDvaAdapterDocuments adapter,
            MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed)
        {

            // msgArg.ToString() runs before any try block, so a null msgArg throws
            // NullReferenceException to DoUpdate's caller.
            string retVal = SendFileToDV(adapter, reader, msgArg.ToString(), configMed, impersonator);

            return retVal;
        }
        #endregion

        /// <summary>
        /// SendFileToDocuVault
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="msgArg"></param>
        /// <returns></returns>
        private String SendFileToDV(CypressDvaAdapterDocuments adapter, MessageTypeDescriptorReader reader, string msgArg,
            ConfigurationMediator configMed, DVImpersonator impersonator)
        {
            string retVal = string.Empty;
            bool isSucceed = false;
            int cypDocId = 0;
            string filePath = string.Empty;
            string fileIsInUserTemp = string.Empty;
            try
            {
                string retentionPeriod = reader["RetentionPeriod"] != null ? reader["RetentionPeriod"] : "";
                string creator = reader["Creator"] != null ? reader["Creator"] : "";
                // FileName arrives escaped and is unescaped here. The title keeps only the
                // file-name part, so "C:\scan\inv1.pdf" gives "inv1.pdf".
                filePath = reader["FileName"] != null ? Sage.Xml.XmlStringEscape.UnEscape(reader["FileName"]) : "";
                // Only the exact lowercase text "true" triggers the delete in finally. "True" does
                // not, because string.Equals compares ordinally.
                fileIsInUserTemp = reader["FileSharedInDV"] != null ? reader["FileSharedInDV"] : "";
                string titleName = System.IO.Path.GetFileName(filePath);

                Trace.WriteLine("DocuVaultServices::SendFileToDocuVault - source file path is..." + filePath);

                
                #region -------- Checks to see if file exists -------
                // Returning here still runs the finally block, but the delete there is skipped
                // because the file does not exist.
                if (!System.IO.File.Exists(filePath))
                {
                    isSucceed = false;
                    retVal = string.Format(Resources.msgFileDoesNotExist, filePath);
                    EventLogger.WriteMessage(Resources.strApplicationTitle, retVal, MessageType.Error);
                    return new ErrorResponse("SendFileToDV",
                        new MessageTargetException(string.Format(Resources.msgCaptureFileToDVFailed, retVal))).Xml;

                }
                #endregion -------------------------------------

                CypressDocId doc = new CypressDocId(); //doc Id continer came back from DV

                #region -------- Get RoleName and Indexes -----------
                // Fills IdxsToSet, docTypeName and the company and job fields. The returned XML is
                // not inspected, so failures reach this method only as exceptions, which the
                // catches below handle.
                GetRoleNameAndIndexes(msgArg, adapter, configMed, titleName);
                #endregion ---------------------------------------

                #region ------------- Sends file to DocuVault ------------------
                // retentionPeriod must parse as an integer. An empty or non-numeric value makes
                // Convert.ToInt32 throw before any capture, and the general catch turns that into
                // an error response.
                cypDocId = adapter.CaptureFileToDV(filePath, creator, docTypeName, Convert.ToInt32(retentionPeriod), 1);

                // A result of -1 marks a failed capture. The error is logged and returned without
                // indexing.
                if (cypDocId == -1)
                {
                    retVal = string.Format(Resources.msgInvalidDocId, filePath);
                    isSucceed = false;
                    EventLogger.WriteMessage(Resources.strApplicationTitle, retVal, MessageType.Error);

                    return new ErrorResponse("SendFileToDV",
                        new MessageTargetException(retVal)).Xml;
                }

                doc.Id = cypDocId;
                isSucceed = true;

                #region ------- Apply Indexs -------
                // Runs only after a successful capture. An exception from indexing or stamping
                // falls into the catches below, while the captured document stays in DocuVault.
                ApplyIndexes(adapter, configMed, doc, IdxsToSet);
                #endregion ------------------------
                #endregion -------------------------------------------------
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                isSucceed = false;
                retVal = e.Message;
                // The logged id is 0 when the capture never returned, and it is the captured id
                // when indexing or stamping failed.
                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "{0}. {1} {2}", retVal, Resources.msgDDOCID, cypDocId.ToString());
                EventLogger.WriteMessage(Resources.strApplicationTitle, message, MessageType.Error);
            }
            catch (Exception e)
            {
                isSucceed = false;
                retVal = e.Message;
                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "{0}. {1} {2}",
                    e.Message, Resources.msgDDOCID, cypDocId.ToString());
                EventLogger.WriteMessage(Resources.strApplicationTitle, message, MessageType.Error);

            }
            finally
            {
                if (fileIsInUserTemp.Equals("true") && File.Exists(filePath))
                {
                    // Clearing the attributes first lets File.Delete remove a read-only file,
                    // which it would otherwise refuse. This runs on success and on failure alike.
                    File.SetAttributes(filePath, FileAttributes.Normal);
                    File.Delete(filePath);
                }
            }

            if (!isSucceed)
            {
                return new ErrorResponse("SendFileToDV",
                    new MessageTargetException(retVal)).Xml;
            }

            return new SuccessResponse().Xml;
        }

		/// <summary>
		/// Applies a stamp to the document.
		/// </summary>
		/// <param name="adapter">CypressDvaAdapterDocuments</param>
		/// <param name="DdocId">IdTable</param>
		/// <param name="stampId"></param>
		/// <param name="stampType"></param>
        /// <param name="dateReceived"></param>
		/// <returns></returns>
        private string ApplyStamp(CypressDvaAdapterDocuments adapter, int DdocId, ConfigurationMediator configMed,
            string stampId, StampTypes stampType, object dateReceived)
        {
            string retVal = string.Empty;
            bool isSucceed = false;

            try
            {
                // Each stamp gets a new DocumentManager with freshly loaded settings.
                DocumentManager dm = _GetDocMgr(configMed, stampId);
                StampGenerator stampGenerator = new StampGenerator(dm);

                // The job-cost values from the last parsed message are copied onto the generator
                // for this stamp and cleared again after SetStamp.
                stampGenerator.JCCategory = idxJCCategory;
                stampGenerator.JCCommitment = idxJCCommitment;
                stampGenerator.JCCostCode = idxJCCostCode;
                stampGenerator.JCExtra = idxJCExtra;
                stampGenerator.JCJob = idxJCJob;
                byte[] stampData;
                // Received stamps carry the receipt date and the company name. Coding stamps get a
                // null date and an empty company.
                if (stampType == StampTypes.Received)
                {
                    stampData =
                        stampGenerator.GenerateStamp(stampId, true, dateReceived, companyName);
                }
                else
                {
                    //code stamp always generate current time. (not client date time)


                    stampData =
                        stampGenerator.GenerateStamp(stampId, true, null, string.Empty);
                }
                // The stamp is sent with an empty property block, standard transparency and
                // offsets 0,0.
                byte[] propertyData = new byte[0];
                //SetIndexes should be called BEFORE SetStamps. If there are any because the stamp can cause overwrite?
                adapter.SetStamp(DdocId, stampType, TransparencyVals.StandardLevel, 0, 0, stampData, propertyData);

                stampGenerator.JCCategory = "";
                stampGenerator.JCCommitment = "";
                stampGenerator.JCCostCode = "";
                stampGenerator.JCExtra = "";
                stampGenerator.JCJob = "";

                isSucceed = true;
            }
            catch (Exception e)
            {
                isSucceed = false;
                retVal = e.Message;
            }

            // Errors come back as XML rather than as exceptions. ApplyIndexes wraps the result in
            // MessageResponseCollection and calls ThrowExceptionIfErrorExists to turn it back into
            // an exception.
            if (!isSucceed)
            {
                return new ErrorResponse("SendFileToDV",
                    new MessageTargetException(retVal)).Xml;
            }

            return new SuccessResponse().Xml;
        }

        /// <summary>
        /// _s the get doc mgr.
        /// </summary>
        /// <param name="configMed"></param>
        /// <param name="stampId">The stamp id.</param>
        /// <returns></returns>
        private DocumentManager _GetDocMgr(ConfigurationMediator configMed, string StampId)
        {
            DocumentManager dm = DocumentManager.Make();
            dm.Settings = configMed;
            // Load runs on every call, so each stamp reads the configuration again.
            dm.Settings.Load();
            return dm;
        }
        /// <summary>
        /// Sets the received stamp idx based on stamp type.
        /// </summary>
        /// <param name="idxs"></param>
        /// <param name="stampType"></param>
        /// <param name="stampId"></param>
        /// <returns></returns>
        private string SetStampIndex(DMIndexesCollection idxs, StampTypes stampType, string stampId)
        {
            // Writes stampId under the index name mapped to the stamp type, replacing any value
            // already there. A null collection is left untouched, and the id is returned in either
            // case.
            string stampIndexName = DMDocumentHelper.GetIndexNameForStampType(stampType);

            if (idxs != null)
            {
                //set stampid
                idxs[stampIndexName] = stampId;
            }

            return stampId;
        }
        /// <summary>
        /// Apply indexes for the current document.
        // 	*	AdapterAccess should be properly configured for the document.
        // 	*	TS_DM_DateReceived and codingstamp indexes are also supplied from received and code stamp ids configured for current document type.
        // 	*	The user supplied value are TS_DM_Description, TS_DM_Creator and TS_AR_BATCH
        /// </summary>
        /// <param name="cypDocId"></param>
        /// <param name="idxs"></param>
        public void ApplyIndexes(CypressDvaAdapterDocuments adapter, ConfigurationMediator configMed, CypressDocId cypDocId, DMIndexesCollection idxs)
        {
            try
            {
                CultureInfo enUs = CultureInfo.CreateSpecificCulture("en-US");

                DocumentTypeList docTypeList = configMed.DocumentTypeList;
                // docTypeName must already be set by GetRoleNameAndIndexes, because this lookup
                // uses the CP_DM_TYPE value from the message.
                DocumentType docType = docTypeList.DocTypeCollection[docTypeName];
                string receivedStampId = docType.ReceivedStampId;
                string codingStampId = docType.CodingStampId;
                string rcvdDate = string.Empty;
                string dateReceived = "";
                if (!string.IsNullOrEmpty(receivedStampId))
                {
                    DateTime currentTime = DateTime.Now;
                    // Today's date at midnight becomes an OLE Automation date, which
                    // CypressTypeConverter formats and converts back to a Cypress date string.
                    // That string is parsed with the invariant culture into the double stored as
                    // TS_DM_DateReceived. The same string is later passed to the received stamp.
                    rcvdDate = CypressTypeConverter.GetFormattedDateFromCypressDate(currentTime.Date.ToOADate());
                    string stampTypeIndexName = DMDocumentHelper.GetIndexNameForStampType(StampTypes.Received);
                    dateReceived = CypressTypeConverter.GetCypressDate(rcvdDate);
                    double d = Convert.ToDouble(dateReceived, CultureInfo.InvariantCulture);

                    idxs.Add("TS_DM_DateReceived", d);
                    idxs.Add(stampTypeIndexName, receivedStampId);
                }

                if (!string.IsNullOrEmpty(codingStampId))
                {
                    string stampTypeIndexName = DMDocumentHelper.GetIndexNameForStampType(StampTypes.Coding);
                    idxs.Add(stampTypeIndexName, codingStampId);
                }

                // Only active indexes whose display type is Hide get defaults, and only when idxs
                // holds no key with that id. Each default is the index's Cypress value for empty
                // input under en-US.
                bool keyExists = false;
                //set up default value for activeIndexes that are not defined yet.
                foreach (ActiveIndex activeIndex in docType.ActiveIndexes)
                {
                    Index index = configMed.IndexList[activeIndex.IndexId];
                    if (index.DisplayType == Index.IndexDisplayType.Hide)
                    {
                        keyExists = false;
                        foreach (string key in idxs.Keys)
                        {
                            // TS_DM_DateReceived counts as present whenever idxs holds at least
                            // one key, so in that case it never receives a default.
                            if (activeIndex.IndexId.Equals(key) || activeIndex.IndexId.Equals("TS_DM_DateReceived"))
                            {
                                keyExists = true;
                                break;
                            }
                        }
                        if (!keyExists)
                        {
                            idxs.Add(activeIndex.IndexId, index.ParseToCypressValue("", enUs));
                        }
                    }
                }

                if (idxs != null)
                {
                    // All indexes are written in one call, after the capture and before any stamp.
                    adapter.SetIndexes(cypDocId, idxs);
                }

                DMIndexesCollection resetCoDocs = new DMIndexesCollection();

                if (!string.IsNullOrEmpty(receivedStampId))
                {
                    // The received stamp is applied before the coding stamp. An error from either
                    // becomes an exception, which the catch below logs and rethrows.
                    new MessageResponseCollection(ApplyStamp(adapter, cypDocId.Id, configMed, receivedStampId, StampTypes.Received, dateReceived)).ThrowExceptionIfErrorExists();
                }

                if (!string.IsNullOrEmpty(codingStampId))
                {
                    new MessageResponseCollection(ApplyStamp(adapter, cypDocId.Id, configMed, codingStampId, StampTypes.Coding, dateReceived)).ThrowExceptionIfErrorExists();
                }
            }
            catch (Exception ex)
            {
                string exMsg = ex.Message;

                EventLogger.WriteMessage("SendFileToDV::ApplyIndexes", exMsg, MessageType.Error);
                // The rethrow keeps the original exception and its stack after logging, so
                // SendFileToDV's catch builds the error response.
                throw;
            }
        }
        /// <summary>
        /// For now we only need the index name/value. Steps:
        ///		* Obtain indexes from the DM XML description.
        /// </summary>
        /// <param name="xmldesc"></param>
        /// <returns></returns>
        private string GetRoleNameAndIndexes(string xmldesc, CypressDvaAdapterDocuments adapter, ConfigurationMediator configMed, string fileName)
        {

            DMIndexesCollection idxs = new DMIndexesCollection();
            string idxName = string.Empty;
            string idxValue = string.Empty;
            string retVal = string.Empty;
            string status = string.Empty;
            string value = string.Empty;
            DMIndexesCollection idxsGetFromDMXml = new DMIndexesCollection();
            bool isSucceed = false;

            try
            {
                //parse xml to get index xml part.
                System.Xml.XmlTextReader messageSR = new XmlTextReader(xmldesc, XmlNodeType.Element, (System.Xml.XmlParserContext)null);
                XPathDocument doc = new XPathDocument(messageSR);
                XPathNavigator navigator = doc.CreateNavigator();
                // msgArg is parsed as an element fragment rather than a full document. Index
                // elements are matched under any Indexes element and read through their Name and
                // Value attributes.
                System.Xml.XPath.XPathNodeIterator nodeIter = navigator.Select("//Indexes/Index");
                int count = nodeIter.Count;

                // Reset on each call so that an earlier message's indexes and document type do not
                // carry over.
                IdxsToSet = new DMIndexesCollection();
                docTypeName = string.Empty;

                DocumentTypeList docTypeList = configMed.DocumentTypeList;
                CultureInfo enUs = CultureInfo.CreateSpecificCulture("en-US");

                while (nodeIter.MoveNext())
                {
                    idxName = nodeIter.Current.GetAttribute("Name", "");
                    idxValue = nodeIter.Current.GetAttribute("Value", "");

                    Index idx = configMed.IndexList[idxName];
                    // When the IndexList lookup yields null, the name is skipped and its value is
                    // neither stored nor parsed.
                    if (idx != null)
                    {
                        // CP_DM_TYPE keeps the raw value as the document type id but stores the
                        // type's description as the index value. A value "INV" sets docTypeName to
                        // "INV", and the index holds that type's Description.
                        if (idxName.Equals("CP_DM_TYPE"))
                        {
                            docTypeName = idxValue;

                            //get teh displayName instead of CP_DM_TYPE value.
                            DocumentType docType = docTypeList.DocTypeCollection[idxValue];
                            idxValue = docType.Description;
                        }

                        if (idxName.Equals("TS_Company"))
                        {
                            companyName = idxValue;
                        }

                        if (idxName.Equals("TS_JC_Job"))
                        {
                            idxJCJob = idxValue;
                        }
                        if (idxName.Equals("TS_JC_Extra"))
                        {
                            idxJCExtra = idxValue;
                        }
                        if (idxName.Equals("TS_JC_CostCode"))
                        {
                            idxJCCostCode = idxValue;
                        }
                        if (idxName.Equals("TS_JC_Category"))
                        {
                            idxJCCategory = idxValue;
                        }
                        if (idxName.Equals("TS_JC_Commitment"))
                        {
                            idxJCCommitment = idxValue;
                        }
                        // Every value is parsed with en-US rules, so dates and numbers in the
                        // message must follow that culture's format.
                        IdxsToSet.Add(
                           idxName,
                           idx.ParseToCypressValue(idxValue, enUs));

                    }
                }
                // The title is always the source file name with its extension, added after all
                // indexes from the message.
                IdxsToSet.Add("TS_DM_Title", fileName);
                messageSR.Close();

                isSucceed = false;
            }
            catch (Exception ex)
            {
                retVal = ex.Message;

                EventLogger.WriteMessage("SendFileToDV::GetIndexes", retVal, MessageType.Error);
                isSucceed = false;
                // Rethrown after logging, so the error response below is not built in that case.
                throw;
            }

            if (!isSucceed)
            {
                return new ErrorResponse("SendFileToDV::GetIndexes",
                    new MessageTargetException(retVal)).Xml;
            }

            return new SuccessResponse().Xml;
        }
    }
}
