using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using VelraZo.CypressUIAdapters;
using VelraZo.DMCommon;
using VelraZo.DMItemLists;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// A document (or scan batch) open in a viewer control: its index values as read from the vault
    /// and as changed since, saved back through the control (CypressAdapter).
    /// </summary>
    public class DMDocument
    {
        /// <summary>What a Save did. SUCCESS is Success under the name the classification pane uses.</summary>
        public enum SaveReturnVals
        {
            Success, Fail, DontContinue, ValidationErrorStay, AutomaticIndexValidationErrorStay,
            NEW_DOC_CREATED, EXISTING_DOC_STILL_AVAILABLE, BATCH_IN_USE, DOC_ALREADY_REMOVED, ALREADY_UNLINKED,
            SUCCESS = Success
        }

        private static readonly StampTypes[] _stampTypes = { StampTypes.Received, StampTypes.Coding, StampTypes.Reviewed, StampTypes.Approved };

        private readonly DMDocumentsCollection _owner;
        private DMIndexesCollection _savedIndexes;
        private DMIndexesCollection _currentIndexes;
        private DMIndexesCollection _tempBackup;
        private bool _isDirty;

        internal DMDocument(DMDocumentsCollection owner, string dbName, int cypressId, CypressDocType docType)
        {
            _owner = owner;
            DocuVaultName = dbName;
            CypressId = cypressId;
            CypressDocumentType = docType;
            Reload();
        }

        public int CypressId { get; private set; }
        public string DocuVaultName { get; private set; }
        public CypressDocType CypressDocumentType { get; private set; }

        /// <summary>The DM document id (TS_DM_DocID).</summary>
        public string DMDocId
        {
            get { return Convert.ToString(GetIndexValue(DMIndexNames.IndexDMDocId), CultureInfo.InvariantCulture); }
        }

        /// <summary>The viewer-control calls for this document.</summary>
        public DMDocAdapter DocAdapter
        {
            get { return new DMDocAdapter(_owner.CypressAdapter, this); }
        }

        /// <summary>The index values with the unsaved changes.</summary>
        public DMIndexesCollection CurrentIndexes
        {
            get { return _currentIndexes; }
        }

        /// <summary>The document type of the current CP_DM_TYPE value; null when none is chosen.</summary>
        public DocumentType DocType
        {
            get { return DMDocumentHelper.GetDocTypeFromIndexes(_currentIndexes, _owner.Settings.DocumentTypeList); }
        }

        /// <summary>True when the document is saved in the vault with a known document type.</summary>
        public bool IsClassified
        {
            get { return DMDocumentHelper.GetDocTypeFromIndexes(_savedIndexes, _owner.Settings.DocumentTypeList) != null; }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    _owner.RaiseDirtyChange(this);
                }
            }
        }

        /// <summary>True when the document is linked to an accounting record (TS_DM_Linked).</summary>
        public bool Linked
        {
            get { return IsTrue(GetIndexValue(DMIndexNames.IndexDMLinked)); }
        }

        /// <summary>The workflow the document is routed in (TS_DM_RouteTrackingId); Guid.Empty when none.</summary>
        public Guid RouteTrackingId
        {
            get
            {
                string value = Convert.ToString(GetIndexValue(DMIndexNames.IndexRouteTrackingId), CultureInfo.InvariantCulture);
                return string.IsNullOrEmpty(value) ? Guid.Empty : new Guid(value);
            }
            set { SetIndexValue(DMIndexNames.IndexRouteTrackingId, value == Guid.Empty ? "" : value.ToString(), true); }
        }

        public bool IsRoutingInProgress()
        {
            return RouteTrackingId != Guid.Empty;
        }

        public bool IsReceivedStamped { get { return IsStamped(StampTypes.Received); } }
        public bool IsReviewedStamped { get { return IsStamped(StampTypes.Reviewed); } }
        public bool IsApprovedStamped { get { return IsStamped(StampTypes.Approved); } }

        /// <summary>Stamps may be put on a classified document while the classification pane allows it.</summary>
        public bool IsStampingAllowed
        {
            get { return DocType != null && _owner.IsStampActivationAllowed(); }
        }

        /// <summary>The first value of an index (with the unsaved changes); null when it has none.</summary>
        public object GetIndexValue(string indexId)
        {
            return _currentIndexes.GetSingleValue(indexId);
        }

        /// <summary>Sets (a null or empty value: removes) the value of an index; markDirty makes a change an unsaved one.</summary>
        public void SetIndexValue(string indexId, object value, bool markDirty)
        {
            object old = GetIndexValue(indexId);
            if (value == null || (value is string && ((string)value).Length == 0))
                _currentIndexes.Remove(indexId);
            else
                _currentIndexes[indexId] = value;
            if (markDirty && !object.Equals(old, GetIndexValue(indexId)))
                IsDirty = true;
        }

        /// <summary>The index values as the vault holds them now.</summary>
        public DMIndexesCollection GetIndexesFromDV()
        {
            CypressAdapter adapter = _owner.CypressAdapter;
            DMIndexesCollection idxs = IsBatch ? adapter.GetBatchIndexes(DocuVaultName, CypressId)
                : adapter.GetDocumentIndexes(DocuVaultName, CypressId);
            return idxs ?? new DMIndexesCollection();
        }

        /// <summary>True when the vault's document type is no longer the one this document was read with.</summary>
        public bool HasUnderlyingDocTypeChanged()
        {
            return !object.Equals(Convert.ToString(GetIndexesFromDV().GetSingleValue(DMIndexNames.IndexDMType)),
                Convert.ToString(_savedIndexes.GetSingleValue(DMIndexNames.IndexDMType)));
        }

        /// <summary>
        /// Writes the changed index values to the vault. With checkForChanges, values changed in the
        /// vault by someone else since they were read raise OnDataHasChangedBeforeSaveEvent first.
        /// </summary>
        public SaveReturnVals Save(bool checkForChanges)
        {
            try
            {
                DMIndexesCollection inVault = GetIndexesFromDV();
                if (checkForChanges && !inVault.IndexesAreEqual(_savedIndexes))
                {
                    DialogResult response = _owner.RaiseDataHasChangedBeforeSave(this);
                    if (response == DialogResult.No)
                    {
                        Reload();
                        return SaveReturnVals.DontContinue;
                    }
                    if (response != DialogResult.Yes)
                        return SaveReturnVals.DontContinue;
                }
                CypressAdapter adapter = _owner.CypressAdapter;
                DMIndexesCollection changed = new DMIndexesCollection();
                foreach (string name in inVault.Keys)
                {
                    DMIndexValuesCollection now = (DMIndexValuesCollection)_currentIndexes[name];
                    DMIndexValuesCollection stored = (DMIndexValuesCollection)inVault[name];
                    if (now != null && now.ObjectsAreEqual(stored))
                        continue;
                    foreach (object value in stored)
                    {
                        if (IsBatch)
                            adapter.ClearBatchIndex(DocuVaultName, CypressId, name, value);
                        else
                            adapter.ClearDocumentIndex(DocuVaultName, CypressId, name, value);
                    }
                }
                foreach (string name in _currentIndexes.Keys)
                {
                    DMIndexValuesCollection now = (DMIndexValuesCollection)_currentIndexes[name];
                    DMIndexValuesCollection stored = (DMIndexValuesCollection)inVault[name];
                    if (stored == null || !now.ObjectsAreEqual(stored))
                        foreach (object value in now)
                            changed.Add(name, value);
                }
                if (changed.Count > 0)
                {
                    if (IsBatch)
                        adapter.SetBatchIndexes(DocuVaultName, CypressId, changed);
                    else
                        adapter.SetDocumentIndexes(DocuVaultName, CypressId, changed);
                }
            }
            catch (DMCypressAdapterException ex)
            {
                if (ex.ErrorCode == CypressAdapter.CypressReturnCodes.RecordNotFound)
                    return SaveReturnVals.DOC_ALREADY_REMOVED;
                throw;
            }
            _savedIndexes = (DMIndexesCollection)_currentIndexes.Clone();
            _tempBackup = null;
            IsDirty = false;
            return SaveReturnVals.Success;
        }

        /// <summary>Drops the unsaved changes: the values become those last read from or saved to the vault.</summary>
        public void Cancel()
        {
            _currentIndexes = (DMIndexesCollection)_savedIndexes.Clone();
            _tempBackup = null;
            IsDirty = false;
        }

        /// <summary>Reads the index values from the vault again, dropping the unsaved changes.</summary>
        internal void Reload()
        {
            _savedIndexes = GetIndexesFromDV();
            Cancel();
        }

        /// <summary>Keeps the current values, so that a stamp dialog's changes can be taken back (CancelTmpIdxsBackup).</summary>
        public void StartTempIdxsBackup()
        {
            _tempBackup = (DMIndexesCollection)_currentIndexes.Clone();
        }

        /// <summary>Takes back the changes made since StartTempIdxsBackup (the stamp dialog of stampId was canceled).</summary>
        public void CancelTmpIdxsBackup(string stampId)
        {
            if (_tempBackup != null)
            {
                _currentIndexes = _tempBackup;
                _tempBackup = null;
            }
        }

        /// <summary>
        /// The id of the stamp of a type on this document: the one saved with it, else the one its
        /// document type names; "" when none.
        /// </summary>
        public string GetStampId(StampTypes stampType)
        {
            string id = Convert.ToString(GetIndexValue(DMDocumentHelper.GetIndexNameForStampType(stampType)), CultureInfo.InvariantCulture);
            if (id.Length == 0 && DocType != null)
                id = GetDocTypeStampId(DocType, stampType) ?? "";
            return id;
        }

        /// <summary>A new document type was chosen: the type the document is saved with is kept in TS_DM_FormerDocType.</summary>
        public void OnDocumentTypeChange(DocumentType docType)
        {
            string former = Convert.ToString(_savedIndexes.GetSingleValue(DMIndexNames.IndexDMType), CultureInfo.InvariantCulture);
            if (former.Length > 0 && docType != null && !string.Equals(former, docType.Description, StringComparison.OrdinalIgnoreCase))
                SetIndexValue(DMIndexNames.IndexDMFormerDocType, former, true);
        }

        /// <summary>
        /// Puts the stamps of the document type on the document (those it lacks; all of them when
        /// classifyNew), drawn by the collection's StampGenerator; the received stamp also sets the
        /// date received.
        /// </summary>
        public void ApplyStampsToActiveDocument(bool classifyNew)
        {
            DocumentType docType = DocType;
            StampGenerator generator = _owner.StampGeneratorRef;
            if (docType == null || generator == null)
                return;
            foreach (StampTypes stampType in _stampTypes)
            {
                string stampId = GetDocTypeStampId(docType, stampType);
                if (string.IsNullOrEmpty(stampId) || (!classifyNew && IsStamped(stampType)))
                    continue;
                object dateReceived = null;
                if (stampType == StampTypes.Received)
                {
                    dateReceived = GetIndexValue(DMIndexNames.IndexDMDateReceived);
                    if (dateReceived == null)
                    {
                        dateReceived = DateTime.Today.ToOADate();
                        SetIndexValue(DMIndexNames.IndexDMDateReceived, dateReceived, true);
                    }
                }
                byte[] stamp = generator.GenerateStamp(stampId, IsStampingAllowed, dateReceived,
                    Convert.ToString(GetIndexValue(DMIndexNames.IndexDMCompany), CultureInfo.InvariantCulture));
                _owner.CypressAdapter.SetStamp(DocuVaultName, CypressId, stampType, TransparencyVals.Transparent, stamp, new byte[0]);
                SetIndexValue(DMDocumentHelper.GetIndexNameForStampType(stampType), stampId, true);
            }
        }

        /// <summary>Removes the document from the vault and from the open documents.</summary>
        public void DeleteDocument()
        {
            _owner.CypressAdapter.DeleteDocument(DocuVaultName, CypressId);
            _owner.Remove(this);
        }

        /// <summary>Throws when the value of an index is longer than the new document type's index allows.</summary>
        public void CheckForDataLengthProblem(string indexId, DocumentType docTypeOld, DocumentType docTypeNew)
        {
            string value = Convert.ToString(GetIndexValue(indexId), CultureInfo.InvariantCulture);
            VelraZo.DMIndex.Index index = _owner.Settings.IndexList[indexId];
            if (docTypeNew != null && index != null && index.Length > 0 && value.Length > index.Length)
                throw new DMBaseException(string.Format(CultureInfo.CurrentCulture, "The value '{0}' of {1} is longer than the {2} characters document type {3} allows.",
                    value, index.Description, index.Length, docTypeNew.Description));
        }

        internal bool Is(string dbName, int id)
        {
            return id == CypressId && string.Equals(dbName, DocuVaultName, StringComparison.OrdinalIgnoreCase);
        }

        private bool IsBatch
        {
            get { return CypressDocumentType == CypressDocType.Batch; }
        }

        private bool IsStamped(StampTypes stampType)
        {
            return _owner.CypressAdapter.StampExists(DocuVaultName, CypressId, stampType);
        }

        private static string GetDocTypeStampId(DocumentType docType, StampTypes stampType)
        {
            switch (stampType)
            {
                case StampTypes.Received: return docType.ReceivedStampId;
                case StampTypes.Coding: return docType.CodingStampId;
                case StampTypes.Reviewed: return docType.ReviewedStampId;
                default: return docType.ApprovedStampId;
            }
        }

        private static bool IsTrue(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
