using System;
using System.Collections.Generic;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMItemLists;

namespace VelraZo.DMBusiness
{
    /// <summary>Index-value rules shared by the documents on the client (DMDocument) and the server (006).</summary>
    public static class DMDocumentHelper
    {
        /// <summary>The index that holds the stamp id of a stamp type.</summary>
        public static string GetIndexNameForStampType(StampTypes stampType)
        {
            switch (stampType)
            {
                case StampTypes.Received: return DMIndexNames.IndexDMReceivedStamp;
                case StampTypes.Coding: return DMIndexNames.IndexDMCodingStamp;
                case StampTypes.Reviewed: return DMIndexNames.IndexDMReviewedStamp;
                case StampTypes.Approved: return DMIndexNames.IndexDMApprovedStamp;
                default: throw new ArgumentOutOfRangeException("stampType");
            }
        }

        /// <summary>The document type named by the CP_DM_TYPE value of the indexes; null when unclassified or unknown.</summary>
        public static DocumentType GetDocTypeFromIndexes(DMIndexesCollection idxs, DocumentTypeList docTypes)
        {
            ArgumentValidator.ValidateNonNullReference(docTypes, "docTypes", "DMDocumentHelper.GetDocTypeFromIndexes");
            string description = idxs == null ? null : Convert.ToString(idxs.GetSingleValue(DMIndexNames.IndexDMType));
            return string.IsNullOrEmpty(description) ? null : docTypes.FindFromDescription(description);
        }

        /// <summary>
        /// Removes the values that come from the linked accounting record (the active indexes mapped
        /// to a data field) and the link flag.
        /// </summary>
        public static void ClearLinkedIndexes(DMIndexesCollection idxs, ActiveIndexListCollection activeIdxs)
        {
            ArgumentValidator.ValidateNonNullReference(idxs, "idxs", "DMDocumentHelper.ClearLinkedIndexes");
            if (activeIdxs != null)
            {
                foreach (ActiveIndex activeIndex in activeIdxs)
                {
                    if (!string.IsNullOrEmpty(activeIndex.FieldName))
                        idxs.Remove(activeIndex.IndexId);
                }
            }
            idxs.Remove(DMIndexNames.IndexDMLinked);
        }

        /// <summary>
        /// The index values of a document moved from document type docTypeFrom to docTypeTo: the
        /// values of indexes only docTypeFrom uses are dropped (and the linked ones when
        /// clearLinkedIndexes), the type becomes docTypeTo and the former type is kept.
        /// </summary>
        public static DMIndexesCollection GetIndexesAfterUnlink(bool clearLinkedIndexes, DocumentType docTypeFrom,
            DocumentType docTypeTo, DMIndexesCollection idxs)
        {
            ArgumentValidator.ValidateNonNullReference(docTypeFrom, "docTypeFrom", "DMDocumentHelper.GetIndexesAfterUnlink");
            ArgumentValidator.ValidateNonNullReference(docTypeTo, "docTypeTo", "DMDocumentHelper.GetIndexesAfterUnlink");
            ArgumentValidator.ValidateNonNullReference(idxs, "idxs", "DMDocumentHelper.GetIndexesAfterUnlink");
            DMIndexesCollection result = (DMIndexesCollection)idxs.Clone();
            if (clearLinkedIndexes)
                ClearLinkedIndexes(result, docTypeFrom.ActiveIndexes);
            List<string> toIds = new List<string>();
            foreach (ActiveIndex activeIndex in docTypeTo.ActiveIndexes)
                toIds.Add(activeIndex.IndexId);
            foreach (ActiveIndex activeIndex in docTypeFrom.ActiveIndexes)
            {
                if (!toIds.Contains(activeIndex.IndexId))
                    result.Remove(activeIndex.IndexId);
            }
            result[DMIndexNames.IndexDMType] = docTypeTo.Description;
            result[DMIndexNames.IndexDMFormerDocType] = docTypeFrom.Description;
            return result;
        }
    }
}
