/*
 * Connects a docking classification pane, an imaging toolbar adapter and a document collection, so
 * that toolbar clicks, page moves and document switches become index saves, user prompts,
 * permission checks and security dialogs. The constructor stores its three collaborators and runs
 * Initialize, which hands a lazily created documents collection to the document manager,
 * configures toolbar buttons and property tabs, and then subscribes handlers on the docker,
 * adapter, pane and collection. Dispose removes the same four groups of handlers and disposes the
 * collection. A document switch passes through PageMoving, which may set _cancelBeforeDocChange,
 * then DocumentChanging, which reads and clears that flag, then DocumentChanged, which refreshes
 * the pane and recomputes the selected item. _selectedCypressItem and the cached _secSelectedDoc
 * are shared state: GetCurrentlySelectedCypressItem sets the item and resets the cache, and the
 * route, Security and Destroy button checks read both.
 */
#region Using directives

using System;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using RulesBasedRoutingSupport;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMPresentation.Resources;
using VelraZo.CypressUIAdapters;
using VelraZo.DMPresentation.Utils;
using Sage.Messaging;

#endregion

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Provides presentation logic that ties the business related functions to the user interface for 
    /// classification.
    /// </summary>
    public class ClassificationMediator : IDisposable
    {
        #region Private member variables

        /// <summary>
        /// The ActiveX imaging adapter.
        /// </summary>
        private CypressAdapter _cypressAdapter = null;

        /// <summary>
        /// Docking host of the coding pane.
        /// </summary>
        private DMClassifyDocking _classifyDocker = null;

        /// <summary>
        /// Holds the reference to DM Document Manager instance.
        /// </summary>
        private DocumentManager _docMngr = null;

        /// <summary>
        /// The collection of documents being classified.
        /// </summary>
        private DMDocumentsCollection _documents = null;

        /// <summary>
        /// Cached security union for the selected document or batch.
        /// CurrentUserHasPermissionOnSelectedDocOrBatch fills it on first use, and
        /// GetCurrentlySelectedCypressItem resets it to null, so all permission checks made between
        /// two selection changes share a single DV lookup.
        /// </summary>
        private SecurityItemCollection _secSelectedDoc = null;

        /// <summary>
        /// Set by PageMoving when SaveClassification returns ReturnError. The next DocumentChanging
        /// reads it, refuses the switch with ReturnError without prompting the user again, and then
        /// clears it.
        /// </summary>
        private bool _cancelBeforeDocChange = false;

        /// <summary>
        /// Type and id of the item the toolbar acts on. For a document or batch the id is the
        /// numeric Cypress id written as invariant text, for a queue it is the queue name, and when
        /// nothing is selected the type is unspecified and the id is empty. The instance is changed
        /// in place, never replaced.
        /// </summary>
        private SelectedCypressItem _selectedCypressItem = new SelectedCypressItem();
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ClassificationMediator class.
        /// </summary>
        /// <param name="cypressAdapter">A CypressAdapter instance.</param>
        /// <param name="classifyDocker">A classify docker instance.</param>
        /// <param name="dm">A document manager instance.</param>
        public ClassificationMediator(CypressAdapter cypressAdapter, DMClassifyDocking classifyDocker, DocumentManager dm)
        {
            // All three fields have to be assigned before Initialize runs, because it reaches the
            // pane through _classifyDocker, the collection through _cypressAdapter and _docMngr,
            // and the toolbar through _cypressAdapter.
            _docMngr = dm;
            _cypressAdapter = cypressAdapter;
            _classifyDocker = classifyDocker;

            // Initialize swallows DMCypressAdapterException. If the adapter throws partway
            // through, construction still succeeds, but the setup and event wiring that come after
            // the failing step are never done.
            Initialize();
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the class members if necessary.
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup. No finalizer is declared here, so SuppressFinalize only
            // matters for a derived class that adds one.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the class members if neccesary.
        /// </summary>
        /// <param name="disposing">Whether the memeber objetcs need to be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Cleanup only happens on the managed path. Handlers are detached so the docker,
            // adapter, pane and collection stop calling back into this instance, and then the
            // collection this class created is disposed.
            if (disposing)
            {
                // This must run before _documents is nulled below, because RegisterDocumentsEvents
                // does nothing when the collection is null and its handlers would stay attached.
                RegisterDocumentsEvents(false);

                // Reaches the pane through the docker's DockedControl, so the docker must still be
                // hosting the CodingPane when this runs.
                RegisterClassificationPaneEvents(false);

                RegisterAdapterEvents(false);

                RegisterClassifyDockingEvents(false);

                if (_documents != null)
                {
                    _documents.Dispose();
                    // Clearing the field makes a second Dispose skip this block. A later read of
                    // DocumentsReference would build a new collection that has no handlers
                    // attached.
                    _documents = null;
                }
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Call this method to make CP available.
        /// </summary>
        /// <param name="bMakeAvailable">Whether to make CP available or not.</param>
        public void MakeClassificationAvailable(bool bMakeAvailable)
        {
            // Adapter failures are shown in a message over the pane and are not passed back to the
            // caller.
            try
            {
                // Making the Classification available or not.
                if (bMakeAvailable)
                {
                    // Show is called only when the docker is hidden. AdjustSize, focus and
                    // UpdateUI run every time, so a pane that is already visible is still resized
                    // and refreshed.
                    if (_classifyDocker.GetVisibility() == false)
                    {
                        _classifyDocker.Show();
                    }

                    _classifyDocker.AdjustSize();

                    this.CodingPane.Focus();
                    this.CodingPane.Select();
                    CodingPane.UpdateUI();
                    // The Classification toolbar button mirrors the pane: it is toggled when the
                    // pane is made available and untoggled when the pane is hidden.
                    _cypressAdapter.SetButtonState(
                        CypressAdapter.ToolbarButtonVals.ButtonClassification,
                        CypressAdapter.ToolbarBtnState.ButtonToggled);
                }
                else
                {
                    _classifyDocker.Hide();
                    _cypressAdapter.SetButtonState(
                        CypressAdapter.ToolbarButtonVals.ButtonClassification,
                        CypressAdapter.ToolbarBtnState.ButtonUntoggled);
                }
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        /// <summary>
        /// Saves the documents classification.
        /// </summary>
        public CypressAdapter.CypressReturnCodes SaveClassification()
        {
            // Return codes: ReturnSuccess when nothing needed saving, when the save succeeded, or
            // after an adapter exception was shown; ReturnError when the user must go back to the
            // pane or stamping is not allowed; ReturnNone when the changes were discarded or the
            // save failed. PageMoving treats only ReturnError as a veto.
            try
            {
                DMDocument activeDocument = _docMngr.ActiveDocument;
                // A missing or clean active document skips every prompt and reaches the final
                // ReturnSuccess.
                if (activeDocument != null && activeDocument.IsDirty)
                {
                    if (activeDocument.IsStampingAllowed)
                    {
                        bool save = true;
                        // A document whose doc type is linked but which is not linked yet cannot
                        // be saved. The user is warned, using the pane's CustomControlDescription
                        // in the message.
                        if ((activeDocument.DocType != null) && (activeDocument.DocType.LinkedDocType) && (activeDocument.Linked == false))
                        {
                            string msg = string.Format(
                                Thread.CurrentThread.CurrentCulture,
                                DMResources.msgCannotSaveUntilFinishClassify,
                                this.CodingPane.CustomControlDescription);
                            // save is already false here. Answering No falls through to the
                            // discard branch below; answering Yes returns ReturnError, keeps the
                            // edits and puts focus back on the pane.
                            save = false;
                            DialogResult res = CommonUIFunctions.DMMessageBox(
                                this.CodingPane, msg,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning);
                            if (res == DialogResult.Yes)
                            {
                                this.CodingPane.Focus();
                                this.CodingPane.Select();
                                return CypressAdapter.CypressReturnCodes.ReturnError;
                            }
                        }
                        else
                        {
                            // The ordinary case: Yes saves and No discards. save starts out true,
                            // so any other dialog result would also lead to a save.
                            DialogResult res = CommonUIFunctions.DMMessageBox(
                                 this.CodingPane,
                                 DMResources.msgSaveChanges,
                                 MessageBoxButtons.YesNo,
                                 MessageBoxIcon.Warning);
                            if (res == DialogResult.Yes)
                            {
                                save = true;
                            }
                            else if (res == DialogResult.No)
                            {
                                save = false;
                            }
                        }
                        if (save)
                        {
                            try
                            {
                                // The wait cursor is set on the docker's control and is restored
                                // in finally, even if SaveDocumentsIndex throws.
                                _classifyDocker.UserControlOcx.Cursor = Cursors.WaitCursor;
                                // On Fail, the document's Cancel is called and the index controls
                                // are refreshed. ReturnNone is returned rather than ReturnError,
                                // so a page move already in progress is not vetoed by a failed
                                // save.
                                if (SaveDocumentsIndex() == DMDocument.SaveReturnVals.Fail)
                                {
                                    activeDocument.Cancel();
                                    CodingPane.RefreshIndexControls(false, true);
                                    return CypressAdapter.CypressReturnCodes.ReturnNone;
                                }
                            }
                            finally
                            {
                                _classifyDocker.UserControlOcx.Cursor = Cursors.Default;
                            }
                            return CypressAdapter.CypressReturnCodes.ReturnSuccess;

                        }
                        else
                        {
                            // The discard path, reached by No on either prompt. It calls Cancel on
                            // the document and reloads the controls, the same as a failed save.
                            activeDocument.Cancel();
                            CodingPane.RefreshIndexControls(false, true);
                            return CypressAdapter.CypressReturnCodes.ReturnNone;
                        }
                    }
                    else
                    {
                        // Stamping is not allowed on this document. The user is told the task is
                        // disabled, and ReturnError makes PageMoving refuse the upcoming document
                        // change.
                        Sage.Windows.Forms.Controls.MessageBoxHelper.Show(
                                    this.CodingPane,
                                    DMResources.msgInboxTaskDisabled,
                                    DMResources.msgClassificationTitle,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                        return CypressAdapter.CypressReturnCodes.ReturnError;
                    }
                }

            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }

            // Also reached after an adapter exception was caught and shown, so callers see success
            // in that case as well.
            return CypressAdapter.CypressReturnCodes.ReturnSuccess;
        }

        #endregion

        #region Event connections

        /// <summary>
        /// Each Register method subscribes when add is true and unsubscribes when it is false.
        /// Removing with a newly built delegate works because delegates for the same method and
        /// target compare equal.
        /// </summary>
        private void RegisterClassifyDockingEvents(bool add)
        {
            if (add)
            {
                _classifyDocker.VisibilityUpdateEvent += new EventHandler<EventArgs>(OnVisibilityUpdate_Docker);
            }
            else
            {
                _classifyDocker.VisibilityUpdateEvent -= new EventHandler<EventArgs>(OnVisibilityUpdate_Docker);
            }
        }

        /// <summary>
        /// Route, print, email, fax and release all lead to an index save before the adapter
        /// carries on. Apply refreshes the Security button state for the item name the adapter
        /// reports.
        /// </summary>
        private void RegisterAdapterEvents(bool add)
        {
            if (add)
            {
                _cypressAdapter.OnButtonClicked += new EventHandler<OnButtonClickedEventArgs>(OnToolBarButton_Clicked);
                _cypressAdapter.OnRoute += new EventHandler<OnRouteEventArgs>(OnRoute_TBButton);
                _cypressAdapter.OnPrint += new EventHandler<OnPrintEventArgs>(OnPrint_TBButton);
                _cypressAdapter.OnEmail += new EventHandler<OnEmailEventArgs>(OnEmail_TBButton);
                _cypressAdapter.OnFax += new EventHandler<OnFaxEventArgs>(OnFax_TBButton);
                _cypressAdapter.OnRelease += new EventHandler<OnReleasedEventArgs>(OnRelease_TBButton);
                _cypressAdapter.OnApply += new EventHandler<OnApplyEventArgs>(_cypressAdapter_OnApply);
            }
            else
            {
                _cypressAdapter.OnButtonClicked -= new EventHandler<OnButtonClickedEventArgs>(OnToolBarButton_Clicked);
                _cypressAdapter.OnRoute -= new EventHandler<OnRouteEventArgs>(OnRoute_TBButton);
                _cypressAdapter.OnPrint -= new EventHandler<OnPrintEventArgs>(OnPrint_TBButton);
                _cypressAdapter.OnEmail -= new EventHandler<OnEmailEventArgs>(OnEmail_TBButton);
                _cypressAdapter.OnFax -= new EventHandler<OnFaxEventArgs>(OnFax_TBButton);
                _cypressAdapter.OnRelease -= new EventHandler<OnReleasedEventArgs>(OnRelease_TBButton);
                _cypressAdapter.OnApply -= new EventHandler<OnApplyEventArgs>(_cypressAdapter_OnApply);
            }
        }

        /// <summary>
        /// The pane's Route and Save buttons, its request for the Route button status, and its
        /// UI-updated notification are routed to the handlers in this class.
        /// </summary>
        private void RegisterClassificationPaneEvents(bool add)
        {
            if (add)
            {
                CodingPane.RouteClicked += new ClassificationPaneEventHandlers(OnRoute);
                CodingPane.ChangeRouteButtonStatus += new EventHandler<ButtonStatusEventArgs>(CodingPane_ChangeRouteButtonStatus);
                CodingPane.SaveClicked += new ClassificationPaneEventHandlers(OnSave);
                CodingPane.UIUpdated += new ClassificationPaneEventHandlers(OnUIUpdated);
            }
            else
            {
                CodingPane.RouteClicked -= new ClassificationPaneEventHandlers(OnRoute);
                CodingPane.ChangeRouteButtonStatus -= new EventHandler<ButtonStatusEventArgs>(CodingPane_ChangeRouteButtonStatus);
                CodingPane.SaveClicked -= new ClassificationPaneEventHandlers(OnSave);
                CodingPane.UIUpdated -= new ClassificationPaneEventHandlers(OnUIUpdated);
            }
        }

        /// <summary>
        /// The null guard is needed because _documents only exists after DocumentsReference has
        /// been read. After Dispose has nulled it, calls with either value of add do nothing.
        /// </summary>
        private void RegisterDocumentsEvents(bool add)
        {
            if (_documents != null)
            {
                if (add)
                {
                    _documents.DocumentChanging += new EventHandler<DocumentChangingEventArgs>(DocumentChanging);
                    _documents.DocumentChanged += new EventHandler<DocumentChangedEventArgs>(DocumentChanged);
                    _documents.OnStampActivate += new EventHandler<OnStampActivatedEventArgs>(OnStampDoubleClicked);
                    _documents.OnSelectionChanged += new EventHandler<OnSelectionChangedEventArgs>(OnSelectionChanged);
                    _documents.OnStampAllowed += new EventHandler<OnStampAllowedEventArgs>(OnStampAllowed);
                    _documents.OnDirtyChangeEvent += new EventHandler<OnDocumentDirtyChangeEventArgs>(OnDocumentDirtyChange);
                    _documents.OnDataHasChangedBeforeSaveEvent += new EventHandler<OnDataHasChangedBeforeSaveEventArgs>(OnDataHasChangedBeforeSave);
                    _documents.PageCountChanged += new EventHandler<PageCountChangedEventArgs>(PageCountChanged);
                    _documents.DocStatusChanged += new EventHandler<DocStatusChangedEventArgs>(DocStatusChanged);
                    _documents.PageMoving += new EventHandler<PageMovingEventArgs>(PageMoving);
                    _documents.AfterDocumentRefreshed += new EventHandler<AfterDocumentRefreshedEventArgs>(AfterDocumentRefreshed);
                    _documents.OnCypressAdapterException += new EventHandler<OnCypressAdapterExceptionEventArgs>(OnCypressAdapterException);

                    _documents.PageViewChanged += new EventHandler<PageViewChangedEventArgs>(PageViewChanged);
                    _documents.TicketViewChanged += new EventHandler<TicketViewChangeEventArgs>(TicketViewChanged);

                    _documents.OnSelChanged += new EventHandler<OnSelChangedEventArgs>(OnSelChanged);
                    // Unlike the other subscriptions this is not an EventHandler: the collection
                    // receives the pane's ClassificationEnabled value back through
                    // IsClassificationEnabled.
                    _documents.OnActivatingStampOnActiveDocument += new DMDocumentsCollection.ToActivateStamp(IsClassificationEnabled);
                }
                else
                {
                    _documents.DocumentChanging -= new EventHandler<DocumentChangingEventArgs>(DocumentChanging);
                    _documents.DocumentChanged -= new EventHandler<DocumentChangedEventArgs>(DocumentChanged);
                    _documents.OnStampActivate -= new EventHandler<OnStampActivatedEventArgs>(OnStampDoubleClicked);
                    _documents.OnSelectionChanged -= new EventHandler<OnSelectionChangedEventArgs>(OnSelectionChanged);
                    _documents.OnStampAllowed -= new EventHandler<OnStampAllowedEventArgs>(OnStampAllowed);
                    _documents.OnDirtyChangeEvent -= new EventHandler<OnDocumentDirtyChangeEventArgs>(OnDocumentDirtyChange);
                    _documents.OnDataHasChangedBeforeSaveEvent -= new EventHandler<OnDataHasChangedBeforeSaveEventArgs>(OnDataHasChangedBeforeSave);
                    _documents.PageCountChanged -= new EventHandler<PageCountChangedEventArgs>(PageCountChanged);
                    _documents.DocStatusChanged -= new EventHandler<DocStatusChangedEventArgs>(DocStatusChanged);
                    _documents.PageMoving -= new EventHandler<PageMovingEventArgs>(PageMoving);
                    _documents.AfterDocumentRefreshed -= new EventHandler<AfterDocumentRefreshedEventArgs>(AfterDocumentRefreshed);
                    _documents.OnCypressAdapterException -= new EventHandler<OnCypressAdapterExceptionEventArgs>(OnCypressAdapterException);

                    _documents.PageViewChanged -= new EventHandler<PageViewChangedEventArgs>(PageViewChanged);
                    _documents.TicketViewChanged -= new EventHandler<TicketViewChangeEventArgs>(TicketViewChanged);

                    _documents.OnSelChanged -= new EventHandler<OnSelChangedEventArgs>(OnSelChanged);
                    _documents.OnActivatingStampOnActiveDocument -= new DMDocumentsCollection.ToActivateStamp(IsClassificationEnabled);
                }
            }
        }
        #endregion

        #region ToolBar Operations
        /// <summary>
        /// Initailizes the ActiveX toolbar buttons.
        /// </summary>
        private void InitializeToolBarButtons()
        {
            // Classification, Destroy, Security and Object Properties are shown. Security starts
            // out disabled until UpdateSecurityButtonState finds a selection the user may secure.
            _cypressAdapter.ShowButton(
                CypressAdapter.ToolbarButtonVals.ButtonClassification,
                CypressAdapter.ShowButtonVals.Show);
            _cypressAdapter.ShowButton(
                CypressAdapter.ToolbarButtonVals.ButtonDestroy,
                CypressAdapter.ShowButtonVals.Show);
            _cypressAdapter.ShowButton(
                CypressAdapter.ToolbarButtonVals.ButtonSecurity,
                CypressAdapter.ShowButtonVals.Show);
            _cypressAdapter.SetButtonState(
                CypressAdapter.ToolbarButtonVals.ButtonSecurity,
                CypressAdapter.ToolbarBtnState.ButtonDisabled);
            _cypressAdapter.ShowButton(
                CypressAdapter.ToolbarButtonVals.ButtonObjectProperties,
                CypressAdapter.ShowButtonVals.Show);

            //hide the rest
            _cypressAdapter.ShowButton(
                CypressAdapter.ToolbarButtonVals.ButtonActivateStamp,
                CypressAdapter.ShowButtonVals.Hide);
            _cypressAdapter.ShowButton(
                CypressAdapter.ToolbarButtonVals.ButtonPrintActivateStamp,
                CypressAdapter.ShowButtonVals.Hide);
            _cypressAdapter.ShowButton(
                CypressAdapter.ToolbarButtonVals.ButtonLiveBrowser,
                CypressAdapter.ShowButtonVals.Hide);
            _cypressAdapter.ShowButton(
                CypressAdapter.ToolbarButtonVals.ButtonIndex,
                CypressAdapter.ShowButtonVals.Hide);
            _cypressAdapter.ShowButton(
                CypressAdapter.ToolbarButtonVals.ButtonQueryBlank,
                CypressAdapter.ShowButtonVals.Hide);
            _cypressAdapter.ShowButton(
                CypressAdapter.ToolbarButtonVals.ButtonReconnect,
                CypressAdapter.ShowButtonVals.Hide);
            _cypressAdapter.ShowButton(
                CypressAdapter.ToolbarButtonVals.ButtonVersion,
                CypressAdapter.ShowButtonVals.Hide);
        }

        /// <summary>
        /// Initailizes the ActiveX documents object.
        /// </summary>
        /// 
        private void InitializeDocumentsProperties()
        {
            // Reading DocumentsReference creates the collection on first use and gives that same
            // instance to the document manager, so _docMngr.Documents and _documents refer to one
            // object afterwards.
            _docMngr.Documents = this.DocumentsReference;
            // The stamp generator is given the document manager, which at this point already holds
            // the collection assigned on the previous line.
            _docMngr.Documents.StampGeneratorRef = new StampGenerator(_docMngr);
        }

        /// <summary>
        /// Initailizes the ActiveX hide property tabs.
        /// </summary>
        private void InitHidePropertyTabs()
        {
            // Hides, per dialog type: Customize, Security and Routing on LightIndex; Indexing and
            // Routing on HeavyIndex; and Routing on Queue.
            _cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.LightIndex, CypressAdapter.IndexTabs.Customize, CypressAdapter.DisplayDialogVals.InvisibleTab);
            _cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.LightIndex,
                CypressAdapter.IndexTabs.Security,
                CypressAdapter.DisplayDialogVals.InvisibleTab);
            _cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.LightIndex,
                CypressAdapter.IndexTabs.Routing,
                CypressAdapter.DisplayDialogVals.InvisibleTab);
            _cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.HeavyIndex,
                CypressAdapter.IndexTabs.Indexing,
                CypressAdapter.DisplayDialogVals.InvisibleTab);
            _cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.HeavyIndex,
                CypressAdapter.IndexTabs.Routing,
                CypressAdapter.DisplayDialogVals.InvisibleTab);
            _cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.Queue,
                CypressAdapter.IndexTabs.Routing,
                CypressAdapter.DisplayDialogVals.InvisibleTab);
        }

        /// <summary>
        /// Resolves a configured path to an icon file and loads it. The Icon constructor throws a
        /// framework exception, not a DMCypressAdapterException, when the file cannot be read as an
        /// icon, so Initialize does not catch it.
        /// </summary>
        private void SetCypressApplicationIcon()
        {
            // retrieve the application icon path. 
            string cypressAppIconPath = Sage.Configuration.Paths.ResolveUrl("tsPath://Accounting.System/DM.ico");
            Icon cypressAppIcon = new Icon(cypressAppIconPath);

            // The icon handle is passed to the adapter as a 32-bit integer. IntPtr.ToInt32 throws
            // OverflowException for a handle value that does not fit in 32 bits.
            _cypressAdapter.SetApplicationIcon(cypressAppIcon.Handle.ToInt32(), IconSizes.Large);
        }

        #endregion

        #region Customization

        private void InitCustomization()
        {
            // Adds the CP_DM_TYPE index as a column in the creator view, titled with the
            // document-type resource string.
            _cypressAdapter.ShowIndexInCreatorColumn("CP_DM_TYPE", DMResources.msgDocTypeTitle);
        }
        #endregion

        #region ToolBar Events

        /// <summary>
        /// Order of steps: the pane's reference cache and DisableControl are set first, then the
        /// collection is created and handed to the document manager, then the toolbar, icon, tabs
        /// and columns are configured. Event subscriptions come last, after everything the handlers
        /// read is in place.
        /// </summary>
        private void Initialize()
        {
            try
            {
                CodingPane.InitReferenceCache(_docMngr);

                // The pane's controls are disabled whenever the adapter's control type is anything
                // other than CctTask.
                CodingPane.DisableControl = (_cypressAdapter.GetControlType() != CypressAdapter.CypressControlTypes.CctTask);
                InitializeDocumentsProperties();

                InitializeToolBarButtons();
                SetCypressApplicationIcon();
                _cypressAdapter.InitOutputRecipCrit = "<all>";
                InitHidePropertyTabs();
                InitCustomization();
                // If any earlier step throws DMCypressAdapterException, all four subscriptions
                // below are skipped and the mediator receives no events.
                RegisterClassifyDockingEvents(true);
                RegisterAdapterEvents(true);
                RegisterClassificationPaneEvents(true);
                RegisterDocumentsEvents(true);
            }
            catch (DMCypressAdapterException)
            {
                // Ignore this exception so no message box occurs when starting the coding pane; too early here to log.
            }

        }

        #region Toolbar buttons
        /// <summary>
        /// Swithes on based on the currently selected toolbar button.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event information.</param>
        private void OnToolBarButton_Clicked(object sender, OnButtonClickedEventArgs e)
        {
            // Adapter exceptions and all other exceptions are shown through the same message path,
            // and the pane cursor is reset in finally.
            try
            {
                CodingPane.Cursor = Cursors.WaitCursor;

                if (e.ToolbarButton == CypressAdapter.ToolbarButtonVals.ButtonClassification)
                {
                    // Only the docker is toggled here. The toolbar state is then set in
                    // OnVisibilityUpdate_Docker when the docker raises VisibilityUpdateEvent.
                    _classifyDocker.SetVisibility();
                }
                else if (e.ToolbarButton == CypressAdapter.ToolbarButtonVals.ButtonDestroy)
                {
                    // Destroy asks for confirmation first. Any answer other than Yes leaves every
                    // document in place.
                    DialogResult dr = Sage.Windows.Forms.Controls.MessageBoxHelper.Show(
                        this.CodingPane.ParentForm,
                        DMResources.msgWarningDestroyDocsFromDV,
                        DMResources.msgDmTitle,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Exclamation);
                    if (DialogResult.Yes == dr)
                    {
                        DeleteDocuments();
                    }
                }
                else if (e.ToolbarButton == CypressAdapter.ToolbarButtonVals.ButtonSecurity)
                {
                    // Dispatches on the item stored by the last UpdateSecurityButtonState. An
                    // unspecified selection matches no case, so nothing opens.
                    switch (_selectedCypressItem.ItemType)
                    {
                        case SecurableObjectType.SecurableDocument:
                            LaunchSecurityDlgForDocumentOrBatch(CypressDocType.Document);
                            break;
                        case SecurableObjectType.SecurableBatch:
                            LaunchSecurityDlgForDocumentOrBatch(CypressDocType.Batch);
                            break;
                        case SecurableObjectType.SecurableQueue:
                            LaunchSecurityDlgForQueue();
                            break;
                    }
                }
            }
            catch (DMCypressAdapterException ae)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, ae.Message);
            }
            catch (Exception ex)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, ex.Message);
            }
            finally
            {
                CodingPane.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Launches the security dialog to plays the security for the currently selected document.
        /// </summary>
        private void LaunchSecurityDlgForDocumentOrBatch(CypressDocType docOrBatch)
        {
            // ItemId holds the numeric id written with the invariant culture by
            // GetCurrentlySelectedCypressItem. A non-numeric id makes Convert.ToInt32 throw
            // FormatException, which OnToolBarButton_Clicked shows as a message.
            int id = Convert.ToInt32(_selectedCypressItem.ItemId, System.Globalization.CultureInfo.InvariantCulture);
            CypressDocId cypressDocId = new CypressDocId(id, docOrBatch);

            // The security item collection for the security union of all users/groups set on
            // document or batch as found in DV
            CypressSecurity docSecurity = DMDocumentSecurity.GetDocSecurityViaMessage(cypressDocId);

            // no document/batch exists for specified id so don't show the security dialog in this case
            if (docSecurity != null)
            {
                SecurableObjectType secType = docOrBatch == CypressDocType.Document ? SecurableObjectType.SecurableDocument :
                    SecurableObjectType.SecurableBatch;
                // The security item collection for the security union of all users/groups set on
                // document or batch as found in DM (resolves down to the NamedPrivilegeObjects that match those
                // found in DV) - empty collection likely mean at least one operator set on the secured 
                // object is no longer configured in ops within DV
                SecurableDmObjectDocOrBatch secObjInput = new SecurableDmObjectDocOrBatch();
                // includeRolesNoLongerInDV is true here, while the queue path leaves it out, so
                // roles already removed from DV still appear in the dialog for documents and
                // batches.
                SecurityItem docSecurityUnion = CypressToDmSecurityBridge.GetDmSecurityForCypressSecurity(
                        secObjInput, secType,
                        this._docMngr.Settings.OperatorList, this._docMngr.Settings.DocumentTypeList.DocTypeCollection,
                        docSecurity, Locator.DocuVaultName, Locator.ServerName, includeRolesNoLongerInDV: true);

                // A null union means no DM-side security could be built for the item, and the
                // dialog is not shown.
                if (docSecurityUnion != null)
                {
                    SecurityDlg dlg = new SecurityDlg(secType);
                    
                    dlg.DlgTitle = secType == SecurableObjectType.SecurableDocument ?
                        DMResources.dlgTitleSecureDocument : DMResources.dlgTitleSecureBatch;
                    
                    dlg.Security = docSecurityUnion;

                    DMDocument activeDoc = _docMngr.ActiveDocument;
                    // docTypeId falls back to an empty string when there is no active document,
                    // doc type or type id. It is then passed to the doc-type security check and to
                    // both setters.
                    string docTypeId = (activeDoc == null || activeDoc.DocType == null || activeDoc.DocType.DocumentTypeId == null) ? "" :
                        activeDoc.DocType.DocumentTypeId;

                    // An unclassified document cannot be secured by its type, so that option is
                    // disabled and the dialog opens on document security.
                    if (activeDoc.IsClassified == false)
                    {
                        dlg.DocIsInitiallyUsingDocTypeSecurity = false;
                        dlg.AllowSecureByDocType = false;
                    }
                    else
                    {
                        // The lines below are to determine if securing by document type is possible.  If true, then that button should be enabled on the dlg
                        // and the user can secure by the document type - this overrides any doc settings completely
                        dlg.DocIsInitiallyUsingDocTypeSecurity = DMDocumentSecurity.IsDocumentSecuredViaDocTypeSecurity(cypressDocId, docTypeId);
                        dlg.AllowSecureByDocType = true;
                    }


                    DialogResult dr = DialogResult.None;
                    try
                    {
                        // dlg_OnOk is attached only while the dialog is modal and removed in
                        // finally, so it does not stay subscribed if ShowDialog throws.
                        dlg.OnOk += new EventHandler<OnOkEventArgs>(dlg_OnOk);
                        dr = dlg.ShowDialog(this.CodingPane.ParentForm);
                    }
                    finally
                    {
                        dlg.OnOk -= new EventHandler<OnOkEventArgs>(dlg_OnOk);
                    }

                    // On OK, the dialog's edited security is converted back to the Cypress form
                    // and the roles it names are created in DV before any security is written.
                    if (dr == DialogResult.OK)
                    {
                        // The security selections made by user
                        CypressSecurity cypSecurityForSelectedObjects = DmSecurityToCypressBridge.GetCypressSecurityForDmSecurity(
                            secType,
                            dlg.Security,
                            this._docMngr.Settings.OperatorList, Locator.DocuVaultName);

                        // This will create roles in DV if necessary - no others tasks like adding them to the classification roles portal etc.
                        DmSecurityHelper.EnsureRolesExistInDvForCypressSecurity(Locator.DocuVaultName, Locator.ServerName, cypSecurityForSelectedObjects);

                        // When doc-type security is chosen, SetDocTypeSecurity receives only the
                        // id, the type and the doc-type collection; cypSecurityForSelectedObjects
                        // is used only in the else branch.
                        if (dlg.SecureUsingDocTypeSecurity)
                        {
                            DMDocumentSecurity.SetDocTypeSecurity(cypressDocId, docTypeId, Locator.DocuVaultName, this._docMngr.Settings.DocumentTypeList.DocTypeCollection, true, true);
                        }
                        else
                        {
                            // update in both ControlTable and SelectedTable
                            DMDocumentSecurity.SetDocSecurity(cypressDocId, this._docMngr.Settings.DocumentTypeList.DocTypeCollection, cypSecurityForSelectedObjects, docTypeId, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks to ensure at least one NamedPrivilegeObject is set in the supplied security object.  If not it displays
        /// a message indicating that at least one NamedPrivilegeObject should be set to secure the object via the security
        /// dialog, but tells the user that their choice will override that.  They can then choose to cancel the dialog - in which
        /// case event.Cancel = true or choose to continue on with their choice - in which case event.Cancel = false (default)
        /// </summary>
        /// <param name="sender">the object that fired the event - likely an instance of the SecurityDlg class</param>
        /// <param name="e">the arguments indicating the security, and securable object type and whether they hit Cancel or OK</param>
        private void dlg_OnOk(object sender, OnOkEventArgs e)
        {
            if (e.SecureUsingDocumentSecurity && (e.Security.IsSecuredByAtLeastOneNPO == false))
            {
                // The warning wording depends on whether a document or a batch is being secured.
                // The check is skipped entirely when doc-type security is chosen.
                string msg = e.SecurableObjectType == SecurableObjectType.SecurableDocument ?
                    DMResources.msgWarningOnSecureDocWithNoNPOs :
                    DMResources.msgWarningOnSecureBatchWithNoNPOs;
                DialogResult result = Sage.Windows.Forms.Controls.MessageBoxHelper.Show(
                    this.CodingPane,
                    msg,
                    DMResources.msgDmTitle,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                // Answering No cancels the OK, so the user stays in the dialog; Yes leaves Cancel
                // false and the dialog closes with OK.
                e.Cancel = result == DialogResult.No;
            }
        }

        private void LaunchSecurityDlgForQueue()
        {
            // If no queue is found for the selected id, the method ends without showing a dialog.
            CypressQueue q = GetSelectedQueue();
            if (q != null)
            {
                SecurableDmObjectQueue secObjInput = new SecurableDmObjectQueue();
                // includeRolesNoLongerInDV takes its default here, unlike the document and batch
                // path.
                SecurityItem qSecurityUnion = CypressToDmSecurityBridge.GetDmSecurityForCypressSecurity(
                    secObjInput, SecurableObjectType.SecurableQueue,
                    this._docMngr.Settings.OperatorList, this._docMngr.Settings.DocumentTypeList.DocTypeCollection, q.Security, Locator.DocuVaultName, Locator.ServerName);

                if (qSecurityUnion != null)
                {
                    SecurityDlg dlg = new SecurityDlg(SecurableObjectType.SecurableQueue);
                    dlg.DlgTitle = DMResources.dlgTitleSecureQueue;
                    dlg.Security = qSecurityUnion;
                    // No OnOk handler is attached here, so the warning about no NPO being set only
                    // applies to documents and batches.
                    DialogResult dr = dlg.ShowDialog(this.CodingPane.ParentForm);
                    if (dr == DialogResult.OK)
                    {
                        CypressSecurity cypSecurityForSelectedObjects = DmSecurityToCypressBridge.GetCypressSecurityForDmSecurity(
                            SecurableObjectType.SecurableQueue,
                            dlg.Security,
                            this._docMngr.Settings.OperatorList,
                            Locator.DocuVaultName);                                                                

                        // The queue object from _docMngr.Queues receives the new security first.
                        // The roles are then ensured in DV, and only after that is the queue
                        // written.
                        q.Security = cypSecurityForSelectedObjects;

                        // This will create roles in DV if necessary - no others tasks like adding them to the classification roles portal etc.
                        DmSecurityHelper.EnsureRolesExistInDvForCypressSecurity(Locator.DocuVaultName, Locator.ServerName,
                            cypSecurityForSelectedObjects);

                        // A separate queue adapter connects only for this update and is
                        // disconnected in finally, even if Connect or UpdateQueueInDV throws. If
                        // the constructor throws, tempAdapter stays null and Disconnect is
                        // skipped.
                        CypressDvaAdapterQueues tempAdapter = null;
                        try
                        {
                            tempAdapter = new CypressDvaAdapterQueues();
                            tempAdapter.Connect(Locator.DocuVaultName, Locator.ServerName);
                            tempAdapter.UpdateQueueInDV(q, false);
                        }
                        finally
                        {
                            if (tempAdapter != null)
                            {
                                tempAdapter.Disconnect();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for Guid.Empty without any lookup. Otherwise it returns true only when
        /// tracking results are found and their WorkflowStatus equals InProgress.
        /// </summary>
        private bool IsDocumentRoutingInProgress(Guid routeTrackingId)
        {
            bool inProgress = false;
            if (Guid.Empty != routeTrackingId)
            {
                IRouteTrackingResults routeTracker = new RouteTrackingResults();
                RoutingTracking tr = routeTracker.RetrieveTrackingResults(routeTrackingId);
                if (tr != null && tr.WorkflowStatus.Equals(RoutingTrackingConstants.WorkflowStatus.InProgress))
                {
                    inProgress = true;
                }
            }
            return inProgress;
        }

        /// <summary>
        /// Deletes the currently loaded documents that are neither linked nor being routed.
        /// </summary>
        private void DeleteDocuments()
        {
            // we need to refresh before attempting this operation
            _docMngr.Documents.Refresh(true);
            
            // Titles of the skipped documents, collected so the user gets one summary warning
            // after the loop.
            StringCollection docsUnableToDelete = new StringCollection();
            bool anyDeleted = false;
            // Iterates the freshly refreshed collection. Null entries are neither deleted nor
            // reported.
            foreach (DMDocument dmd in _docMngr.Documents)
            {
                if (dmd != null)
                {
                    // linked documents and documents being routed are not destroyed.
                    if (dmd.Linked || dmd.IsRoutingInProgress())
                    {
                        // A skipped document with no TS_DM_Title value is left out of the list, so
                        // the warning can name fewer documents than were actually kept.
                        object val = dmd.GetIndexValue("TS_DM_Title");
                        if (val != null)
                        {
                            docsUnableToDelete.Add(val.ToString());
                        }
                    }
                    else
                    {
                        // DeleteDocument catches MessageResponseErrorException and shows it
                        // itself, so anyDeleted becomes true even when that delete failed, and the
                        // requery below still runs.
                        DeleteDocument(dmd);
                        anyDeleted = true;
                    }
                }
            }

            if (anyDeleted)
            {
                // we need to requery now that some docs were deleted.
                this._cypressAdapter.DoQuery(_cypressAdapter.LastQuery);
                // After the requery, the active documents are cleared and the pane is updated, so
                // none of the deleted documents stays active.
                _docMngr.Documents.ClearActiveDocuments();
                this.CodingPane.UpdateUI();
            }

            // check to see if some docs where unable to be deleted and if so let the user know that.
            DisplayWarningOnCouldNotDelete(docsUnableToDelete);
        }

        /// <summary>
        /// Shows nothing when the list is empty. Otherwise each title goes on its own line after
        /// the resource text; with titles A and B the message reads text, newline, A, newline, B.
        /// </summary>
        private void DisplayWarningOnCouldNotDelete(StringCollection docsUnableToDelete)
        {
            if (docsUnableToDelete.Count > 0)
            {
                // we have a problem
                string msg = DMResources.msgInvoicesNotDestroyed;
                foreach (string s in docsUnableToDelete)
                {
                    msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}\n{1}", msg, s);
                }
                CommonUIFunctions.DMMessageBox(
                    this.CodingPane,
                    msg,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Method for deleting a single document.
        /// </summary>
        /// <param name="doc">The document to delete.</param>
        private void DeleteDocument(DMDocument doc)
        {
            // Only MessageResponseErrorException is handled here, once per document, so one
            // failure does not stop the loop. Any other exception propagates to
            // OnToolBarButton_Clicked, which ends the loop there.
            try
            {
                doc.DeleteDocument();
            }
            catch (MessageResponseErrorException ex)
            {
                CommonUIFunctions.FormattedMessageBox(
                    this.CodingPane,
                    DMResources.msgCouldNotDestroyDoc, ex.Message, 
                    DMResources.msgDmTitle,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Route starts out enabled. With an active document, CanRoute decides; with no active
        /// document but a selected queue, CanRouteQueue decides; in every other case the status
        /// stays true.
        /// </summary>
        void CodingPane_ChangeRouteButtonStatus(object sender, ButtonStatusEventArgs e)
        {
            bool bWorked = true;
            DMDocument activeDoc = _docMngr.ActiveDocument;
            if (activeDoc != null)
            {
                bool bCanRoute = CanRoute(activeDoc);
                if (!bCanRoute)
                {
                    bWorked = false;
                }
            }
            else if ((_selectedCypressItem.ItemType == SecurableObjectType.SecurableQueue)
                && (!string.IsNullOrEmpty(_selectedCypressItem.ItemId)))
            {
                if (!CanRouteQueue(_selectedCypressItem.ItemId))
                {
                    bWorked = false;
                }
            }

            e.Status = bWorked;
        }

        /// <summary>
        /// Decides whether to save the index before routing. Privileged users always save.
        /// Non-privileged users in a CctTask control save only when a document is active and they
        /// hold BatchDialogInvokable on the selection; in other controls they save only a dirty
        /// active document.
        /// </summary>
        private void OnRoute_TBButton(object sender, OnRouteEventArgs e)
        {
            try
            {
                DMDocument activeDoc = _docMngr.ActiveDocument;

                if (!_docMngr.Settings.OperatorList.CurrentUser.IsPrivileged )
                {
                    if (this._docMngr.Documents.CypressAdapter.GetControlType() == CypressAdapter.CypressControlTypes.CctTask)
                    {
                        if ((activeDoc != null) && (_selectedCypressItem != null) &&
                            (CurrentUserHasPermissionOnSelectedDocOrBatch(_selectedCypressItem.ItemType, DmSecurityPermissionTypes.BatchDialogInvokable)))
                        {
                            SaveDocumentsIndex();
                        }
                    }
                    else if (activeDoc != null && activeDoc.IsDirty)
                    {
                        SaveDocumentsIndex();
                    }
                }
                else
                {
                    SaveDocumentsIndex();
                }
            }
            catch (DMCypressAdapterException ae)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, ae.Message);
            }
        }

        /// <summary>
        /// Pending index values are saved when the adapter raises its print event. Adapter errors
        /// are shown and not rethrown.
        /// </summary>
        private void OnPrint_TBButton(object sender, OnPrintEventArgs e)
        {
            try
            {
                SaveDocumentsIndex();
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        /// <summary>
        /// Fax follows the same path as print: save the index and show any adapter error.
        /// </summary>
        private void OnFax_TBButton(object sender, OnFaxEventArgs e)
        {
            try
            {
                SaveDocumentsIndex();
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        /// <summary>
        /// Apply carries an item name. UpdateSecurityButtonState uses it as a queue name when no
        /// document is active.
        /// </summary>
        void _cypressAdapter_OnApply(object sender, OnApplyEventArgs e)
        {
            UpdateSecurityButtonState(e.ItemName);
        }

        /// <summary>
        /// Release is the only toolbar handler that calls SaveCurrentControlsValues before saving;
        /// print, fax and email call SaveDocumentsIndex directly.
        /// </summary>
        private void OnRelease_TBButton(object sender, OnReleasedEventArgs e)
        {
            try
            {
                CodingPane.SaveCurrentControlsValues();
                SaveDocumentsIndex();
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        /// <summary>
        /// Email follows the same path as print and fax.
        /// </summary>
        private void OnEmail_TBButton(object sender, OnEmailEventArgs e)
        {
            try
            {
                SaveDocumentsIndex();
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }
        #endregion
        #endregion

        #region Routing

        /// <summary>
        /// Keeps the toolbar button and the pane in step with the docker's visibility. The index
        /// controls are reloaded only when the pane is visible.
        /// </summary>
        private void OnVisibilityUpdate_Docker(object sender, EventArgs e)
        {
            try
            {
                this.MakeClassificationAvailable(CodingPane.Visible);
                if (CodingPane.Visible)
                {
                    CodingPane.RefreshIndexControls(false, true);
                }
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        /// <summary>
        /// True for a document, batch or queue selection, and false for SecurableUnspecified.
        /// </summary>
        public bool IsRoutePossible()
        {
            return (_selectedCypressItem.ItemType == SecurableObjectType.SecurableDocument ||
                _selectedCypressItem.ItemType == SecurableObjectType.SecurableBatch ||
                _selectedCypressItem.ItemType == SecurableObjectType.SecurableQueue);
        }

        private void OnRoute(object sender, System.EventArgs e)
        {
            try
            {
                DMDocument activeDoc = _docMngr.ActiveDocument;
                if (IsRoutePossible())
                {
                    _cypressAdapter.InvokeRoute();
                }
                else
                {
                    _cypressAdapter.InvokeRoute();
                }
            }
            catch (DMCypressAdapterException cf)
            {
                // ReturnError, ReturnCancel and ReturnDuplicate from InvokeRoute are dropped
                // without a message; only the other codes are shown to the user.
                if ((cf.ErrorCode != CypressAdapter.CypressReturnCodes.ReturnError) &&
                    (cf.ErrorCode != CypressAdapter.CypressReturnCodes.ReturnCancel) &&
                    (cf.ErrorCode != CypressAdapter.CypressReturnCodes.ReturnDuplicate))
                {
                    CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
                }
            }
        }

        /// <summary>
        /// The pane's Save button goes through the same index save as the toolbar handlers, and its
        /// result is not used.
        /// </summary>
        private void OnSave(object sender, EventArgs e)
        {
            try
            {
                SaveDocumentsIndex();
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Every UI update of the pane recomputes the Security and Destroy button states.
        /// </summary>
        private void OnUIUpdated(object sender, EventArgs e)
        {
            UpdateToolbarButtons();
        }

        /// <summary>
        /// Every save in this class goes through the pane's SaveDocumentsIndex. Only
        /// SaveClassification checks the Fail result.
        /// </summary>
        private DMDocument.SaveReturnVals SaveDocumentsIndex()
        {
            return this.CodingPane.SaveDocumentsIndex();
        }


        #endregion

        #region Private Methods
        /// <summary>
        /// Updates the security and delete toolbar buttons
        /// </summary>
        private void UpdateToolbarButtons()
        {
            // Passing null means no queue name is available, so with no active document the
            // selection becomes unspecified and Security is disabled.
            UpdateSecurityButtonState(null);
            // Reads from _documents, which InitializeDocumentsProperties created through
            // DocumentsReference.
            DMDocument activDoc = _documents.GetActiveDocument();
            UpdateDeleteButtonState(activDoc);
            
        }

        /// <summary>
        /// Returns true for a null document. Otherwise routing is refused when the user lacks
        /// Classification permission on the selection, when the doc type names a custom display
        /// specification and the document is not linked yet, or when the collection's CanRoute is
        /// false. For example, a dropped document with a custom display specification that is not
        /// yet linked gives false.
        /// </summary>
        private bool CanRoute(DMDocument activeDoc)
        {
            bool bCanRoute = true;
            if (activeDoc != null)
            {
                // Reuses _secSelectedDoc if any permission check has already run since the last
                // selection change.
                bool bCanClassify = CurrentUserHasPermissionOnSelectedDocOrBatch(
                    _selectedCypressItem.ItemType, DmSecurityPermissionTypes.Classification);
                // Certain custom control descriptions require point to launch. If document is added via drag and drop, the file may not have launched yet, thus we
                // can not yet toggle the buttons.
                if (!bCanClassify || (activeDoc.DocType != null && !string.IsNullOrEmpty(activeDoc.DocType.CustomDisplaySpecificationName) && activeDoc.Linked == false)
                    || !_documents.CanRoute())
                {
                    bCanRoute = false;
                }
            }
            return bCanRoute;
        }

        /// <summary>
        /// Updates the delete button state.  It is enabled only for privileged users with an active document,
        /// unless a single loaded document is linked or being routed.
        /// </summary>
        private void UpdateDeleteButtonState(DMDocument activeDoc)
        {
            // update the delete button state
            if (_cypressAdapter != null)
            {
                // The button starts disabled and stays disabled for non-privileged users and
                // whenever no document is active.
                CypressAdapter.ToolbarBtnState btnState = CypressAdapter.ToolbarBtnState.ButtonDisabled;
                if ((activeDoc != null) && (_docMngr.Settings.OperatorList.CurrentUser.IsPrivileged))
                {
                    // ONLY manual destroy should be allowed for linked documents
                    // do not allow destroying documents that are Linked or attempting to be routed.
                    if ((_docMngr.Documents.Count != 1 || (!activeDoc.Linked && !activeDoc.IsRoutingInProgress())))
                    {
                        btnState = CypressAdapter.ToolbarBtnState.ButtonUntoggled;
                    }
                }
                _cypressAdapter.SetButtonState(CypressAdapter.ToolbarButtonVals.ButtonDestroy, btnState);
            }
        }

        /// <summary>
        /// Priority is the active document first, then the queue name, then nothing. The cached
        /// security is reset before anything else, so the next permission check reloads it for the
        /// new item.
        /// </summary>
        private void GetCurrentlySelectedCypressItem(string qName)
        {
            _secSelectedDoc = null;
            DMDocument activeDoc = _documents.GetActiveDocument();
            if (activeDoc != null)
            {
                // Any Cypress document type other than Document is recorded as a batch.
                _selectedCypressItem.ItemType = (activeDoc.CypressDocumentType == CypressDocType.Document) ?
                    SecurableObjectType.SecurableDocument : SecurableObjectType.SecurableBatch;
                // Written with the invariant culture so that the security dialog and the
                // security-union lookup can read it back with Convert.ToInt32.
                _selectedCypressItem.ItemId = activeDoc.CypressId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (!string.IsNullOrEmpty(qName))
            {
                _selectedCypressItem.ItemId = qName;
                _selectedCypressItem.ItemType = SecurableObjectType.SecurableQueue;
            }
            else
            {
                _selectedCypressItem.ItemType = SecurableObjectType.SecurableUnspecified;
                _selectedCypressItem.ItemId = "";
            }
        }

        /// <summary>
        /// Updates the security button state.
        /// </summary>
        private void UpdateSecurityButtonState(string qName)
        {
            // The selection is recomputed before deciding, so each call to this method also
            // refreshes the selected item and clears the security cache.
            GetCurrentlySelectedCypressItem(qName);

            if (_cypressAdapter != null)
            {
                // The button starts disabled and its state is written in finally, so it is set
                // even when a permission lookup throws; the exception itself still propagates.
                CypressAdapter.ToolbarBtnState btnState = CypressAdapter.ToolbarBtnState.ButtonDisabled;
                try
                {
                    switch (_selectedCypressItem.ItemType)
                    {
                        case SecurableObjectType.SecurableDocument:
                        case SecurableObjectType.SecurableBatch:
                            // Document and batch security is offered only when exactly one
                            // document is loaded; with any other count the button stays disabled.
                            if (_documents.Count == 1)
                            {
                                if (_docMngr.Settings.OperatorList.CurrentUser.IsPrivileged)
                                {
                                    btnState = CypressAdapter.ToolbarBtnState.ButtonUntoggled;
                                }
                                else if (_docMngr.Settings.DoesCurrentUserHavePermission(
                                        _docMngr.Settings.Security.OperatorLevelSecurity.DocSecurity.Security.SecurityUnion,
                                        DmSecurityPermissionTypes.SecurityInvokable))
                                {
                                    // at least the base doc security must allow security invocation for this to 
                                    // potentially be enabled
                                    if (CurrentUserHasPermissionOnSelectedDocOrBatch(
                                        _selectedCypressItem.ItemType, DmSecurityPermissionTypes.BatchDialogInvokable))
                                    {
                                        btnState = CypressAdapter.ToolbarBtnState.ButtonUntoggled;
                                    }

                                }
                            }
                            break;
                        case SecurableObjectType.SecurableQueue:
                            // Queues are not subject to the single-document rule. Privileged
                            // users, or users with BatchDialogInvokable on the queue, enable the
                            // button.
                            if (_docMngr.Settings.OperatorList.CurrentUser.IsPrivileged)
                            {
                                btnState = CypressAdapter.ToolbarBtnState.ButtonUntoggled;
                            }
                            else if (CurrentUserHasPermissionToSelectedQ(DmSecurityPermissionTypes.BatchDialogInvokable))
                            {
                                btnState = CypressAdapter.ToolbarBtnState.ButtonUntoggled;
                            }
                            break;
                    }


                }
                finally
                {
                    _cypressAdapter.SetButtonState(CypressAdapter.ToolbarButtonVals.ButtonSecurity, btnState);
                }
            }

        }

        /// <summary>
        /// Returns null when there is no id. Otherwise ItemId is used as the key into
        /// _docMngr.Queues; the callers reach this only on queue paths.
        /// </summary>
        private CypressQueue GetSelectedQueue()
        {
            CypressQueue q = null;
            if (_selectedCypressItem != null && !string.IsNullOrEmpty(_selectedCypressItem.ItemId))
            {
                q = this._docMngr.Queues[_selectedCypressItem.ItemId];
            }
            return q;
        }

        /// <summary>
        /// Builds the DM-side security item for the selected queue the same way
        /// LaunchSecurityDlgForQueue does, and returns null when no queue is found.
        /// </summary>
        private SecurityItem GetSecurityItemOnSelectedQueue()
        {
            SecurityItem qSecurityUnion = null;

            CypressQueue q = GetSelectedQueue();
            if (q != null)
            {
                SecurableDmObjectQueue secObjInput = new SecurableDmObjectQueue();
                qSecurityUnion = CypressToDmSecurityBridge.GetDmSecurityForCypressSecurity(
                    secObjInput, SecurableObjectType.SecurableQueue,
                    this._docMngr.Settings.OperatorList, this._docMngr.Settings.DocumentTypeList.DocTypeCollection, q.Security, Locator.DocuVaultName, Locator.ServerName);
            }
            return qSecurityUnion;
        }

        /// <summary>
        /// Returns null for any type other than document or batch, and also when DV returns no
        /// security for the id.
        /// </summary>
        private SecurityItemCollection GetSecurityUnionOnSelectedDocOrBatch(SecurableObjectType secType)
        {
            SecurityItemCollection docSecurityUnion = null;

            if (secType == SecurableObjectType.SecurableDocument ||
                secType == SecurableObjectType.SecurableBatch)
            {
                CypressDocType docOrBatch = secType == SecurableObjectType.SecurableDocument ? 
                    CypressDocType.Document : 
                    CypressDocType.Batch;
                int id = Convert.ToInt32(_selectedCypressItem.ItemId, System.Globalization.CultureInfo.InvariantCulture);
                CypressDocId cypressDocId = new CypressDocId(id, docOrBatch);

                // The security item collection for the security union of all users/groups set on
                // document or batch as found in DV
                CypressSecurity docSecurity = DMDocumentSecurity.GetDocSecurityViaMessage(cypressDocId);

                // no document/batch exists for specified id so don't show the security dialog in this case
                if (docSecurity != null)
                {
                    // If the current doc is explicitly secured by its doc type, then change the type to a special value
                    // (and flag to indicate Document By Doc Type Security)
                    // The conversion code then recognizes what to do to treat this specially
                    DMDocument activeDoc = _docMngr.ActiveDocument;
                    // When a classified active document is secured by its doc type, the type
                    // becomes SecurableDocumentByDocType so the conversion treats the union as
                    // doc-type security.
                    if ((activeDoc != null) && 
                        (activeDoc.IsClassified == true) &&                        
                        DMDocumentSecurity.IsDocumentSecuredViaDocTypeSecurity(cypressDocId, activeDoc.DocType.DocumentTypeId))
                    {
                        secType = SecurableObjectType.SecurableDocumentByDocType;
                    }
                    // The list of roles currently in DV is fetched again on every call and passed
                    // to the conversion.
                    docSecurityUnion = CypressToDmSecurityBridge.GetSecurityUnionForCypressSecurity(
                        secType,
                        _docMngr.Settings.OperatorList,
                        docSecurity, _docMngr.Settings.GetRolesInDV(Locator.DocuVaultName, Locator.ServerName));
                }
            }
            return docSecurityUnion;
        }

        private SecurityItemCollection GetSecurityUnionOnSelectedQueue()
        {
            SecurityItemCollection qSecurityUnion = null;

            CypressQueue q = GetSelectedQueue();
            if (q != null)
            {
                qSecurityUnion = CypressToDmSecurityBridge.GetSecurityUnionForCypressSecurity(SecurableObjectType.SecurableQueue,
                    this._docMngr.Settings.OperatorList, q.Security,
                    _docMngr.Settings.GetRolesInDV(Locator.DocuVaultName, Locator.ServerName));
            }
            return qSecurityUnion;
        }


        /// <summary>
        /// Loads the union on the first call after a selection change and then reuses it. secType
        /// is only used for that load, so later calls with a different type read the same cached
        /// union. A null result is not cached and the lookup repeats; a null union means no
        /// permission.
        /// </summary>
        private bool CurrentUserHasPermissionOnSelectedDocOrBatch(SecurableObjectType secType, 
            DmSecurityPermissionTypes permType)
        {
            bool hasPerm = false;
            if (_secSelectedDoc == null)
            {
                _secSelectedDoc = GetSecurityUnionOnSelectedDocOrBatch(secType);
            }

            if (_secSelectedDoc != null && 
                _docMngr.Settings.DoesCurrentUserHavePermission(_secSelectedDoc, permType))
            {
                hasPerm = true;
            }

            return hasPerm;
        }

        /// <summary>
        /// Queue security is not cached: each call rebuilds the union from the queue's current
        /// security.
        /// </summary>
        private bool CurrentUserHasPermissionToSelectedQ(DmSecurityPermissionTypes permType)
        {
            bool hasPerm = false;
            SecurityItemCollection sic = GetSecurityUnionOnSelectedQueue();
            if (sic != null && _docMngr.Settings.DoesCurrentUserHavePermission(sic, permType))
            {
                hasPerm = true;
            }

            return hasPerm;
        }

        /// <summary>
        /// Fetches the queue's batch list and checks Classification permission on the security of
        /// each entry. The first entry the user cannot classify returns false. Entries without DV
        /// security are skipped, and an empty list gives true.
        /// </summary>
        private bool CanRouteQueue(string qName)
        {
            DMQueryResultsCollection col = DvaMessageHelper.GetBatchList(qName);
            foreach (CypressDocId docId in col)
            {
                // The security item collection for the security union of all users/groups set on
                // document or batch as found in DV
                CypressSecurity docSecurity = DMDocumentSecurity.GetDocSecurityViaMessage(docId);

                if (docSecurity != null)
                {
                    // Every entry is converted as SecurableDocument, and the list of DV roles is
                    // fetched again for each entry.
                    SecurityItemCollection sec = CypressToDmSecurityBridge.GetSecurityUnionForCypressSecurity(
                        SecurableObjectType.SecurableDocument,
                        this._docMngr.Settings.OperatorList, 
                        docSecurity, _docMngr.Settings.GetRolesInDV(Locator.DocuVaultName, Locator.ServerName));

                    // these should have same security as queue so if one doc can't be classified.
                    if (sec == null || !this._docMngr.Settings.DoesCurrentUserHavePermission(sec,
                        DmSecurityPermissionTypes.Classification))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion

        #region Document Events

        /// <summary>
        /// When PageMoving has already vetoed the change, ReturnError is answered with no second
        /// prompt. Otherwise SaveClassification prompts the user and its code becomes the answer.
        /// </summary>
        private void DocumentChanging(object sender, DocumentChangingEventArgs e)
        {
            try
            {
                if (_cancelBeforeDocChange)
                {
                    e.ReturnCode = CypressAdapter.CypressReturnCodes.ReturnError;
                }
                else
                {
                    e.ReturnCode = SaveClassification();
                }

                // Cleared after every change attempt, so a veto from one page move applies only to
                // the document change that immediately follows it.
                this._cancelBeforeDocChange = false;
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        /// <summary>
        /// Refreshes the pane's UI, index and routing controls for the new document and sets
        /// PromptDocTypeChange. It then recomputes the selection with the event's queue name, so a
        /// queue is picked up when no document is active.
        /// </summary>
        private void DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            try
            {
                this.CodingPane.Cursor = Cursors.WaitCursor;
                this.CodingPane.UpdateUI(false);
                this.CodingPane.RefreshIndexControls(false, true);
                this.CodingPane.RefreshRoutingControls();

                CodingPane.PromptDocTypeChange = true;
                UpdateSecurityButtonState(e.QueueName);
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
            finally
            {
                this.CodingPane.Cursor = Cursors.Default;
            }

        }

        /// <summary>
        /// Passes null, so on a selection change a queue selection is dropped in favour of the
        /// active document or unspecified. The security cache is reset as a side effect.
        /// </summary>
        private void OnSelectionChanged(object sender, OnSelectionChangedEventArgs e)
        {
            try
            {
                this.CodingPane.UpdateUINoRefresh();
                UpdateSecurityButtonState(null);
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        /// <summary>
        /// Opens the dialog for the stamp type given in the event. It exits silently when
        /// classification is disabled, and with a warning when a linked doc type's document is not
        /// yet linked. Pane values are copied into the document before the dialog opens, and the
        /// document is saved only on OK.
        /// </summary>
        private void OnStampDoubleClicked(object sender, OnStampActivatedEventArgs e)
        {
            try
            {
                if (_documents != null)
                {
                    DMDocument activeDoc = _documents.GetActiveDocument();
                    if (activeDoc != null)
                    {
                        if (CodingPane.ClassificationEnabled == false)
                        {
                            return;
                        }

                        if (activeDoc.DocType != null)
                        {
                            if (activeDoc.DocType.LinkedDocType && (activeDoc.Linked == false))
                            {
                                CommonUIFunctions.FormattedMessageBox(
                                    this.CodingPane,
                                    DMResources.msgMustClassifyBeforeChangeStamp,
                                    this.CodingPane.CustomControlDescription, DMResources.msgDmTitle, MessageBoxIcon.Warning);
                                this.CodingPane.Focus();
                                this.CodingPane.Select();
                                return;
                            }
                        }

                        RefreshDocumentsIndexFromCodingPane();
                        StampDialogManager dialogManager = new StampDialogManager(_docMngr);
                        // The event's stamp type is cast to StampTypes. When the returned stamp id
                        // is empty, no dialog opens.
                        string stampId = activeDoc.GetStampId((StampTypes)e.StampType);
                        if (stampId.Length > 0)
                        {
                            StampDialog stampDialog = dialogManager.GetInstance(stampId);
                            DialogResult dr = stampDialog.ShowDialog();
                            if (dr == DialogResult.OK)
                            {
                                // A Save(true) result other than Success leaves the index controls
                                // and filter criteria as they are.
                                if (activeDoc.Save(true) == DMDocument.SaveReturnVals.Success)
                                {
                                    this.CodingPane.RefreshIndexControls(false, true);
                                    this.CodingPane.ReapplyAvancedFilterCriteria();
                                }
                            }
                        }
                    }
                }
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        /// <summary>
        /// The stamping notice appears only when the pane is enabled and the active document
        /// forbids stamping, and it uses a do-not-show-again box keyed by StampPermissionMessage.
        /// The UI update, value copy and control refresh that follow run in every case.
        /// </summary>
        private void OnStampAllowed(object sender, OnStampAllowedEventArgs e)
        {
            try
            {
                if (this.CodingPane.Enabled == true)
                {
                    DMDocument activeDoc = _docMngr.ActiveDocument;

                    if (activeDoc != null && activeDoc.IsStampingAllowed == false)
                    {
                        CommonUIFunctions.ShowDoNotShowAgainMessageBox(
                        _classifyDocker.UserControlOcx, DMResources.msgClassificationTitle, DMResources.msgStampNotAllowed, DMResources.msgDmTitle, "StampPermissionMessage");

                    }
                }

                CodingPane.UpdateUI();
                RefreshDocumentsIndexFromCodingPane();
                CodingPane.RefreshIndexControls(false, true);

            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        private void OnDocumentDirtyChange(object sender, OnDocumentDirtyChangeEventArgs e)
        {
            try
            {
                // we just need to update button status
                this.CodingPane.UpdateButtonStatus();
            }
            catch (DMCypressAdapterException dex)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, dex.Message);
            }
        }

        /// <summary>
        /// The Yes/No/Cancel answer goes back to the collection through e.UserResponse. If showing
        /// the box throws an adapter exception, the response is left unset.
        /// </summary>
        private void OnDataHasChangedBeforeSave(object sender, OnDataHasChangedBeforeSaveEventArgs e)
        {
            try
            {
                // notify that someone else saved the classification and lets see what the user wants to do
                e.UserResponse = CommonUIFunctions.DMMessageBox(this.CodingPane, DMResources.msgConcurrentSaveWarning,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
            }
            catch (DMCypressAdapterException csw)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, csw.Message);
            }
        }

        /// <summary>
        /// A change in page count triggers a full UpdateUI of the pane.
        /// </summary>
        private void PageCountChanged(object sender, PageCountChangedEventArgs e)
        {
            try
            {
                this.CodingPane.UpdateUI();
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        /// <summary>
        /// A change in document status also triggers a full UpdateUI.
        /// </summary>
        private void DocStatusChanged(object sender, DocStatusChangedEventArgs e)
        {
            try
            {
                this.CodingPane.UpdateUI();
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        /// <summary>
        /// Copies the pane's control values into the document, then runs SaveClassification. Only
        /// ReturnError sets the flag, so the DocumentChanging that follows refuses the switch. For
        /// example, the user answers Yes to the linked-type warning, ReturnError comes back, and
        /// the page stays put; ReturnNone or ReturnSuccess let the move go ahead.
        /// </summary>
        private void PageMoving(object sender, PageMovingEventArgs e)
        {
            try
            {
                this.CodingPane.SaveCurrentControlsValues();
                if (SaveClassification() == CypressAdapter.CypressReturnCodes.ReturnError)
                {
                    // If SaveClassification throws before this point, the flag keeps its previous
                    // value; DocumentChanging clears it after every change attempt.
                    _cancelBeforeDocChange = true;
                }
                else
                {
                    _cancelBeforeDocChange = false;
                }

            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        private void AfterDocumentRefreshed(object sender, AfterDocumentRefreshedEventArgs e)
        {
            try
            {
                // Uses RefreshIndexControls(false, false), while the refreshes after saves, stamps
                // and document changes use (false, true).
                CodingPane.RefreshIndexControls(false, false);
            }
            catch (DMCypressAdapterException dae)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, dae.Message);
            }

        }

        // Note rather than modeling our event pipeline after Imaging's with each event handler "doing a bit" of work, we have
        // model it in a physical 1 to 1 way.  So pageview changed event and ticket view changed event simply are pass throughts here
        // to the existing refresh code paths.
        private void TicketViewChanged(object sender, TicketViewChangeEventArgs e)
        {
            try
            {
                // A ticket view change only updates the pane without refreshing it, like a page
                // view change.
                this.CodingPane.UpdateUINoRefresh();
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        private void OnSelChanged(object sender, OnSelChangedEventArgs e)
        {
            try
            {
                // we just need to update button status
                this.CodingPane.UpdateButtonStatus();
            }
            catch (DMCypressAdapterException dex)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, dex.Message);
            }
        }

        private void PageViewChanged(object sender, PageViewChangedEventArgs e)
        {
            try
            {
                // A page view change follows the same no-refresh UI update as a ticket view
                // change.
                this.CodingPane.UpdateUINoRefresh();
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        private void OnCypressAdapterException(object sender, OnCypressAdapterExceptionEventArgs e)
        {
            // Adapter exceptions raised inside the collection arrive here as events and are shown
            // the same way as the ones caught in the handlers.
            CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, e.Exception.Message);
        }
        #endregion

        /// <summary>
        /// Copies control values into the document. Adapter errors are shown here and not rethrown,
        /// so callers such as OnStampDoubleClicked and OnStampAllowed carry on afterwards.
        /// </summary>
        private void RefreshDocumentsIndexFromCodingPane()
        {
            try
            {
                this.CodingPane.SaveCurrentControlsValues();
            }
            catch (DMCypressAdapterException cf)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this.CodingPane, cf.Message);
            }
        }

        private bool IsClassificationEnabled()
        {
            // Answers the collection's OnActivatingStampOnActiveDocument request with the pane's
            // current ClassificationEnabled value.
            return CodingPane.ClassificationEnabled;
        }

        #region Public Properties

        /// <summary>
        /// Gets a reference to the document classification collection.
        /// </summary>
        public DMDocumentsCollection DocumentsReference
        {
            get
            {
                // Creates the collection on first read from the adapter and the document manager's
                // settings. After Dispose has nulled the field, the next read creates a new
                // collection with no handlers attached.
                if (_documents == null)
                {
                    _documents = new DMDocumentsCollection(_cypressAdapter, _docMngr.Settings);
                }
                return _documents;
            }
        }

        /// <summary>
        ///     Gets a reference to classification pane 
        /// </summary>
        public CodingPane CodingPane
        {
            get
            {
                // Returns null when the docker hosts anything other than a CodingPane. Every use
                // of CodingPane in this class assumes the pane is present.
                return _classifyDocker.DockedControl as CodingPane;
            }
        }
        #endregion
    }
}
