using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using Sage.Windows;
using Sage.Windows.Forms.Controls;
using Sage.Windows.Forms.SyncfusionExtensions;
using Sage.Messaging;
using Sage.Diagnostics;
using VelraZo.CypressUIAdapters;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using VelraZo.DMBusiness;
using VelraZo.DMData;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMIndex;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;
using Sage.UI.AppShell;


namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for CodingPane.
	/// </summary>
	public partial class CodingPane : System.Windows.Forms.UserControl
	{
		#region CodingPane Properties

		/// <summary>
		/// Access to the help provider used by the classification pane.
		/// </summary>
		public Sage.UI.Help.HelpProvider CodingPaneHelpProvider
		{
			get
			{
				return( _helpProvider );
			}
		}

		/// <summary>
		/// CurrentdocumentType returns the currently selected DocumentType,
		/// or null if no document type is selected
		/// </summary>
		public DocumentType CurrentdocumentType 
		{
			get
			{
				if (_docManager != null)
				{
					DMDocument doc = _docManager.ActiveDocument;
					// With the editable list empty on a classified document, the type is read from
					// the read-only label instead, because the label carries the saved type while
					// the list is hidden.
					if (doc != null && DocumentTypes.Text.Length <= 0 && doc.IsClassified)
					{
						return _dtList.DocTypeCollection.GetDocumentTypeByDescription(lblReadonlyDocType.Text);
					}
				}

				// Returns null when the text matches no known description, including an empty list
				// text.
				return _dtList.DocTypeCollection.GetDocumentTypeByDescription(DocumentTypes.Text);
			}
		}

		/// <summary>
		/// Flag for disabling or enabling the ClassificationPane user control.
		/// </summary>
		public bool DisableControl
		{
			get
			{
				return _disableControl;
			}

			set
			{
				_disableControl = value;
			}
		}

		/// <summary>
		/// Determines whether the prompt to accept Document Type changes appears or not.
		/// </summary>
		public bool PromptDocTypeChange
		{
			get
			{
				return _bPromptDocTypeChange;
			}

			set
			{
				_bPromptDocTypeChange = value;
			}
		}

		/// <summary>
		/// Useful for tracking enabled state independent of the overall
		/// control's Enabled state.
		/// </summary>
		public bool EnabledOverride
		{
			get
			{
				return _enabledOverride;
			}
			set
			{
				_enabledOverride = value;
			}
		}

	

		public IAppShell AppShell
		{
			get
			{
				return _appShell;
			}
			set
			{
				_appShell = value;
			}
		}

		/// <summary>
		/// Unlike AccessibleDescription, this is a property that the classification object model will use and expose as its own
		/// custom classification accessible description.
		/// </summary>
		public string CustomControlDescription
		{
			get { return _sCustomAccessibleDescription; }
		}

		/// <summary>
		/// Returns whether the classification control panel is enabled or not
		/// </summary>
		public bool ClassificationEnabled
		{
			get { return _pnlControlsEnabled; }
		}

		private ComboBox DocumentTypes
		{
			get 
			{
				// The list control is built on first use and reused after that. It needs
				// _docManager, so InitReferenceCache must have run before this property is read.
				if ( cboDocumentTypes == null )
				{
					Index idx = _docManager.Settings.IndexList["CP_DM_TYPE"];
					cboDocumentTypes = new ClassificationDocTypeListIndexControl( idx, _docManager );
					cboDocumentTypes.HasValidAppShellInstance = (AppShell != null) ? true : false;
				}

				return cboDocumentTypes.InnerControl as ComboBox;
			}
		}

		#endregion CodingPane Properties

		/// <summary>
		/// Initialize the cache of any data that requires a reference to the DocumentManager object.
		/// This function is called from the DocumentManager object.
		/// </summary>
		/// <param name="dm">The DocumentManager object.</param>
		public void InitReferenceCache( DocumentManager dm )
		{
			ArgumentValidator.ValidateNonNullReference( dm, "dm", "CodingPane.InitReferenceCache" );

			_docManager = dm;
		    _dtList = dm.Settings.DocumentTypeList;
			_ctrlGenerator = new DMPresentation.IndexControlFactory( dm );
			_rbrDocumentHelper = new RBRDocumentHelper( _docManager );

            // Adds the routing helper to the before-save handlers. Calling InitReferenceCache
            // again adds the handler again.
            OnBeforeSave += new ClassificationPaneEventHandlers( _rbrDocumentHelper.OnBeforeSave );
		}


		/// <summary>
		/// Called from the Active Document manager's .Refresh function as part of the Refresh 
		/// process when file selections change. This function will update the UI so only
		/// available functionality is visible
		/// </summary>
		public void UpdateUI()
		{
			InternalUpdateUI( true );
		}

		/// <summary>
		/// Called from the Active Document manager's .Refresh function as part of the Refresh 
		/// process when file selections change. This function will update the UI so only
		/// available functionality is visible
		/// </summary>
		/// <param name="updateToolbarButtons">
		/// Whether to update the toolbar buttons to reflect the state of the classification pane.
		/// true will cause the toolbar button state to reflect the state of the classification pane,
		/// false will leave it the same as it was before this functions call.
		/// </param>
		public void UpdateUI( bool updateToolbarButtons )
		{
			InternalUpdateUI( updateToolbarButtons );
		}

		/// <summary>
		/// A subset of the full UpdateUI function, this function will update the UI in such a way as the 
		/// control's UI state will reflect the state of the objects based on the active document.
		/// </summary>
		public void UpdateUINoRefresh()
		{
			try
			{
				if ( _docManager != null )
				{
					// If we can't classify, then disable this control.
					bool bCanClassify = _docManager.Documents.CanClassify();
					this.Enabled = bCanClassify;
				}
			}
			catch( DMCypressAdapterException ex )
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException( this, ex.Message );
			} // end catch			
		}

		/// <summary>
		/// This function updates the states of the buttons on the Classification pane.
		/// </summary>
		public void UpdateButtonStatus()
		{
			// Save and Cancel start disabled and are only turned on when a type is chosen and the
			// document has unsaved changes.
			bool bEnableSaveCancelButtons = false;
			DMDocument doc = _docManager.ActiveDocument;
			if (_docManager.Documents != null && _docManager.Documents.CanRoute())
			{
				cmdRoute.Enabled = true;
				cmdHelp.Enabled = true;
			}
			else
			{
				cmdRoute.Enabled = _pnlControlsEnabled;
				cmdHelp.Enabled = _pnlControlsEnabled;
			}

			// Save button will be available if the document type is set and the document manager is dirty.
			if ((CurrentdocumentType != null) && (doc != null) && doc.IsDirty)
			{
				bEnableSaveCancelButtons = true;
			}

			// Cancel Button will be enabled based on the Save button's state.
			cmdSave.Enabled = cmdCancel.Enabled = bEnableSaveCancelButtons && _pnlControlsEnabled;

			// Subscribers to the button status events can only turn a button off here, never on,
			// because each event is raised only when the button is already enabled.
			if (cmdSave.Enabled)
			{
				cmdSave.Enabled = FireChangeSaveButtonStatusEvent();
			}
			if (cmdCancel.Enabled)
			{
				cmdCancel.Enabled = FireChangeCancelButtonStatusEvent();
			}
			if (cmdRoute.Enabled)
			{
				cmdRoute.Enabled = FireChangeRouteButtonStatusEvent();
			}

			CypressAdapter cypAdapter = _docManager.Documents.CypressAdapter;
			// On a native scan document, the route permission also decides whether the whole pane
			// stays editable. When it is denied, the panels are disabled and the method returns
			// before the toolbar buttons are updated.
			if (cmdRoute.Enabled && cypAdapter.IsScanDocNativeFile() && doc != null)
			{
				// Check Permissions for Classifying DOC ,when a scanDoc is native file setting ,invoked  through context menu
				_pnlControlsEnabled = cmdRoute.Enabled = DoesCurrentUserHavePermissionIfScanDocIsNativeFile(_docManager);
				if(!_pnlControlsEnabled)
				{
					pnlDocType.Enabled = _pnlControlsEnabled;
					pnlCustom.Enabled = _pnlControlsEnabled;
					SetEnabledOrDisabledAllControlsInPanel(_pnlControlsEnabled,_pnlRoutingControlsEnabled);
					return;
				}
			}

			try
			{
				// Now doing the toolbar buttons - Responsible for Toolbar(RTB) and General Toolbar(GT) buttons
				if (cypAdapter != null)
				{
					// Every toolbar button follows the Route button state, so Save, Cancel, Help
					// and Classify are hidden whenever routing is not allowed.
					CypressAdapter.ShowButtonVals showButtonVal = CypressAdapter.ShowButtonVals.HIDE;
					if (cmdRoute.Enabled)
					{
						showButtonVal = CypressAdapter.ShowButtonVals.SHOW;
					}
					cypAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.TBV_BTN_ROUTE, showButtonVal);
					cypAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.TBV_BTN_SAVE, showButtonVal);
					cypAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.TBV_BTN_CANCEL_CLASSIFY, showButtonVal);
					cypAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.TBV_BTN_HELP, showButtonVal);
					cypAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.TBV_BTN_CLASSIFY, showButtonVal);
				}
			}
			catch (DMCypressAdapterException e)
			{
				// An adapter error is reported and then ignored, so the pane's own buttons keep
				// the state set above.
				CommonUIFunctions.ShowMessageOnCypressAdapterException(this, e.Message);
				// continue with execution
			}
		}


		/// <summary>
		/// Makes sure that the current control values reflect the active document and refreshes
		/// the control if necessary.  Draws previously placed stamps.
		/// </summary>
		public void RefreshIndexControls( bool bClassifyNew, bool redrawStamps )
		{
			try
			{
				// Layout and cursor are restored in the finally block, so an adapter exception
				// cannot leave the pane suspended or busy.
				SuspendLayout();
				this.Cursor = Cursors.WaitCursor;

				DocumentType docType = null;
				DMDocument doc = _docManager.ActiveDocument;

				// If document type was changed from drop down menu or other UI,
				// we are classifying the document for the first time (or classifying a new document 
				// type).  In other contexts, such as when a new doc is selected, we update
				// our controls to reflect what exists on the doc, so we don't need to reclassify.
				if (bClassifyNew)
				{
					// A new classification reads the type from the list. Other refreshes take it
					// from the saved document so that existing values are shown rather than
					// replaced.
					docType = CurrentdocumentType;

					if (docType != null)						 
					{
						// Clear all of the index controls
						ClearIndexes();

						// Set the Document Type index on the DMDocument directly.
						if ( doc != null )
						{	
							// We're about to classify our document.  
							// We need to do a stamp redraw, so the doc is flagged
							// as dirty.
							doc.SetIndexValue( "CP_DM_TYPE", docType.Description, false );

							// request event of classification to load data when appropriate.
							doc.OnDocumentTypeChange( docType );

							// Update our DocType control since they could have changed via an index "change" (classify) event
							cboDocumentTypes.Value = docType.Description;
						}				
					}
				}
				else
				{
					// Clear the document type control directly since this value is contained
					// hidden in a different structure and therefore won't be cleared below.
					ClearDocumentType();

					// Set the label to the saved database value.
					if ( doc != null )
					{
					    docType = doc.DocType;

                        if (docType != null)
                        {
                            // Update Document type control.
                            if ((cboDocumentTypes != null))
                            {
                                cboDocumentTypes.Value = docType.Description;
                            }
                        }			
					}
				}

				// Only go through this logic if we have teh inbox visible or there is a valid doc type
				if (docType != null && this.Visible)
				{
					// Update the doc type index control to reflect any changes.
					DocumentType pDoucmentType = GetFormerDocumentTypeFromDMDoc(doc);
					CreateIndexesForDocumentType(docType,pDoucmentType);

					if (redrawStamps)
					{
						// Stamps are redrawn only when a type was resolved and the pane is
						// visible. Hidden panes skip index creation and stamping entirely.
						doc.ApplyStampsToActiveDocument(bClassifyNew);
					}

				}
				
				// Update the scrollviewer
				pnlMain.RefreshScrollDisplay();
					
				// Panel enable states are reapplied after the index controls are rebuilt, so newly
				// created controls take the current state.
				SetEnabledOrDisabledAllControlsInPanel(_pnlControlsEnabled, _pnlRoutingControlsEnabled);

				UpdateButtonStatus();

				// If we can't classify deactivate stamps on the document to ensure no stamps appear on it
				if( ClassificationEnabled == false  && doc != null)
				{
					doc.DocAdapter.DeActivateStamps( doc.DocuVaultName, doc.CypressId );
				}
			}
			catch( DMCypressAdapterException ex)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException( this, ex.Message );
			} // end catch
            finally
            {
                this.ResumeLayout();
                this.Cursor = Cursors.Default;
            }
		}

		/// <summary>
		/// Saves the values of the Classification UI Index controls to the Active document manager
		/// </summary>
		/// <returns>Result of the document save process.</returns>
		public DMDocument.SaveReturnVals SaveDocumentsIndex()
		{
            // Returned as is when the pane is disabled or no type is chosen, because no save is
            // attempted in that case.
            DMDocument.SaveReturnVals result = DMDocument.SaveReturnVals.NEW_DOC_CREATED;
            bool bRefreshControls = false;

			if ( (_docManager != null) && (_docManager.ActiveDocument != null))
			{

				if ( (this.Enabled) && (CurrentdocumentType != null))
				{
					// Refresh Classification pane if not a received stamped doc.
					//This has to be done to ensure that the classification pane contains only
					//the classification stamps and no received stamps.
					bRefreshControls = !_docManager.ActiveDocument.IsReceivedStamped;
					
					try
					{
						this.Cursor = Cursors.WaitCursor;

						// When the batch check refuses the change, pending edits are dropped and
						// the pane reloads from the saved document. The caller then sees the
						// existing document as unchanged.
						if (IsSaveClassificationAllowedForBatch() == false)
						{
							_docManager.ActiveDocument.Cancel();
							RefreshIndexControls(false, true);
							return DMDocument.SaveReturnVals.EXISTING_DOC_STILL_AVAILABLE;
						}

						// Refresh the Parent Form to see the changes in UI
						if (ParentForm != null)
						{
							ParentForm.Refresh();
						}

						try
						{
							// this is used to phase out issues with classification control values being "lost" without changes being saved
							SaveCurrentControlsValues();
						}
						catch (DMCypressAdapterException ex)
						{
							CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
						} 

						// Save the document and notify the document manager of the result.
						result = _docManager.ActiveDocument.Save( true );
						if ((result == DMDocument.SaveReturnVals.EXISTING_DOC_STILL_AVAILABLE)
							  || (result == DMDocument.SaveReturnVals.NEW_DOC_CREATED)
							  || (result == DMDocument.SaveReturnVals.SUCCESS))
						{
							// These three results count as success, and the pane reloads from the
							// saved state.
							bRefreshControls = true;
						}
						else if (result == DMDocument.SaveReturnVals.BATCH_IN_USE)
						{
                            // A batch in use is treated as temporary only for inbox and query
                            // native files. In every other case it is reported as already
                            // released, and the pane is not refreshed.
                            if ((_docManager.Documents.CypressAdapter.IsInboxDocNativeFile()) 
                                 || _docManager.Documents.CypressAdapter.IsQueryDocNativeFile())
                            {
	                            MessageBoxHelper.Show(this, DMResources.msgBatchInUse, DMResources.msgClassificationTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
							}
							else
							{
                                MessageBoxHelper.Show(this, DMResources.msgCannotSaveBatchAlreadyReleased, DMResources.msgClassificationTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
							}
						}
						else if (result == DMDocument.SaveReturnVals.DOC_ALREADY_REMOVED)
						{
                            MessageBoxHelper.Show(this, DMResources.msgCannotModifyDoc, DMResources.msgClassificationTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
							bRefreshControls = true;
						}
						else if(result == DMDocument.SaveReturnVals.ALREADY_UNLINKED)
						{
							MessageBoxHelper.Show(this, DMResources.msgCannotUnlinkAlreadyUnlinked, DMResources.msgClassificationTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
							bRefreshControls = true;
						}
						
						// Turns the type-change warning back on after a save attempt, so the next
						// type change prompts again.
						PromptDocTypeChange = true;
					}
					finally
					{
						this.Cursor = Cursors.Default;
					}
				}
			}
			else
			{
				// With no manager or no active document, only the refresh happens, and the default
				// result is returned.
				bRefreshControls = true;
			}

			if (bRefreshControls)
			{
                RefreshIndexControls(false, true);
                RefreshRoutingControls();
			}

            return result;
		}

		/// <summary>
		/// Saves current control values
		/// </summary>
		public void SaveCurrentControlsValues()
		{
			try
			{
				DMDocument doc = _docManager.ActiveDocument;
				if (doc != null)
				{
					// we use the cboDocumentTypes instead of the this.DocumentTypes in-case it is disabled/readonly from the view after the user saved classification
					if (cboDocumentTypes != null)
					{
						doc.SetIndexValue(cboDocumentTypes.IndexRef.Id, cboDocumentTypes.CypressValue, false);
					}

					// save the controls values for the index controls (CP_DM_ shown based on doc type & CP_RB_ for routing currently)
					foreach (object docIndexControl in _dynamicControls)
					{
						IIndexControl indexControl = docIndexControl as IIndexControl;
						if (indexControl != null)
						{
							doc.SetIndexValue(indexControl.IndexRef.Id, indexControl.CypressValue, false);
						}
					}
				}
			}
			catch (DMCypressAdapterException ex)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
			}
		}

		/// <summary>
		/// Fires Save button click event
		/// This simulates a user save action that will save the classification (index) values.
		/// </summary>
		public void ForceSave()
		{
			// This simulates a user save action that will save the classification index values.
			// Is basically triggering the click event on the Save button
			cmdSave_Click( cmdSave, new EventArgs() );
		}

		/// <summary>
		/// Called from the Active Document Manager's .Refresh function as part of the Refresh 
		/// process when file selections change. This function will update the UI so only
		/// available functionality is visible.
		/// </summary>
		/// <param name="updateToolbarButtons">
		/// Whether to update the toolbar buttons to reflect the state of the classification pane.
		/// true will cause the toolbar button state to reflect the state of the classification pane,
		/// false will leave it the same as it was before this functions call.
		/// </param>
		private void InternalUpdateUI( bool updateToolbarButtons )
		{
			// Enabled is forced to true first. From then on, availability is expressed through the
			// inner panels, because the pane itself must stay enabled.
			this.Enabled = true;

			try
			{
				if ( _docManager != null )
				{
					// The name is the opposite of its use: true means the panels are enabled.
					// bDontDisableTime carries the same value for the routing panels.
					bool bDisable = true;
                    bool bDontDisableTime = bDisable;
					DMDocument doc = _docManager.ActiveDocument;

					// If we can't classify, then disable this control.
					if ( !_docManager.Documents.CanClassify() )
					{
						if (doc != null)
						{
							// This stays true only when the selection holds at most one document
							// and stamping is allowed. Example: two selected documents gives
							// false, and a single document with stamping not allowed also gives
							// false.
							bDisable = (_docManager.Documents.Count <= 1) && (doc.IsStampingAllowed ? bDisable : false) ? true : false;
                            bDontDisableTime = bDisable;
						}

						// When classifying is not possible, a single stampable document still has
						// its type cleared, and both flags end up false, so both panel groups are
						// disabled.
						if ( bDisable == true )
						{
							ClearDocumentType();
							lblReadonlyDocType.Text = DMResources.msgEmpty;
                            bDontDisableTime = bDisable = false;
						}
					}

					// Update the document type control label.
					if (doc != null)
					{
						bool readOnly = false;
						DocumentType docType = doc.DocType;
						if (docType != null)
						{
							// The type is shown as a read-only label when its display conditions
							// fail, the document is linked, or it already carries a routing
							// tracking id.
							readOnly = !docType.DisplayConditionsMet || doc.Linked || (GetRoutingTrackingId().Equals(Guid.Empty) == false);

							lblReadonlyDocType.Text = docType.Description;

							// if something has gone wrong with the adapter and we can't classify deactivate stamps on the document
							// to ensure no stamps appear on it
							if( docType.LinkedDocType && AppShell == null )
							{
                                bDisable = false;
							}

                            if (bDisable == false)
                            {
                                doc.DocAdapter.DeActivateStamps(doc.DocuVaultName, doc.CypressId);
                            }
						}

						// Exactly one of the label and the list is visible at any time.
						DocumentTypes.Visible = !(lblReadonlyDocType.Visible = readOnly);
					}

					CypressAdapter cypAdapter = _docManager.Documents.CypressAdapter;
					if ( (cypAdapter != null) && (bDisable == false) )
					{
						// When the adapter exists and the panels would be disabled, the caller's
						// toolbar flag decides the enabled state instead.
						bDisable = updateToolbarButtons;		// maintain the value the outer caller passed in.
					}

					// Responsible for enabling/disabling the Pane		
					if (bDisable && cypAdapter.IsScanDocNativeFile())
					{
						// Check Permissions for Classifying DOC ,when a scanDoc is native file setting ,invoked from ScanView through context menu
						if (doc != null)
						{
							// Cannot set the Enable Property of the CodingPane directly.
							// so first set it on pnlDocType and pnlCustom and set the other control visibility based on this
							_pnlControlsEnabled = _pnlRoutingControlsEnabled
												= bDisable = DoesCurrentUserHavePermissionIfScanDocIsNativeFile(_docManager);
						}

						if(!bDisable)
						{
							pnlDocType.Enabled = bDisable;
							pnlCustom.Enabled = bDisable;
							SetEnabledOrDisabledAllControlsInPanel(_pnlControlsEnabled, _pnlRoutingControlsEnabled);
							return;
						}
					}

					_pnlControlsEnabled = bDisable;

					// Routing panels use their own flag, so they can be enabled while the index
					// panels are not.
					_pnlRoutingControlsEnabled = bDontDisableTime;

					//Cannot set the Enable Property of the CodingPane, so first set it on pnlDocType and pnlCustom 
					//and set the other control visibility based on this
					pnlDocType.Enabled = bDisable;
					pnlCustom.Enabled = bDisable;
					SetEnabledOrDisabledAllControlsInPanel(_pnlControlsEnabled, _pnlRoutingControlsEnabled);

					// Now doing the toolbar buttons - Responsible for Toolbar(RTB) and General Toolbar(GT) buttons
					if (updateToolbarButtons)
					{
						UpdateButtonStatus();
					}

					// Raised only after every panel state is set, so handlers see the final state.
					if (UIUpdated != null)
					{
						UIUpdated( this, new EventArgs() );
					}
				}
			}
			catch( DMCypressAdapterException ex )
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException( this, ex.Message );
			} // end catch
		}

		private SecurityItemCollection GetSecurityUnionOnSelectedDocOrBatch(DocumentManager _docMngr, SecurableObjectType secType)
		{
			SecurityItemCollection secColl = null;
			// Only document and batch types are looked up. Any other type returns null, which
			// callers treat as no permission.
			if( secType == SecurableObjectType.DocumentFile || secType == SecurableObjectType.DocumentFileBatch)
			{

				CypressDocType cypType = secType == SecurableObjectType.DocumentFileBatch ? CypressDocType.BATCH : CypressDocType.DOCUMENT;
                // ActiveDocument is dereferenced here before the null check further down, so there
                // must be an active document.
                CypressDocId cypSrcId = new CypressDocId(_docMngr.ActiveDocument.CypressId, cypType);
				// if security object does not exist, this function will return null.
				CypressSecurity cypSec = DMDocumentSecurity.GetDocSecurityViaMessage( cypSrcId );
				if( cypSec != null )
				{
				    DMDocument doc = _docMngr.ActiveDocument;
                    // A classified document secured through its type's security is evaluated with
                    // the document-type security kind instead.
                    if (( doc != null ) && (doc.IsClassified) && ( DMDocumentSecurity.IsDocumentSecuredViaDocTypeSecurity( cypSrcId, doc.DocType.DocumentTypeId ))) 
                    {
                        secType = SecurableObjectType.DocumentFileSecureViaDocTypeSecurity;                        
                    }
                    
                    secColl = CypressToDmSecurityBridge.GetSecurityUnionForCypressSecurity(
                        secType,
						_docMngr.Settings.OperatorList, cypSec, 
						_docMngr.Settings.GetRolesInDV(Locator.DocuVaultName,Locator.ServerName));
				}
			}
			return secColl;
		}

		private bool CurrentUserHasPermissionOnSelectedDocOrBatch(DocumentManager _docMngr, SecurableObjectType secType, DmSecurityPermissionTypes permType)
		{
			bool bHasPermission = false;
			// The last looked-up security union is kept in _secSelectedDoc, even when the check
			// fails.
			_secSelectedDoc = GetSecurityUnionOnSelectedDocOrBatch( _docMngr, secType );
			if( _secSelectedDoc != null && _docMngr.Settings.DoesCurrentUserHavePermission(_secSelectedDoc, permType ) )
			{
				bHasPermission = true;
			}
			return bHasPermission;
		}

		private bool DoesCurrentUserHavePermissionIfScanDocIsNativeFile(DocumentManager _docManager)
		{
			CypressAdapter _cypAdapter = _docManager.Documents.CypressAdapter;
			DMDocument doc = _docManager.ActiveDocument;
			SelectedCypressItem	inboxItem = new SelectedCypressItem();
			bool bVal = false;

			if (doc != null)
			{
				// Privileged users pass without any check. Others pass on the operator-level
				// modify right, or else on the document or batch rights.
				if (_docManager.Settings.OperatorList.CurrentUser.IsPrivileged == false)
				{
					inboxItem.ItemType =  doc.CypressDocumentType == (CypressDocType.BATCH) ?
							SecurableObjectType.DocumentFileBatch : SecurableObjectType.DocumentFile;

					// See if the Operator has the operator level permission to modify documents, if yes don't do further checks.
					bVal = _docManager.Settings.DoesCurrentUserHavePermission( 
															_docManager.Settings.Security.OperatorLevelSecurity
															.DocSecurity.Security.SecurityUnion,
															DmSecurityPermissionTypes.ModifyDocuments
															);
					// cannot resolve by Operator level security, check for selected Doc or Batch security permissions
					if( bVal == false )
					{
						bVal = CurrentUserHasPermissionOnSelectedDocOrBatch(
							_docManager, inboxItem.ItemType, 
							DmSecurityPermissionTypes.ModifyDocumentLevelSecurityPlusFile );
					}
				}
				else
				{
					// With no active document the result is false, so the pane is treated as not
					// permitted.
					bVal = true; // Privilegded user
				}	
			}
			return bVal;
		}

		public bool IsSaveClassificationAllowedForBatch()
		{
			CypressAdapter cypAdapter = _docManager.Documents.CypressAdapter;
			DMDocument doc = _docManager.ActiveDocument;
			SelectedCypressItem	inboxItem = new SelectedCypressItem();
			bool result = true;

			// this bit is responding to Batch operations only
			if ((cypAdapter.GetControlType() == CypressAdapter.CypressControlTypes.CT_INBOX_ITEM_DISPLAY) && ( doc != null ))
			{
				bool bIsDocDirty = doc.IsDirty;
				if (_docManager.Settings.OperatorList.CurrentUser.IsPrivileged == false)
				{
					inboxItem.ItemType =  doc.CypressDocumentType == (CypressDocType.BATCH) ?
											SecurableObjectType.DocumentFileBatch : SecurableObjectType.DocumentFile;
					// now we check to see if this user has rights to change any documents.
					bool bRes = false;
					bRes = CurrentUserHasPermissionOnSelectedDocOrBatch(_docManager, inboxItem.ItemType, DmSecurityPermissionTypes.ModifyDocumentLevelSecurity );

					// This collection is created empty on each call, so it always receives only
					// the document id before the adapter is asked.
					DMIndexesCollection indexes = new DMIndexesCollection();
						
						
					if (bRes == false) // go to the CypAdapter side
					{
						if(indexes.Count == 0)
						{	
							indexes.Add("TS_DM_DocID",doc.GetIndexValue("TS_DM_DocID"));
						}
						result = cypAdapter.IsSetBatchIndexAllowed(Locator.DocuVaultName, doc.CypressId, indexes);
					}
					else
					{
						result = bRes;
					}
					// The result also enables or disables Route and every panel, so this check
					// changes the UI as well as answering.
					cmdRoute.Enabled = pnlDocType.Enabled = _pnlRoutingControlsEnabled = pnlCustom.Enabled = _pnlControlsEnabled = result;
					if (result == true)
					{
						// On refusal the dirty flag is cleared, so Save and Cancel turn off at the
						// next button update.
						doc.IsDirty = bIsDocDirty;
					} 
					else
					{
						doc.IsDirty = false;
					}
				}

			} // end if batch 
			return result;
		}

		/**
				* This function sets whether the controls on the inbox are enabled or disabled.  
				* Cannot simply enable or disbale the control and utilize the .enabled 
				* functionality for basic items such as a combobox - items are always enabled.
				*/
		private void SetEnabledOrDisabledAllControlsInPanel( bool bEnabled,bool bRoutingEnabled)
		{
			// Each panel is set separately, because the pane's own Enabled state must stay on, as
			// noted in InternalUpdateUI.
			pnlControls.Enabled = bEnabled;
			pnlDivider.Enabled = bEnabled;
			pnlRoutingControls.Enabled = bRoutingEnabled;
			pnlRoutingButtons.Enabled = bRoutingEnabled;
		}

		/// <summary>
		/// This function retrieves the former document type off of the DMDocument object.
		/// </summary>
		/// <returns>The DocumentType object for this doc</returns>
		private DocumentType GetFormerDocumentTypeFromDMDoc(DMDocument doc)
		{
			DocumentType docType = null;
			if (doc != null)
			{
				// Returns null when the index is missing or its text matches no type description.
				object docFormerDocType = doc.GetIndexValue("TS_DM_FormerDocType");
				if (docFormerDocType != null)
				{
					string desc = docFormerDocType.ToString();
					docType = _docManager.Settings.DocumentTypeList.FindFromDescription(desc);
				}
			}
			return docType;
		}

		/// <summary>
		/// This function manages the initialization of the contextual help for the control
		/// </summary>
		private void InitializeContextHelp()
		{
            
			_helpProvider = new Sage.UI.Help.HelpProvider();

			// Set our help file
			_helpProvider.FormHelpFile = "tsPath://Help/DMContext.chm";

			// Set the owner of this control
            // the help provider cannot search for the parent control because it is not the top level control
            _helpProvider.Parent = this.FindForm();

			// Clear out the general info associated with this control
			_helpProvider.SetHelpFile(this,null);
			_helpProvider.SetHelpPage( this, "" );

			// Define the help pages to use for each control

			// Route info control
			_helpProvider.SetHelpFile(cmdRoute, null);
			_helpProvider.SetHelpPage(cmdRoute, "Classification_RouteButton.htm");

			// Save control
			_helpProvider.SetHelpFile(cmdSave, null);
			_helpProvider.SetHelpPage(cmdSave, "Classification_SaveButton.htm");

			// Cancel control
			_helpProvider.SetHelpFile(cmdCancel, null);
			_helpProvider.SetHelpPage(cmdCancel, "Classification_CancelButton.htm");

			// Help control
			_helpProvider.SetHelpFile(cmdHelp, null);
			_helpProvider.SetHelpPage(cmdHelp, "Common_HelpButton.htm");

			// Index controls
			_helpProvider.SetHelpFile(pnlControls, null);
			_helpProvider.SetHelpPage(pnlControls, "Classification_Pane.htm");

			// Routing controls
			_helpProvider.SetHelpFile(pnlCustom, null);
			_helpProvider.SetHelpPage(pnlCustom, "Classification_Pane.htm");

			//Routing tab
			_helpProvider.SetHelpFile(this.tabPageRouting, null);
			_helpProvider.SetHelpPage(this.tabPageRouting, "Inbox_Routing_Fields.htm");
		}

        ///<summary>
        /// Checks the doctype of the current document for prompting user to confirm a document type change
        /// and also issue warnings for any potential data loss which may be caused by a document type change.
        /// return false if the doc type change needs to be undone and true if it is to be kept.
        ///</summary>
		private bool DocTypeChangePrompt()
		{
			try
			{
				DocumentType dtNew = CurrentdocumentType;
				if (dtNew == null)
				{
					return true;
				}

				DMDocument doc = _docManager.ActiveDocument;
				if (doc != null)
				{
					DocumentType dtOld = doc.DocType;
					if (dtOld != null)
					{
						// The comparison ignores case and uses the current culture, so
						// descriptions differing only in case count as the same type and give no
						// prompt.
						if (String.Compare(dtNew.Description, dtOld.Description, true, Thread.CurrentThread.CurrentCulture) != 0)
						{
								// doc types are different
								bool bAnswer = true;
								if (_bPromptDocTypeChange)
								{
										// show warning dialog that doc type change may rerender existing stamps.
										DialogResult dr = MessageBoxHelper.Show(this, DMResources.msgStampChangeDocTypesWarning, DMResources.msgDmTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
										if (dr == DialogResult.No)
										{
												bAnswer = false;
										}
								}

								// The data-length check runs only if the user accepted the first
								// prompt, or if no prompt was shown.
								if (bAnswer && CheckForInvoiceDataLossOnDocTypeChange(doc, dtOld, dtNew))
								{
									bAnswer = false;
								}

								// Turn this flag to false...because we don't want to show the
								// warning when document type changes between queue changes
								// (eg: Inbox->Query, Query->Batch) etc as this will be annoying.
								PromptDocTypeChange = false;

								if (!bAnswer)
								{
										// A rejected change reloads the pane from the saved type,
										// which undoes the list selection.
										RefreshIndexControls(false, true);
										return false;
								}
						}
					}
				}
			}
			catch (DMCypressAdapterException ex)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
			}

			return true;
		}

        /// <summary>
        /// Returns true when the type change must be undone. Any exception from the length check
        /// asks the user, and Yes clears the invoice number so the change can go ahead.
        /// </summary>
        private bool CheckForInvoiceDataLossOnDocTypeChange(DMDocument activeDoc, DocumentType docTypeOld, DocumentType docTypeNew)
        {
            //confirm the TS_DM_InvoiceNumber length will not exceed new doc type's limits.
            try
            {
                activeDoc.CheckForDataLengthProblem("TS_DM_InvoiceNumber", docTypeOld, docTypeNew);
            }
            catch (Exception ex)
            {
                DialogResult dialogResult = CommonUIFunctions.DMMessageBox(this, ex.Message, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (dialogResult == DialogResult.Yes)
                {
                    activeDoc.SetIndexValue("TS_DM_InvoiceNumber", "", false);
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

		private void AdjustScrollBar( ScrollableControl control )
		{
			// This fixes a bug that occurs when the scroll bar is invisible and you dynamically switch control
			// When the scroll bar goes invisible, the form will resize itself in the installed version
			// After we navigate, the panel gets resized and there remains a blank spot at the bottom of the panel
			// This call will cause the panel to resize - may be there is a better way to handle this
			if (_docManager != null)
			{
			    Sage.UI.WindowsAPI.Win32Window win32Window = new Sage.UI.WindowsAPI.Win32Window(control.Handle);
				win32Window.SendMessage(0x0114, 0x7, 0);
			}
		}

		/// <summary>
		/// Fire the ChangeSaveButtonStatus event.
		/// </summary>
		private bool FireChangeSaveButtonStatusEvent()
		{
			// With no subscriber the button keeps its state. A subscriber can set Status to false
			// to disable it. The same rule applies to the Cancel and Route events below.
			if (ChangeSaveButtonStatus == null)
			{
				return true;
			}
			ButtonStatusEventArgs e = new ButtonStatusEventArgs();
			ChangeSaveButtonStatus(this, e);
			return e.Status;			
		}

		/// <summary>
		/// Fire the ChangeCancelButtonStatus event.
		/// </summary>
		private bool FireChangeCancelButtonStatusEvent()
		{
			if (ChangeCancelButtonStatus == null)
			{
				return true;
			}
			ButtonStatusEventArgs e = new ButtonStatusEventArgs();
			ChangeCancelButtonStatus(this, e);
			return e.Status;			
		}
	
		/// <summary>
		/// Fire the ChangeRouteButtonStatus event.
		/// </summary>
		private bool FireChangeRouteButtonStatusEvent()
		{
			if (ChangeRouteButtonStatus == null)
			{
				return true;
			}
			ButtonStatusEventArgs e = new ButtonStatusEventArgs();
			ChangeRouteButtonStatus(this, e);
			return e.Status;			
		}

		private string ObjectToString(object obj)
		{
			string str;

			if (obj != null)
				 str = obj.ToString();
			else
				 str = string.Empty;

			return(str);     
		}

		/// <summary>
		/// This function will recalculate the width of a string based on the font used & the passed in GDI control.
		/// </summary>
		/// <param name="strValue">The string to test.</param>
		/// <param name="oCtrl">The control to use.</param>
		/// <returns>The width of the control in pixels. Min width is _DEF_CTRL_WIDTH.</returns>
		private int CalculateControlWidthForString( string strValue, Control oCtrl )
		{
			Int32 sizeWidth =0;

			// Get our raw control
			using ( Graphics oGDIController = oCtrl.CreateGraphics() )
			{
				// Attempt to get the size of the string using the control's font
				sizeWidth = (int)oGDIController.MeasureString(strValue, oCtrl.Font).Width;

				// if the string width for some reason was less than the minimum width, reset it to the minimum.
				if (sizeWidth <= 0) 
				{ 
					sizeWidth = _DEF_CTRL_WIDTH - (_DROP_DOWN_ARROW_OFFSET + _DROP_DOWN_WIDTH); 
				}
			}

			// make sure we allow extra room for the whole string to display
			return sizeWidth += _DROP_DOWN_ARROW_OFFSET;
		}

		/// <summary>
		/// This function gets the longest string contained in a combobox list.
		/// </summary>
		/// <param name="ctrl">The control for which we want to determine the 
		/// longest string in the list.</param>
		/// <returns>The longest string in our control list</returns>
		private static string GetLongestStringInList( Control ctrl )
		{
			// convert our passed in control to something we can use.
			ComboBoxAdv1 oCBox = ctrl as ComboBoxAdv1;
			// Make sure we got what we asked for, if not Assert immediately and figure that out.
			Trace.Assert( ctrl != null );

			// Set up our comparison object and set it to empty to start with.
			string sLongest = DMResources.msgEmpty;

			// start setting the comparison object to whatever we can (because the list is sorted)
			if ( oCBox.Items.Count > 0 ) 	{ sLongest = (string)oCBox.Items[0]; }

			// iterate over the list...
			foreach ( string sString in oCBox.Items )
			{
				// remember that the list is already sorted, the longest string
				// will be at the bottom and the shortest at the top
				// - so loop till we get the longest and use it
				if ( sString.Length > sLongest.Length )
				{
					sLongest = sString;
					break;
				}
			}

			// return the longest string in the list.
			return sLongest;
		}

		/// <summary>
		/// This function gets the correct size for the specified control based on the index display type.
		/// This function sizes the control one time per insert, the control should then be under user control
		/// for size from that point on through the width of the control itself.
		/// </summary>
		/// <param name="idxType">The index display type associated with the control.</param>
		/// <param name="ctrl">The control being displayed</param>
		/// <returns>The calculated size (in pixels) that the control should be set to.</returns>
		private Size GetSizeForIndexCtrl( Index.IndexDisplayType idxType, Control ctrl )
		{
			Size retVal;
			string sValue;

			switch ( idxType )
			{
				case Index.IndexDisplayType.DATEPICKER:	// properly size the date control
					retVal = new Size(_DEF_DATE_CTRL_WIDTH, _COMBO_CTRL_HT);
					break;

				case Index.IndexDisplayType.FREEFORM:	// standard size in freeform for all
					retVal = new Size(_DEF_CTRL_WIDTH, _COMBO_CTRL_HT);
					break;

				// Only existing-value combos are sized from their content. Every other display
				// type uses a fixed width.
				case Index.IndexDisplayType.EXISTING_VALUES_COMBO: // combos get sized based on the longest item in them.
					sValue = GetLongestStringInList( ctrl );
					int nWidth = CalculateControlWidthForString( sValue, ctrl ) + _DROP_DOWN_WIDTH;
					retVal = new Size( nWidth, _CTRL_HEIGHT);
					break;

				default: // everything else gets the default size
					retVal = new Size(_DEF_CTRL_WIDTH, _CTRL_HEIGHT);
					break;
			}

			return retVal;

		}

	}

}
