using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using VelraZo.CypressUIAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMInterfaces;
using VelraZo.DMItemLists;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;
using Sage.Windows.Forms.SyncfusionExtensions;
using RulesBasedRoutingSupport;

namespace VelraZo.DMPresentation
{
  /// <summary>
  /// This control supports classifying, and routing of the document;
  /// It is also reponsible for the collection of Index controls.  
  /// </summary>
  public partial class CodingPane : System.Windows.Forms.UserControl
  {
    #region Methods
    /// <summary>
    /// Function to add the label control for the Index
    /// </summary> 
    private void AddIndexLabel(int YPos, string Description)
    {
      // create a label and set the properties
      Label label = new Label();
      label.Size = new System.Drawing.Size(_LABEL_WIDTH, _LABEL_HEIGHT * 2);
      label.TextAlign = ContentAlignment.TopRight;
      label.Location = new Point(lblDocType.Location.X - _X_CTRL_OFFSET, YPos + _LABEL_Y_OFFSET);
      label.Text = Description + DMResources.charColon;
      label.AccessibleName = LABEL_TYPE;
      label.UseMnemonic = false;
      label.BackColor = Color.Transparent;

      // Off the UI thread the control is added asynchronously through BeginInvoke, while the
      // properties and help settings below run immediately on the calling thread.
      if (this.InvokeRequired) // invoke actions against the UI thread
      {
        this.pnlControls.BeginInvoke(new AddControlDelegate(AddControls), new object[] { label });
      }
      else
      {
        pnlControls.Controls.Add(label);
      }

      // The label is registered so ClearIndexes disposes it along with the index controls.
      _dynamicControls.Add(label);
      _helpProvider.SetHelpFile(label, null);
      _helpProvider.SetHelpPage(label, "Classification_ClassificationField.htm");
    }

    private void AddControls(Control ctrl)
    {
      pnlControls.Controls.Add(ctrl);
    }

    /// <summary>
    /// Function to add the Index controls - Text, Combo or Date controls 
    /// </summary>
    private void AddIndexControl(int YPos, VelraZo.DMIndex.Index.IndexDisplayType idxType, Control ctrl)
    {
      if (this.InvokeRequired) // invoke actions against the UI thread
      {
        this.pnlControls.BeginInvoke(new AddControlDelegate(AddControls), new object[] { ctrl });
      }
      else
      {
        pnlControls.Controls.Add(ctrl);
      }
      // Help, size and location are set after the control is queued to the panel. When BeginInvoke
      // is used, the panel may receive the control after these values are already set.
      ctrl.AccessibleName = CONTROL_TYPE;

      // set the control size; location and add the control to the panel control
      ctrl.Size = GetSizeForIndexCtrl(idxType, ctrl);
      if (idxType == Index.IndexDisplayType.CheckBox)
      {
        ctrl.BackColor = Color.Transparent;
      }
      ctrl.Location = new Point(this.DocumentTypes.Location.X - _X_CTRL_OFFSET, YPos);

      _helpProvider.SetHelpFile(ctrl, null);
      _helpProvider.SetHelpPage(ctrl, "Classification_ClassificationField.htm"); // Change ContextSensitiveHelp file to be appropriate for General Index Control
    }

    /// <summary>
    /// Function to add the Custom controls.
    /// </summary>
    private void AddCustomControls(Control ctrl)
    {
      pnlCustom.Controls.Add(ctrl);
    }

    /// <summary>
    /// Function to add custom controls
    /// </summary>
    private void AddCustomControl(ICustomCodingPaneControl ctrl)
    {
      ctrl.InnerControl.AccessibleName = CUSTOM_CONTROL_TYPE;
      ctrl.DrawControl(lblDocType.Location.X - _X_CTRL_OFFSET, 0);
      // Width spans the document type label, the combo and the gap between them, so the custom
      // control lines up with the full width of the coding column.
      ctrl.InnerControl.Width = lblDocType.Width + this.DocumentTypes.Width + Math.Abs(lblDocType.Right - this.DocumentTypes.Left);

      if (this.InvokeRequired) // invoke actions against the UI thread
      {
        this.pnlCustom.BeginInvoke(new AddControlDelegate(AddCustomControls), new object[] { ctrl.InnerControl });
      }
      else
      {
        pnlCustom.Controls.Add(ctrl.InnerControl);
      }
      
      _sCustomAccessibleDescription = ctrl.InnerControl.AccessibleDescription;

      // Offset the newly added custom control by the collection of controls available on it by default
      pnlCustom.Height = ctrl.InnerControl.Height;
      _helpProvider.SetHelpFile(ctrl.InnerControl, null);
      _helpProvider.SetHelpPage(ctrl.InnerControl, "Classification_ClassificationField.htm");
    }

    /// <summary>
    /// Function to create all the index controls for the document type
    /// </summary>
    private void CreateIndexesForDocumentType(DocumentType docType,
      DocumentType docTypeFormer)
    {
      int           CtrlCount;  // Count of the number of index controls created
      ArrayList     ctrlsToDisplay;  // list of controls to be displayed after custom control is created;

      try
      {
        CtrlCount = 0;
        _sCustomAccessibleDescription = "";
        this.SuspendLayout();
        pnlMain.SuspendLayout();

        // lets check for the active document
        DMDocument activeDoc = _docManager.ActiveDocument;
        // Returning here still leaves the try block, so the layout suspended above is never
        // resumed.
        if (activeDoc == null)
        {
          return;
        }

        ctrlsToDisplay = new ArrayList();

        // We should keep track of former document type to keep its values
        DocumentType formerDocType = (docTypeFormer == null) ? docType : docTypeFormer;
        bool isKeepValue = !(docTypeFormer == null);

        // Adjust the height of the controls back to default and adjust it post loading of controls
        pnlControls.Height = 0;
        pnlCustom.Height = 0;

        // create controls for each index                
        foreach (ActiveIndex activeIndex in formerDocType.CodingIndexesInUse)
        {
          CreateControlForIndex(formerDocType, activeDoc, activeIndex, ref CtrlCount, ref ctrlsToDisplay, isKeepValue);
        }

        // If these are documents of different types, we should add the activeIndex from new documentType into controls
        if (docTypeFormer != null)
        {
          foreach (ActiveIndex activeIndex in docType.CodingIndexesInUse)
          {
            // Indexes of the new type are added with alwaysDisplay false, so any index that has a
            // custom display specification is left to the custom control. All controls are created
            // against the former type.
            CreateControlForIndex(formerDocType, activeDoc, activeIndex, ref CtrlCount, ref ctrlsToDisplay, false);
          }
        }

        // Custom control for all tenants - Adding custom control only when there is custom coding specification
        if (_docManager.ActiveDocument != null && !string.IsNullOrEmpty(_docManager.ActiveDocument.DocType.CustomDisplaySpecificationName))
        {
          // Catch the error thrown from the Middle Layer
          ICustomCodingPaneControl custCtrl = null;
          try
          {
            // Create a custom control based on the implementation specified in the DM settings options.
            custCtrl = CustomCodingPaneControlFactory.CreateCustomCodingPaneControl(this, _docManager);
          }
          catch (Exception ex)
          {
            VelraZo.DMPresentation.Utils.CommonUIFunctions.FormattedMessageBox(
              this,
              DMResources.msgErrorCreatingCustomCodingPane,
              (ex.InnerException ?? ex).Message,
              DMResources.msgDmTitle,
              MessageBoxIcon.Error);
          }

          // include custom control if the object returned is not null
          if (custCtrl != null)
          {
            _dynamicControls.Add(custCtrl);
            // Every created control stays hidden until all of them, including the custom one, are
            // in place. They are shown together at the end so that event handlers hooked up
            // meanwhile do not react while the layout is still changing.
            custCtrl.InnerControl.Hide();
            ctrlsToDisplay.Add(custCtrl.InnerControl);
            // The custom control takes the next tab stop after all index controls. Index controls
            // use TabIndex 1..CtrlCount, and the document type combo uses 0.
            custCtrl.InnerControl.TabIndex = CtrlCount + 1;
            AddCustomControl(custCtrl);

            // Offset the newly added custom control by the collection of controls available on it by default
            pnlCustom.Top = pnlControls.Height + pnlControls.Location.Y + pnlCustomBuffer.Height;
          }
        }

        // display all the dynamically created controls as the events were hooked up and events might have user interaction with the controls.
        foreach (Control ctrl in ctrlsToDisplay)
        {
          ctrl.Show();
        }
        ctrlsToDisplay.Clear();
        pnlMain.ResumeLayout(false);
        this.ResumeLayout(false);
      }
      // CypressUIAdapter exceptions are handled and displayed in CodingPane - parent form for DocumentControl tab - since DocumentControl just shells it out. 
      catch (DMCypressAdapterException cypressEx)
      {
        CommonUIFunctions.ShowMessageOnCypressAdapterException(this,cypressEx.Message);
      }
    }

    /// <summary>
    /// Function to create control for specified index
    /// </summary>
    void CreateControlForIndex(DocumentType docType, DMDocument activeDoc, ActiveIndex activeIndex, ref int CtrlCount, ref ArrayList ctrlsToDisplay, bool alwaysDisplay)
    {
      // Indexes carrying a custom display specification are skipped unless alwaysDisplay is set.
      // The custom coding control is expected to show them instead.
      if (!alwaysDisplay && !string.IsNullOrEmpty(activeIndex.CustomDisplaySpecification))
      {
        return;
      }

      if (!activeIndex.HideInCoding)
      {
        // get the index for this index id
        Index idx = activeIndex.Parent;
        System.Diagnostics.Trace.Assert(!(idx == null));
        // Utilize the IIndexControl interface
        IIndexControl indexCtrl = _ctrlGenerator.CreateIndexControl(
          idx,
          false,
          docType);
        IndexControlBase ctrlBase = indexCtrl as IndexControlBase;
        if (ctrlBase != null)
        {
          ctrlBase.IndexChangeEvent += new EventHandler<IndexChangeEventArgs>(OnIndexChangeEvent);
        }
        _dynamicControls.Add(indexCtrl);

        // Utilize the ReadOnlyInCodingPane property and override the used settings in the ReadOnlyControl Generator 
        bool bReadOnly = activeIndex.ReadOnlyInCodingPane;

        SetControlAvailability(idx, activeDoc, indexCtrl.InnerControl, bReadOnly);

        System.Diagnostics.Trace.Assert(!(indexCtrl == null));

        // make it hidden for now, so that in case the any indexes to follow; these aren't visible
        // we'll go about fixing the yPos
        // we'll display this later at the page level
        // Custom control for all tenants - Display controls only when all custom controls are loaded
        indexCtrl.InnerControl.Hide();

        CtrlCount += 1;
        ctrlsToDisplay.Add(indexCtrl.InnerControl);

        // set the tab index based on the count of the control
        indexCtrl.InnerControl.TabIndex = CtrlCount;

        //  aet the YPos based on control and number of controls
        int YPos = (CtrlCount != 1) ? (((CtrlCount - 1) * _Y_OFFSET) + pnlCustomBuffer.Height)
          : pnlCustomBuffer.Height;

        AddIndexLabel(YPos, activeIndex.Description);
        AddIndexControl(YPos, idx.DisplayType, indexCtrl.InnerControl);

        // Update panel height for scrollbar
        pnlControls.Height = indexCtrl.InnerControl.Height + YPos;
      }
    }

    /// <summary>
    /// Function to set document type
    /// </summary>
    private void SetDocumentTypes()
    {
      // set the doc type location
      this.DocumentTypes.Location = new Point(160, 7); // The Y-offset gives a proper gap between dropdown and the edit control.

      // set the doc type size
      this.DocumentTypes.Size = new Size(this.CalculateControlWidthForString(String.Empty, this.DocumentTypes) + _DROP_DOWN_WIDTH, _COMBO_CTRL_HT);

      // set the doc type tab index
      this.DocumentTypes.TabIndex = 0;
      // set the doc type visibility
      this.DocumentTypes.Visible = false;

      // attach handlers
      this.DocumentTypes.SelectionChangeCommitted += new System.EventHandler(this.cboDocumentTypes_SelectionCommited);

      // Set the position of the Read Only Document Type the same as the DropdownCtrl
      lblReadonlyDocType.Size = this.DocumentTypes.Size;
      lblReadonlyDocType.Location = new Point(this.DocumentTypes.Location.X,
        this.DocumentTypes.Location.Y + 4); // The Y-offset gives a proper offset from the dropdown for the readonly edit control.
    }

    private void OnSetDocumentTypes(object o, EventArgs e)
    {
      SetDocumentTypes();
    }

    /// <summary>
    /// Function to draw the document type list
    /// </summary>
    private void DrawDocumentTypeList()
    {
      // The check on the panel's contents means the combo is set up and its
      // SelectionChangeCommitted handler attached only once, however often the pane loads.
      if (!pnlDocType.Controls.Contains(this.DocumentTypes))
      {
        pnlDocType.Controls.Add(this.DocumentTypes);

        // The combo's layout and handler are set on its owning thread. When BeginInvoke is used,
        // the help registration below may run before SetDocumentTypes does.
        if (this.DocumentTypes.InvokeRequired)
        {
          this.DocumentTypes.BeginInvoke(new EventHandler(OnSetDocumentTypes),
            new object[] { this, new EventArgs() });
        }
        else
        {
          SetDocumentTypes();
        }

        _helpProvider.SetHelpFile(this.DocumentTypes, null);
        _helpProvider.SetHelpPage(this.DocumentTypes, "Classification_DocumentTypeDropDownBox.htm");
        _helpProvider.SetHelpFile(lblDocType, null);
        _helpProvider.SetHelpPage(lblDocType, "Classification_DocumentTypeDropDownBox.htm");
      }
    }

    /// <summary>
    /// Function to clear the indexes
    /// </summary>
    private void ClearIndexes()
    {
      this.SuspendLayout();
      pnlMain.SuspendLayout();

      ClearControls(pnlControls);
      ClearControls(pnlCustom);

      // Each entry is disposed, including custom coding controls. The list is then cleared so it
      // never holds disposed objects.
      foreach (IDisposable disp in _dynamicControls)
      {
        disp.Dispose();
      }
      _dynamicControls.Clear();

      // force garbage collection since this should not take a long time after disposing the controls.
      System.GC.Collect();

      pnlMain.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private void ClearControls(Control ctrl)
    {
      int cnt = ctrl.Controls.Count;
      // Help pages are detached before the panel is cleared, so the help provider stops
      // referencing controls that are about to be disposed.
      for (int i = 0; i < cnt; i++)
      {
        _helpProvider.SetHelpPage(ctrl.Controls[i], null);
      }
      ctrl.Controls.Clear();
      ctrl.Height = 0;
    }

    /// <summary>
    /// Function to clear document type
    /// </summary>
    private void ClearDocumentType()
    {
      if (cboDocumentTypes != null)
      {
        // The combo is only reset when it exists, but the indexes are always cleared.
        cboDocumentTypes.Value = DMResources.msgEmpty;
        this.DocumentTypes.Refresh();
      }

      ClearIndexes();
    }

    /// <summary>
    /// Function to set the control availability
    /// </summary>
    private void SetControlAvailability(Index idx, DMDocument activeDoc, Control ctrl, bool bReadOnly)
    {
      // Disabling controls based on Stamps

      // First check the user permission
      // Consider the read-only flag as well while setting the availibility
      if (bReadOnly || !idx.HasUserPermission
        || (DisableControl
          && ((idx.ReadOnlyAfterReceivedStamped && activeDoc.IsReceivedStamped)
              || idx.Id == "TS_DM_Title")))
      {
        // for text control
        if (idx.DisplayType == Index.IndexDisplayType.Text)
        {
          // The control generator is expected to return a TextBox for Text display types. Any
          // other control type here makes the cast yield null and setting ReadOnly throws.
          TextBox extTextBox = ctrl as TextBox;
          extTextBox.ReadOnly = true;
        }
        // for others
        else       
        {
          ctrl.Enabled = false;
        }
      }
      // This check is not chained to the received-stamp check above, so a control already made
      // read-only there can be made read-only again here. The approved-stamp branch below runs
      // only when this reviewed-stamp condition is false.
      if (bReadOnly || !idx.HasUserPermission || (DisableControl
        && ((idx.ReadOnlyAfterReviewedStamped && activeDoc.IsReviewedStamped) 
            || idx.Id == "TS_DM_Title")))
      {
        // for text control
        if (idx.DisplayType == Index.IndexDisplayType.Text)
        {
          TextBox extTextBox = ctrl as TextBox;
          extTextBox.ReadOnly = true;
        }
        // for others
        else
        {
          ctrl.Enabled = false;
        }
      }
      else if (bReadOnly || !idx.HasUserPermission || (DisableControl 
        && ((idx.ReadOnlyAfterApprovedStamped && activeDoc.IsApprovedStamped)
            || idx.Id == "TS_DM_Title")))
      {
        // for text control
        if (idx.DisplayType == Index.IndexDisplayType.Text)
        {
          TextBox extTextBox = ctrl as TextBox;
          extTextBox.ReadOnly = true;
        }
        // for others
        else
        {
          ctrl.Enabled = false;
        }
      }
    }

    private void commentsToolStripItem_Click(System.Object sender, System.EventArgs e)
    {
      LaunchCommentsDialog(mouseLocation.RowIndex);
    }

    /// <summary>
    /// Strips any new line characters from a string.
    /// </summary>
    /// <param name="text">Text to be stripped of new line characters.</param>
    /// <returns>Stripped text.</returns>
    private string StripNewLinesFromString(string text)
    {
      // Strip the out the characters.
      string toReturn = text;
      if (!String.IsNullOrEmpty(text))
      {
        // CRLF is replaced before lone CR and LF so that a Windows line break becomes one space
        // rather than two. Null or empty text is returned unchanged.
        toReturn = text.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace(Environment.NewLine, " ");
      }

      return toReturn;
    }

    #endregion // Methods
    #region Event Handlers
    /// <summary>
    /// HandleGridMouseEnter (using the grid cell mouse enter event)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void dataGridViewRouteActions_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
    {
      mouseLocation = e;
    }

    private void cmdRoute_Click(object sender, EventArgs e)
    {
      if (OnBeforeSave != null)
      {
        OnBeforeSave(sender, e);
      }
      if (RouteClicked != null)
      {
        RouteClicked(sender, e);
      }
    }

    private void cmdSave_Click(object sender, EventArgs e)
    {
      if (OnBeforeSave != null)
      {
        OnBeforeSave(sender, e);
      }
      if (SaveClicked != null)
      {
        SaveClicked(sender, e);
      }
    }

    private void cmdCancel_Click(object sender, EventArgs e)
    {
      try
      {
        DMDocument document = _docManager.ActiveDocument;
        if (document != null)
        {
          // Cancel restores the document first, then the index and routing controls are refreshed
          // from it. The adapter may throw on invalid index values, which is caught below.
          document.Cancel();
          // CypressAdapters throw exceptions if invalid index values are sent.
          RefreshIndexControls(false, true);
          this.RefreshRoutingControls();
          this.PromptDocTypeChange = true;
        }
      }
      // cypress adapter exceptions are handled and displayed in Coding Pane - parent form for doc control tab - since doc control just shells it out. 
      catch (DMCypressAdapterException cypressEx)
      {
        CommonUIFunctions.ShowMessageOnCypressAdapterException(this, cypressEx.Message);
      }
    }

    private void cmdHelp_Click(object sender, EventArgs e)
    {
      // Reference the help file from the help folder.

      // Create the help path we will be using to navigate to the compiled help file.
      string helpPath = string.Format(CultureInfo.InvariantCulture, "{0}\\DM.chm",
        Sage.Configuration.Paths.HelpFolder);
      // Show the actual page. 
      _helpProvider.ShowHelpPage(this, helpPath, "Classification_HelpButton.htm");
    }

    private void OnKeyDown_Route(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == System.Windows.Forms.Keys.Return)
      {
        // Enter triggers the same handler as a click. EventArgs is null here, and it is passed on
        // to DocumentViewerProperty and DocumentManagerProperty.
        this.cmdRoute_Click(sender, null);
      }
    }

    private void OnKeyDown_Save(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == System.Windows.Forms.Keys.Return)
      {
        this.cmdSave_Click(sender, null);
      }
    }

    private void OnKeyDown_Cancel(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == System.Windows.Forms.Keys.Return)
      {
        this.cmdCancel_Click(sender, null);
      }
    }

    private void OnKeyDown_Help(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == System.Windows.Forms.Keys.Return)
      {
        this.cmdHelp_Click(sender, null);
      }
    }

    /// <summary>
    /// Function to call the function to refresh  index controls every time there is a change in the   
    /// index doc type
    /// </summary>
    private void cboDocumentTypes_SelectionCommited(object sender, System.EventArgs e)
    {
      // Check to make sure that classification is allowed
      if (!_docManager.Documents.CanClassify())
      {
        return;
      }

      // Check to make sure that we can overwrite a classification if it's selected
      DMDocument document = _docManager.ActiveDocument;
      // When a document is active, batch rules can block the change of classification before any
      // prompt is shown.
      if (document != null
        && !IsSaveClassificationAllowedForBatch())
      {
        return;
      }

      // cboDocumentTypes_SelectionCommited is thwown on SelectionIndex in the dropdown items. Prompt only when doc type selection has changed.
      if (!DocTypeChangePrompt())
      {
        this.DocumentTypes.Focus();
        return; // Don't call RefreshIndexControls. No need to repopulate those controls.
      }

      if (document != null)
      {
        // The document is marked dirty before the controls are rebuilt for the new type.
        document.IsDirty = true;
      }
      RefreshIndexControls(true, true);
      RefreshRoutingControls();
      this.DocumentTypes.Focus();
    }

    private void OnLoad_CodingPane(object sender, System.EventArgs e)
    {
      InitializeContextHelp();
      DrawDocumentTypeList();
      InitializeRoutingTab();
    }

    /// <summary>
    /// Raises the Resize event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the
    /// event data.</param>
    private void OnResize(object sender, System.EventArgs e)
    {
      AdjustScrollBar(this);
    }

    /// <summary>
    /// Raises the MouseWheel event,
    /// </summary>
    /// <param name="e">A <see cref="MouseEventArgs"/> that contains the
    /// event data.</param>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      // We're suppressing the standard processing so a scroll action does not
      // change the selection in combo boxes.
    }
    #endregion // Event Handlers
    #region Routing Tab Methods

    /// <summary>
    /// Refreshes the routing tab.
    /// </summary>
    public void RefreshRoutingControls()
    {
      // When _preventRoutingUIRefresh is set, the whole refresh is skipped, including lazy
      // initialization of the routing tab.
      if (false == _preventRoutingUIRefresh)
      {
        if (_routingSettingList == null)
        {
          this.InitializeRoutingTab();
        }

        // A workflow is prefilled only when exactly one workflow matches the document type. If
        // there are none or several, the selection is cleared.
        int count = ResetWorkflowDataSource(GetDocTypeValue());
        if (1 == count)
        {
          this.PrefillRouteWorkflow();
        }
        else
        {
          this.ClearRouteWorklow();
        }
      }
    }

    private string GetDocTypeValue()
    {
      string docTypeValue = string.Empty;
      if (null != _docManager)
      {
        if (null != _docManager.ActiveDocument)
        {
          if (null != _docManager.ActiveDocument.DocType)
          {
            docTypeValue = _docManager.ActiveDocument.DocType.Description;
          }
        }
      }
      return docTypeValue;
    }

    /// <summary>
    /// Function to initialize the routing tab - fill the workflow combo
    /// </summary>
    private void InitializeRoutingTab()
    {
      // Routing setup and event hookup happen once; _routingSettingList being non-null marks the
      // tab as initialized. Every call to RefreshRoutingControls depends on this guard so handlers
      // are not attached twice.
      if (null == _routingSettingList)
      {
        using (RoutingSettingHelperPresentation routingHelper = new RoutingSettingHelperPresentation(this))
        {
          routingHelper.Initialize(SOLVINOR_DEV_ID);
          _routingSettingList = routingHelper.GetAllRoutingSettings();

          this.cboRouteWorkflow.ValueMember = "Id";
          this.cboRouteWorkflow.DisplayMember = "Name";
          this.cboRouteWorkflow.SelectionChangeCommitted += new EventHandler(cboRouteWorkflow_SelectionChangeCommitted);

          this.textBoxRouteComments.KeyPress += new KeyPressEventHandler(textBoxRouteComments_KeyPress);

          // Alternate date formats
          this.dateTimePickerRouteDue.Format = DateTimePickerFormat.Custom;
          // The pickers use the application culture's short date pattern explicitly instead of the
          // default long format.
          this.dateTimePickerRouteDue.CustomFormat = System.Windows.Forms.Application.CurrentCulture.DateTimeFormat.ShortDatePattern;

          this.dateTimePickerRouteExpires.Format = DateTimePickerFormat.Custom;
          this.dateTimePickerRouteExpires.CustomFormat = System.Windows.Forms.Application.CurrentCulture.DateTimeFormat.ShortDatePattern;

          this.dateTimePickerRouteDueAlert.Format = DateTimePickerFormat.Custom;
          this.dateTimePickerRouteDueAlert.CustomFormat = System.Windows.Forms.Application.CurrentCulture.DateTimeFormat.ShortDatePattern;

          this.dateTimePickerRouteExpiresAlert.Format = DateTimePickerFormat.Custom;
          this.dateTimePickerRouteExpiresAlert.CustomFormat = System.Windows.Forms.Application.CurrentCulture.DateTimeFormat.ShortDatePattern;

          this.dateTimePickerRouteDue.ValueChanged += new EventHandler(RouteDateTime_ValueChanged);
          this.dateTimePickerRouteDueAlert.ValueChanged += new EventHandler(RouteDateTime_ValueChanged);
          this.dateTimePickerRouteExpires.ValueChanged += new EventHandler(RouteDateTime_ValueChanged);
          this.dateTimePickerRouteExpiresAlert.ValueChanged += new EventHandler(RouteDateTime_ValueChanged);

          this.dateTimePickerRouteDueTime.ValueChanged += new EventHandler(RouteDateTime_ValueChanged);
          this.dateTimePickerRouteDueAlertTime.ValueChanged += new EventHandler(RouteDateTime_ValueChanged);
          this.dateTimePickerRouteExpiresAlertTime.ValueChanged += new EventHandler(RouteDateTime_ValueChanged);
          this.dateTimePickerRouteExpiresTime.ValueChanged += new EventHandler(RouteDateTime_ValueChanged);

        }
        this.InitializeRecipientGrid();
        this.InitializeActionGrid();
        ResetRoutingFeedbackControls();
      }
    }

    private void RouteDateTime_ValueChanged(object sender, EventArgs e)
    {
      this.SetRoutingDataDirty(true);
    }

    /// <summary>
    /// Checks to see if any of the date data has been altered since it was originally retrieved.
    /// </summary>
    /// <returns>True if any of the date data has been overriden.</returns>
    private bool HasRoutingDateDataBeenOverriden()
    {
      bool toReturn = false;
      if (null != _routingDateData)
      {
        // Each date is compared with its time picker combined, so a change to only the time also
        // counts as an override. Returns false when no date data was loaded.
        if (_routingDateData.DueAlertEnabled != this.dateTimePickerRouteDueAlert.Checked ||
          _routingDateData.ExpireAlertEnabled != this.dateTimePickerRouteExpiresAlert.Checked ||
          _routingDateData.DueAlertOn != this.CombineDateAndTime(this.dateTimePickerRouteDueAlert.Value, this.dateTimePickerRouteDueAlertTime.Value) ||
          _routingDateData.DueOn != this.CombineDateAndTime(this.dateTimePickerRouteDue.Value, this.dateTimePickerRouteDueTime.Value) ||
          _routingDateData.ExpresAlertOn != this.CombineDateAndTime(this.dateTimePickerRouteExpiresAlert.Value, this.dateTimePickerRouteExpiresAlertTime.Value) ||
          _routingDateData.ExpiresOn != this.CombineDateAndTime(this.dateTimePickerRouteExpires.Value, this.dateTimePickerRouteExpiresTime.Value))
        {
          toReturn = true;
        }
      }
      return toReturn;
    }

    private void textBoxRouteComments_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Any key press marks routing data dirty, even one that does not change the text.
      this.SetRoutingDataDirty(true);
    }

    /// <summary>
    /// Shows/Hides all the controls related to rounting.
    /// </summary>
    /// <param name="hideControls"></param>
    private void HideRoutingControls(bool hideControls)
    {
      if (hideControls)
      {
        this.pnlRouteGrid.Hide();
        this.pnlRouteStatus.Hide();
        this.pnlRouteActionControls.Hide();
        this.pnlRouteWorkflowDates.Hide();
        this.pnlRoutingButtons.Hide();
      }
      else
      {
        this.pnlRouteGrid.Show();
        this.pnlRouteStatus.Show();
        this.pnlRouteActionControls.Show();
        this.pnlRouteWorkflowDates.Show();
        this.pnlRoutingButtons.Show();
      }
    }

    /// <summary>
    /// Resets the routing feedback fields (used to give the user insight into the state of the
    /// current document when it's being routed).
    /// </summary>
    private RoutingMode ResetRoutingFeedbackControls()
    {
      bool isDocInProgress = false;

      RoutingMode mode = RoutingMode.Route;

      // Date data is dropped so that the override check returns false until new dates are loaded.
      this._routingDateData = null;

      this.lblRouteMissingData.Text = string.Empty;

      _checkForRoutingListPrefillOnIndexChange = false; // Preventing additional dialog display on DocType change to Approval/Revision

      // Without a document type there is nothing to route, so every routing panel is hidden.
      if (String.IsNullOrEmpty(GetDocTypeValue()))
      {
        this.HideRoutingControls(true);
      }
      else
      {
        this.HideRoutingControls(false);

        _routingLastUpdatedOn = System.DateTime.MinValue;
        RoutingTracking tracking = null;
        Guid trackingId = GetRoutingTrackingId();

        if (Guid.Empty != trackingId)
        {
          IRouteTrackingResults results = new RouteTrackingResults();
          tracking = results.RetrieveTrackingResults(trackingId);

          mode = this.GetRoutingMode(tracking);

          // The last-updated time and in-progress state are only taken from tracking that was
          // found and is not in missing-data mode.
          if ((null != tracking) && (RoutingMode.MissingData != mode))
          {
            _routingLastUpdatedOn = tracking.LastUpdated;
            if (tracking.WorkflowStatus.Equals(RoutingTrackingConstants.WorkflowStatus.InProgress))
            {
              isDocInProgress = true;
            }
          }
        }

        if (RoutingMode.MissingData == mode)
        {
          this.HideRoutingControls(true);
          this.lblRouteMissingData.Text = String.Format("The routing information cannot be found.");
          
          bool isDocInRouting = false;
          if (_docManager.ActiveDocument != null)
          {
            isDocInRouting = _docManager.ActiveDocument.IsRoutingInProgress();
          }
          // With tracking missing, only users with override rights see a Re-Route button, and only
          // while the document reports routing in progress.
          if (DoesUserHaveRoutingOverridePermissions())
          {
            if (isDocInRouting)
            {
              this.pnlRoutingButtons.Show();
              this.cmdRouteSubmit.Text = "&Re-Route";
              this.cmdRouteSubmit.Show();
            }
          }
        }
        else if ((null == cboRouteWorkflow.SelectedValue) && (null == tracking))
        {
          _checkForRoutingListPrefillOnIndexChange = true;

          this.lblRouteWorkflowType.Text = String.Empty;
          this.lblRouteFinalOwnerValue.Text = String.Empty;
          this.lblRouteSenderAlternateFOValue.Text = String.Empty;
          this.lblRouteWorkflowStatusValue.Text = String.Empty;
          this.lblRouteDocumentStatusValue.Text = String.Empty;

          this.pnlRouteActionControls.Hide();
          this.cmdRouteSubmit.Hide();

          this.lblRouteSender.Show();
          this.checkBoxRouteAlternateOwner.Hide();

          dataGridViewRouteActions.Hide();
          dataGridViewRouteRecipients.Show();
          this.ResetRecipientDataSource();
          
          pnlRouteReadOnlyDates.Hide();
          pnlRouteEditableDates.Show();
          this.SetRouteDatesToNow();

          this.cboRouteWorkflow.Show();
          this.lblRouteWorkflowType.Text = String.Empty;
          lblRouteWorkflowValue.Hide();

          cboRouteAction.Items.Clear();
        }
        else
        {
          if (RoutingMode.Route == mode)
          {
            _checkForRoutingListPrefillOnIndexChange = true;
            this.pnlRouteActionControls.Hide();
            this.cmdRouteSubmit.Text = "&Route";
            this.cmdRouteSubmit.Show();

            this.lblRouteSender.Hide();
            this.checkBoxRouteAlternateOwner.Checked = false;
            this.checkBoxRouteAlternateOwner.Show();
            this.lblRouteSenderAlternateFOValue.Text = GetUserDescriptionFromId(RoutingSettingData.AlternateFinalOwnerId);
            // The alternate final owner option is only enabled when the routing setting defines
            // one.
            if (Guid.Empty == RoutingSettingData.AlternateFinalOwnerId)
            {
              this.checkBoxRouteAlternateOwner.Enabled = false;
            }
            else
            {
              this.checkBoxRouteAlternateOwner.Enabled = true;
            }

            this.dataGridViewRouteActions.Hide();
            this.dataGridViewRouteRecipients.Show();
            
            this.cboRouteWorkflow.Show();
            this.lblRouteWorkflowValue.Hide();

            this.ResetRecipientDataSource();
          }
          else if (RoutingMode.Respond == mode)
          {
            this.pnlRouteActionControls.Show();
            this.cmdRouteSubmit.Text = "&Submit";
            this.cmdRouteSubmit.Show();

            this.lblRouteSender.Show();
            this.checkBoxRouteAlternateOwner.Hide();
            // The sender's name from tracking is used when no user description can be found for
            // the sender id.
            this.lblRouteSenderAlternateFOValue.Text = GetUserDescriptionFromId(tracking.SenderId);
            if (String.IsNullOrEmpty(this.lblRouteSenderAlternateFOValue.Text))
            {
              this.lblRouteSenderAlternateFOValue.Text = tracking.SenderName;
            }

            this.dataGridViewRouteActions.Show();
            ResetDataGridViewRoutActionsDataSource(tracking);
            
            this.dataGridViewRouteRecipients.Hide();

            this.cboRouteWorkflow.Hide();
            this.lblRouteWorkflowValue.Show();

            this.cboRouteAction.SelectedIndex = -1;
            this.textBoxRouteComments.Text = String.Empty;

            this.cboRouteForward.Enabled = false;
            this.cboRouteForward.SelectedIndex = -1;
          }
          else if (RoutingMode.ReRoute == mode)
          {
            this.pnlRouteActionControls.Hide();
            this.cmdRouteSubmit.Text = "&Re-Route";
            this.cmdRouteSubmit.Show();

            this.lblRouteSender.Show();
            this.checkBoxRouteAlternateOwner.Hide();
            this.lblRouteSenderAlternateFOValue.Text = GetUserDescriptionFromId(tracking.SenderId);
            if (String.IsNullOrEmpty(this.lblRouteSenderAlternateFOValue.Text))
            {
              this.lblRouteSenderAlternateFOValue.Text = tracking.SenderName;
            }

            this.dataGridViewRouteActions.Show();
            ResetDataGridViewRoutActionsDataSource(tracking);
            
            this.dataGridViewRouteRecipients.Hide();

            this.cboRouteWorkflow.Hide();
            this.lblRouteWorkflowValue.Show();
          }
          else if (RoutingMode.DisplayActions == mode)
          {
            // In DisplayActions mode, only override users get action controls, and only while the
            // workflow is still in progress.
            if (DoesUserHaveRoutingOverridePermissions())
            {
              if (tracking.WorkflowStatus == RoutingTrackingConstants.WorkflowStatus.InProgress)
              {
                this.pnlRouteActionControls.Show();
                this.cmdRouteSubmit.Text = "&Submit";
                this.cmdRouteSubmit.Show();

                this.cboRouteForward.Enabled = false;
                this.cboRouteForward.SelectedIndex = -1;
                this.textBoxRouteComments.Text = String.Empty;
                this.cboRouteAction.SelectedIndex = -1;
              }
              else
              {
                this.pnlRouteActionControls.Hide();
                this.cmdRouteSubmit.Hide();
              }
            }
            else
            {
              this.pnlRouteActionControls.Hide();
              this.cmdRouteSubmit.Hide();
            }

            this.lblRouteSender.Show();
            this.checkBoxRouteAlternateOwner.Hide();
            this.lblRouteSenderAlternateFOValue.Text = GetUserDescriptionFromId(tracking.SenderId);

            this.dataGridViewRouteActions.Show();
            ResetDataGridViewRoutActionsDataSource(tracking);

            this.dataGridViewRouteRecipients.Hide();

            this.cboRouteWorkflow.Hide();
            this.lblRouteWorkflowValue.Show();
          }
          else
          {
            // Every RoutingMode value handled above must have a branch here; a new mode added
            // without one reaches this throw and aborts the whole feedback refresh, leaving the
            // routing controls half reset.
            throw new InvalidOperationException("Unable to respond to unknown routing mode");
          }

          ResetFinalOwnerValue(mode, tracking);
          ResetStatusValues(tracking);
          ResetRouteDates(mode, tracking);
          ResetWorkflowInfo(tracking);
          this.ResetRoutingActionControls(mode, tracking);
        }

      }

      // Read-only editing of documents within a batch
      if (null != _docManager && null != _docManager.ActiveDocument
        && null != _docManager.ActiveDocument.DocType
        && !string.IsNullOrEmpty(_docManager.ActiveDocument.DocType.CustomDisplaySpecificationName))
      {
        // Custom controls are told whether the document is in progress so their unlink button
        // reflects it. isDocInProgress stays false when there is no tracking or data is missing.
        foreach (Object ctrl in _dynamicControls)
        {
          if (ctrl is APCustomCodingPaneControl)
          {

            APCustomCodingPaneControl myCtrl = ctrl as APCustomCodingPaneControl;
            if (null != myCtrl)
            {
              myCtrl.RefreshUnlinkButtonStatus(isDocInProgress);
            }
          }
        }
      }  

      return mode;
    }

    /// <summary>
    /// Checks to see if the user has nessesary overrider permissions for various routing functions.
    /// </summary>
    /// <returns></returns>
    private bool DoesUserHaveRoutingOverridePermissions()
    {
      // Override rights come from the named security function; any change to that string changes
      // who sees Re-Route, Skip and Terminate.
      bool isUserAdmin = Sage.Business.Security.SecurityServices.AccessAllowed("DM > Rules Based Routing > Manage Overrides");
      return isUserAdmin;
    }

    /// <summary>
    /// Resets the combo box that will be used by the current user to respond to routes.
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="tracking"></param>
    private void ResetRoutingActionControls(RoutingMode mode, RoutingTracking tracking)
    {
      // Items are cleared in both branches, so the action list is always rebuilt from scratch and
      // never keeps entries from the previous document.
      if (RoutingMode.Respond == mode)
      {
        cboRouteAction.Items.Clear();
        cboRouteAction.Items.Add("Approve");
        cboRouteAction.Items.Add("Review");
        cboRouteAction.Items.Add("Reject");
        if (tracking.AllowRecipientsToForward)
        {
          cboRouteAction.Items.Add("Forward");
        }
      }
      else
      {
        cboRouteAction.Items.Clear();
      }
      if (RoutingMode.Respond == mode || RoutingMode.DisplayActions == mode)
      {
        if (DoesUserHaveRoutingOverridePermissions())
        {
          if (!cboRouteAction.Items.Contains("Forward"))
          {
            cboRouteAction.Items.Add("Forward");
          }
          // Skip and Terminate are only offered to users with override permission. Forward is
          // added at most once, so a Respond route that already allows forwarding does not list it
          // twice.
          cboRouteAction.Items.Add("Skip");
          cboRouteAction.Items.Add("Terminate");
        }
      }
      // The forward recipient list is bound only when Forward is on offer. Otherwise
      // cboRouteForward keeps whatever data source it had before.
      if (cboRouteAction.Items.Contains("Forward"))
      {
        cboRouteForward.DataSource = GetForwardDataSource(tracking);
        cboRouteForward.DisplayMember = "Name";
        cboRouteForward.ValueMember = "OperatorId";
        cboRouteForward.SelectedIndex = -1;
      }
    }
    #endregion
  }
}
