using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Sage.Diagnostics;
using VelraZo.CypressUIAdapters;
using VelraZo.DMCommon;
using VelraZo.DMItems;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// The documents open in a viewer control (CypressAdapter): those selected in an inbox or query
    /// control, the current batch of a scan control, each a DMDocument kept while it stays open. The
    /// control's events reach the subscribers through the collection (the control takes one
    /// subscriber per event).
    /// </summary>
    public class DMDocumentsCollection : IEnumerable, IDisposable
    {
        /// <summary>Asked before a stamp is activated on the active document; false refuses it.</summary>
        public delegate bool ToActivateStamp();

        private readonly CypressAdapter _adapter;
        private readonly ConfigurationMediator _settings;
        private List<DMDocument> _documents = new List<DMDocument>();
        private EventHandler<DocumentChangingEventArgs> _documentChanging;
        private EventHandler<DocumentChangedEventArgs> _batchChanged;

        public DMDocumentsCollection(CypressAdapter adapter, ConfigurationMediator settings)
        {
            ArgumentValidator.ValidateNonNullReference(adapter, "adapter", "DMDocumentsCollection");
            ArgumentValidator.ValidateNonNullReference(settings, "settings", "DMDocumentsCollection");
            _adapter = adapter;
            _settings = settings;
        }

        public CypressAdapter CypressAdapter { get { return _adapter; } }
        public ConfigurationMediator Settings { get { return _settings; } }

        /// <summary>Draws the stamps the documents get (ApplyStampsToActiveDocument).</summary>
        public StampGenerator StampGeneratorRef { get; set; }

        /// <summary>True while the subscribers of DocumentChanging run (the control leaves a document).</summary>
        public bool IsDocumentChanging { get; private set; }

        public int Count
        {
            get
            {
                Sync();
                return _documents.Count;
            }
        }

        #region Events
        public event EventHandler<OnDocumentDirtyChangeEventArgs> OnDirtyChangeEvent;
        public event EventHandler<OnDataHasChangedBeforeSaveEventArgs> OnDataHasChangedBeforeSaveEvent;
        public event EventHandler<AfterDocumentRefreshedEventArgs> AfterDocumentRefreshed;
        public event EventHandler<OnCypressAdapterExceptionEventArgs> OnCypressAdapterException;
        public event ToActivateStamp OnActivatingStampOnActiveDocument;

        public event EventHandler<DocumentChangingEventArgs> DocumentChanging
        {
            add
            {
                if (_documentChanging == null && IsScan)
                    _adapter.BatchChanging += AdapterBatchChanging;
                else if (_documentChanging == null)
                    _adapter.DocumentChanging += AdapterDocumentChanging;
                _documentChanging += value;
            }
            remove
            {
                _documentChanging -= value;
                if (_documentChanging == null && IsScan)
                    _adapter.BatchChanging -= AdapterBatchChanging;
                else if (_documentChanging == null)
                    _adapter.DocumentChanging -= AdapterDocumentChanging;
            }
        }

        /// <summary>The control shows another document; a scan control's batch change is raised as such (with the batch's queue).</summary>
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged
        {
            add
            {
                if (!IsScan)
                {
                    _adapter.DocumentChanged += value;
                    return;
                }
                if (_batchChanged == null)
                    _adapter.BatchChanged += AdapterBatchChanged;
                _batchChanged += value;
            }
            remove
            {
                if (!IsScan)
                    _adapter.DocumentChanged -= value;
                else if ((_batchChanged -= value) == null)
                    _adapter.BatchChanged -= AdapterBatchChanged;
            }
        }
        public event EventHandler<OnStampActivatedEventArgs> OnStampActivate { add { _adapter.OnStampActivate += value; } remove { _adapter.OnStampActivate -= value; } }
        public event EventHandler<OnSelectionChangedEventArgs> OnSelectionChanged { add { _adapter.OnSelectionChanged += value; } remove { _adapter.OnSelectionChanged -= value; } }
        public event EventHandler<OnStampAllowedEventArgs> OnStampAllowed { add { _adapter.OnStampAllowed += value; } remove { _adapter.OnStampAllowed -= value; } }
        public event EventHandler<PageCountChangedEventArgs> PageCountChanged { add { _adapter.PageCountChanged += value; } remove { _adapter.PageCountChanged -= value; } }
        public event EventHandler<DocStatusChangedEventArgs> DocStatusChanged { add { _adapter.DocStatusChanged += value; } remove { _adapter.DocStatusChanged -= value; } }
        public event EventHandler<PageMovingEventArgs> PageMoving { add { _adapter.PageMoving += value; } remove { _adapter.PageMoving -= value; } }
        public event EventHandler<PageViewChangedEventArgs> PageViewChanged { add { _adapter.PageViewChanged += value; } remove { _adapter.PageViewChanged -= value; } }
        public event EventHandler<TicketViewChangeEventArgs> TicketViewChanged { add { _adapter.TicketViewChanged += value; } remove { _adapter.TicketViewChanged -= value; } }
        public event EventHandler<OnSelChangedEventArgs> OnSelChanged { add { _adapter.OnSelChanged += value; } remove { _adapter.OnSelChanged -= value; } }
        #endregion

        /// <summary>The document current in the control (one of the open documents); null when it shows none.</summary>
        public DMDocument GetActiveDocument()
        {
            Sync();
            string dbName;
            int id;
            try
            {
                id = IsScan ? _adapter.GetActiveBatch(out dbName) : _adapter.GetActiveDocument(out dbName);
            }
            catch (DMCypressAdapterException ex)
            {
                if (ex.ErrorCode == CypressAdapter.CypressReturnCodes.RecordNotFound)
                    return null;
                throw;
            }
            if (id == 0)
                return null;
            DMDocument active = _documents.Find(d => d.Is(dbName, id));
            if (active == null)
            {
                active = new DMDocument(this, dbName, id, IsScan ? CypressDocType.Batch : CypressDocType.Document);
                _documents.Add(active);
            }
            return active;
        }

        /// <summary>
        /// Takes the open documents from the control again and reads their index values from the
        /// vault; a document with unsaved changes keeps them unless discardChanges. Raises
        /// AfterDocumentRefreshed.
        /// </summary>
        public void Refresh(bool discardChanges)
        {
            Sync();
            foreach (DMDocument doc in _documents)
            {
                if (discardChanges || !doc.IsDirty)
                    doc.Reload();
            }
            EventHandler<AfterDocumentRefreshedEventArgs> handler = AfterDocumentRefreshed;
            if (handler != null)
                handler(this, new AfterDocumentRefreshedEventArgs(GetActiveDocument()));
        }

        /// <summary>Forgets the open documents (the control's list was replaced); they are taken from the control again when asked.</summary>
        public void ClearActiveDocuments()
        {
            _documents.Clear();
        }

        /// <summary>
        /// Whether the current user may classify the active document: an operator who is privileged
        /// or holds the Classification permission of the operator-level document security.
        /// </summary>
        public bool CanClassify()
        {
            DMOperator op = _settings.OperatorList.CurrentUser;
            if (op == null || GetActiveDocument() == null)
                return false;
            return op.IsPrivileged || HasOperatorLevelPermission(DmSecurityPermissionTypes.Classification);
        }

        /// <summary>
        /// Whether the active document may be routed: it can be classified, is classified, is not
        /// routed already, and the user is privileged or holds the Route permission.
        /// </summary>
        public bool CanRoute()
        {
            if (!CanClassify())
                return false;
            DMDocument doc = GetActiveDocument();
            if (!doc.IsClassified || doc.IsRoutingInProgress())
                return false;
            return _settings.OperatorList.CurrentUser.IsPrivileged || HasOperatorLevelPermission(DmSecurityPermissionTypes.Route);
        }

        public IEnumerator GetEnumerator()
        {
            Sync();
            return new List<DMDocument>(_documents).GetEnumerator();
        }

        public void Dispose()
        {
            if (_documentChanging != null && IsScan)
                _adapter.BatchChanging -= AdapterBatchChanging;
            else if (_documentChanging != null)
                _adapter.DocumentChanging -= AdapterDocumentChanging;
            _documentChanging = null;
            _documents.Clear();
        }

        internal void RaiseDirtyChange(DMDocument doc)
        {
            EventHandler<OnDocumentDirtyChangeEventArgs> handler = OnDirtyChangeEvent;
            if (handler != null)
                handler(this, new OnDocumentDirtyChangeEventArgs(doc, doc.IsDirty));
        }

        /// <summary>Asks the subscribers what to do with values changed in the vault meanwhile; Yes (save over them) when nobody answers.</summary>
        internal DialogResult RaiseDataHasChangedBeforeSave(DMDocument doc)
        {
            OnDataHasChangedBeforeSaveEventArgs args = new OnDataHasChangedBeforeSaveEventArgs(doc);
            EventHandler<OnDataHasChangedBeforeSaveEventArgs> handler = OnDataHasChangedBeforeSaveEvent;
            if (handler != null)
                handler(this, args);
            return args.UserResponse;
        }

        internal bool IsStampActivationAllowed()
        {
            ToActivateStamp handler = OnActivatingStampOnActiveDocument;
            return handler == null || handler();
        }

        internal void Remove(DMDocument doc)
        {
            _documents.Remove(doc);
        }

        private bool IsScan
        {
            get { return _adapter.GetControlType() == CypressAdapter.CypressControlTypes.Scan; }
        }

        private bool HasOperatorLevelPermission(DmSecurityPermissionTypes permission)
        {
            return _settings.DoesCurrentUserHavePermission(
                _settings.Security.OperatorLevelSecurity.DocSecurity.Security.SecurityUnion, permission);
        }

        /// <summary>Makes the open documents those of the control, keeping the DMDocument of each one still open.</summary>
        private void Sync()
        {
            List<DMDocument> open = new List<DMDocument>();
            string dbName;
            if (IsScan)
            {
                int batchId;
                try
                {
                    batchId = _adapter.GetActiveBatch(out dbName);
                }
                catch (DMCypressAdapterException ex)
                {
                    if (ex.ErrorCode != CypressAdapter.CypressReturnCodes.RecordNotFound)
                        throw;
                    batchId = 0;
                    dbName = null;
                }
                if (batchId != 0)
                    open.Add(FindOrOpen(dbName, batchId, CypressDocType.Batch));
            }
            else
            {
                int count = _adapter.NumDocumentsSelected();
                for (int i = 0; i < count; i++)
                {
                    int docId = _adapter.GetSelectedDocument(i, out dbName);
                    open.Add(FindOrOpen(dbName, docId, CypressDocType.Document));
                }
            }
            _documents = open;
        }

        private DMDocument FindOrOpen(string dbName, int id, CypressDocType type)
        {
            return _documents.Find(d => d.Is(dbName, id)) ?? new DMDocument(this, dbName, id, type);
        }

        private void AdapterBatchChanged(object sender, BatchChangedEventArgs e)
        {
            EventHandler<DocumentChangedEventArgs> handler = _batchChanged;
            if (handler != null)
                handler(sender, new DocumentChangedEventArgs(e.DBName, e.BatchId, false, e.QueueName));
        }

        private void AdapterBatchChanging(object sender, BatchChangingEventArgs e)
        {
            DocumentChangingEventArgs args = new DocumentChangingEventArgs(e.DBName, e.BatchId, e.CanCancel, e.ReturnCode);
            AdapterDocumentChanging(sender, args);
            e.ReturnCode = args.ReturnCode;
        }

        private void AdapterDocumentChanging(object sender, DocumentChangingEventArgs e)
        {
            IsDocumentChanging = true;
            try
            {
                EventHandler<DocumentChangingEventArgs> handler = _documentChanging;
                if (handler != null)
                    handler(this, e);
            }
            catch (DMCypressAdapterException ex)
            {
                EventHandler<OnCypressAdapterExceptionEventArgs> handler = OnCypressAdapterException;
                if (handler == null)
                    throw;
                handler(this, new OnCypressAdapterExceptionEventArgs(ex));
            }
            finally
            {
                IsDocumentChanging = false;
            }
        }
    }
}
