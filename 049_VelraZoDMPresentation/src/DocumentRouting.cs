/*
 * Lets a user set up document routing lists: create, copy, select, edit, reorder recipients and
 * delete. The list-name combo drives everything: picking a list loads its header from the
 * routing-setting helper through SetHeaderInfoForSelectedWF and its recipients through
 * SetRecipientGridInfo. SaveWorkflow reads the controls back into routing setting and recipient
 * objects and saves them. InitDocRouteCache must run first, because document types, operators and
 * indexes all come from _Dm.Settings. The handlers share the property-backed fields and the
 * NewFlg, CopyFlg and SaveFlg flags, which decide when to prompt for a save, and CheckForSave
 * compares the _CurrWorkFlowList snapshot and the grid with the controls to find unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Sage.Windows.Forms.Controls;
using RulesBasedRoutingSupport;
using VelraZo.DMCommon;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMBusiness;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMIndex;
using VelraZo.DMQuery;

using Syncfusion.Windows.Forms.Grid;
using Sage.UI.Help;

using ts = Interop.tsMiddleLayerBusiness;
using Interop.Sage.Business.STO.RulesBasedRouting;
using System.Runtime.InteropServices;

namespace VelraZo.DMPresentation
{
    public partial class DocumentRouting : DMSettingsWizardPanelBase
    {
        #region Fields
        /// <summary>
        /// Passed to the helper's Initialize in InitializeConnection and in
        /// RemoveRoutingRecipientIdForCurrentSetting before any setting is read or deleted.
        /// </summary>
        private const string SOLVINOR_DEV_ID = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// Written into DocumentSource of every routing setting this panel saves, in both the
        /// create branch and the update branch of SaveWorkflow.
        /// </summary>
        private const string DocumentSource = "DM";
        /// <summary>
        /// Query XML with a name and a type but no conditions. The advanced-criteria dialog gets it
        /// when there is neither a loaded criteria query nor a default query for the document type.
        /// </summary>
        private const string EmptyQueryFilterXML = "<DMQuery>" +
                                                            "<QueryName>test</QueryName>" +
                                                            "<QueryType>ProgrammaticQuery</QueryType>" +
                                                   "</DMQuery>";

        /// <summary>
        /// Help page name offered to callers for the panel's help button; the per-control pages are
        /// assigned separately in InitializeContextHelp.
        /// </summary>
        public const string FileNameRoutingHelp = "SettingsDocumentRoutingListSetup_HelpButton.htm";

        /// <summary>
        /// Gateway to the stored routing settings. It is built in the constructor with this panel,
        /// and InitializeConnection initializes it before InitializeDataGrid reads any settings.
        /// </summary>
        RoutingSettingHelperPresentation routingSettingHelper;

        /// <summary>
        /// gridTable is the grid's data source, with columns RecipId, RecipName, Threshold Min,
        /// Threshold Max, AltRecipId, AltRecipName and RecipOrder. Code throughout reads and writes
        /// it by position 0 to 6, so the column order must not change. recipTable and altRecipTable
        /// hold matching id and name pairs and are rebuilt alongside it.
        /// </summary>
        DataTable recipTable;
        DataTable altRecipTable;
        DataTable gridTable;
        /// <summary>
        /// One RecipId and RecipName row per operator. It is the item list of both combo columns in
        /// the grid, so a cell id shows a name only when it matches one of these RecipId values.
        /// </summary>
        DataTable dmOperatorTable;
        DataTable dmAltRecipTable;
        /// <summary>
        /// CheckForSave resets it to false at the start of each call and sets it when the controls
        /// differ from the loaded snapshot. Parts of CheckForSave write the backing field directly.
        /// </summary>
        private bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }
        /// <summary>
        /// Set by OnParallelCheckChanged and cleared by SaveWorkflow after a successful save.
        /// </summary>
        private bool ModifiedFlg
        {
            get { return _modifiedFlg;}
            set { _modifiedFlg = value;}
        }

        /// <summary>
        /// Mirrors the inactive check box for the current list. SaveWorkflow, ResetWorkInfo and
        /// OnSelectCommitWorkflow update it.
        /// </summary>
        private bool InActive
        {
            get { return _inactive; }
            set { _inactive = value; }
        }
        
        /// <summary>
        /// True from the moment a name is accepted in the new-list dialog until a save or a
        /// discard. While it is set, SaveWorkflow creates a fresh setting instead of updating one,
        /// and CheckForSave prompts even when nothing else changed.
        /// </summary>
        private bool NewFlg
        {
            get { return _newFlg; }
            set { _newFlg = value; }
        }
        /// <summary>
        /// Copy counterpart of NewFlg. It makes SaveWorkflow store the current header and grid
        /// under a new id instead of updating the list they were loaded from.
        /// </summary>
        private bool CopyFlg
        {
            get { return _copyFlg; }
            set { _copyFlg = value; }
        }
        /// <summary>
        /// False while a new or copied list is pending and not yet stored. The new and copy
        /// handlers clear it before their name dialog and restore it on Cancel. The select, new,
        /// copy, delete and header-load paths prompt for a save while it is false.
        /// </summary>
        private bool SaveFlg
        {
            get { return _saveFlg; }
            set { _saveFlg = value; }
        }
        /// <summary>
        /// Name of the list in the editor. It is given to new and copied settings, restored into
        /// the combo after prompts, and used to find and remove the combo row of an unsaved list.
        /// </summary>
        public string WorkFlowName
        {
            get { return _wfName; }
            set { _wfName = value; }
        }
        /// <summary>
        /// Description of the chosen document type. It decides which index fields LoadThreshold and
        /// ResetThreshold offer and which default query the advanced-criteria dialog starts from. A
        /// null or empty value makes ValidateRequiredValues fail.
        /// </summary>
        private string DocumentType
        {
            get { return _docType; }
            set { _docType = value; }
        }
        /// <summary>
        /// Holds Sequential or Parallel as set by the radio handlers. SaveWorkflow reads the radio
        /// buttons themselves when storing the type.
        /// </summary>
        private string WorkflowType
        {
            get { return _wfType; }
            set { _wfType = value; }
        }
        /// <summary>
        /// Kept equal to the allow-forward check box by OnAllowForwardCheckChanged, and saved as
        /// AllowRecipientsToForward.
        /// </summary>
        private bool AllowForward
        {
            get { return _allowForward; }
            set { _allowForward = value; }
        }
        /// <summary>
        /// Index id of the threshold field loaded from the setting. ResetThreshold selects the
        /// entry with this id, and an empty string leaves None shown. It must not be null when
        /// ResetThreshold runs, because Equals is called on it.
        /// </summary>
        private string Threshold
        {
            get { return _Threshold; }
            set{_Threshold=value;}
        }
        /// <summary>
        /// Final owner id, with Guid.Empty meaning None. ResetFinalOwner selects the matching
        /// operator and appends a &lt;deleted operator&gt; row when the id is no longer an
        /// operator, so the stored id is kept.
        /// </summary>
        private Guid FinalOwner
        {
            get { return _finalOwner; }
            set { _finalOwner = value; }
        }
        /// <summary>
        /// Alternate final owner id, handled the same way as FinalOwner but by ResetAltFinalOwner
        /// and the alternate combo.
        /// </summary>
        private Guid AlternateFOwner
        {
            get { return _alternateFOwner; }
            set { _alternateFOwner = value; }
        }
        /// <summary>
        /// Id of the selected list. ValidateWorkflowName gives a newly named list a new Guid, and
        /// OnSelectCommitWorkflow sets it from the combo value.
        /// </summary>
        private Guid WorkflowId
        {
            get { return _workflowId; }
            set { _workflowId = value; }
        }
        /// <summary>
        /// DueAlert, DueDays, ExpireDays and ExpireAlert follow their four text boxes through the
        /// TextChanged handlers and are loaded from the setting in SetHeaderInfoForSelectedWF. They
        /// are long here and are converted to int when saved.
        /// </summary>
        private long DueAlert
        {
            get { return _dueAlert; }
            set { _dueAlert = value; }
        }
        private long DueDays
        {
            get { return _dueDays; }
            set { _dueDays = value; }
        }
        /// <summary>
        /// ValidateAlertDays checks the text box values, not these properties: expire days must be
        /// at least 1 and greater than due days.
        /// </summary>
        private long ExpireDays
        {
            get { return _expireDays; }
            set { _expireDays = value; }
        }
        private long ExpireAlert
        {
            get { return _expAlertDays; }
            set { _expAlertDays = value; }
        }
        /// <summary>
        /// Query XML of the advanced filter, or an empty string when no condition comes out of
        /// parsing. LoadFilterQuery is the only method that sets it, and SaveWorkflow stores it
        /// unchanged.
        /// </summary>
        private string AdvancedFilterCriteria
        {
            get { return _advancedFilterCriteria; }
            set { _advancedFilterCriteria = value; }
        }
        /// <summary>
        /// Id, Name and Inactive rows behind the list combo. A pending new or copied list exists
        /// only as a row here until SaveWorkflow stores it and PopulateWFCmb reloads the table from
        /// the store.
        /// </summary>
        DataTable workflowCmbTable = new DataTable();
        /// <summary>
        /// Id and Desc rows for the threshold combo. LoadThreshold and ResetThreshold rebuild it
        /// with a leading None row whose Id is also None.
        /// </summary>
        DataTable threshCmbTable = new DataTable();
        /// <summary>
        /// Rebuilt by ResetFinalOwner and ResetAltFinalOwner each time a list header is loaded.
        /// </summary>
        DataTable finalOwnerCmbTable = new DataTable();
        DataTable altFinalOwnerCmbTable = new DataTable();
        DataGridViewComboBoxColumn recipCombo = new DataGridViewComboBoxColumn();
        /// <summary>
        /// Last text entered in the min and max threshold cells, as recorded by
        /// recipGridView_CellValidating.
        /// </summary>
        string threshMinVal = "";
        string threshMaxVal = "";
        /// <summary>
        /// Source of document types, operators and indexes. Only InitDocRouteCache sets it, so
        /// every loading path depends on that call having run.
        /// </summary>
        private DocumentManager _Dm;
        /// <summary>
        /// Set by PopulateWFCmb once the combo has items. While it is true, InitializeDataGrid does
        /// not reload the helper, the grid or the lists.
        /// </summary>
        public bool _bLoaded = false;
        bool _inActive = false;
        /// <summary>
        /// True while ResetFinalOwner or ResetAltFinalOwner rebinds a combo. The
        /// SelectedIndexChanged handlers ignore the selections that rebinding fires, so FinalOwner
        /// and AlternateFOwner keep their loaded values.
        /// </summary>
        private bool _resetFlg = false;
        /// <summary>
        /// True during the up and down moves. GetRecipientGridViewData then keeps the threshold
        /// cells even when the threshold combo shows None.
        /// </summary>
        private bool _moveFlg = false;
        string _wfName;
        string _docType;
        /// <summary>
        /// Snapshot of the list being edited, normally one entry. CheckForSave compares it with the
        /// controls. The update branch of SaveWorkflow saves through its first entry's id, and the
        /// delete handler uses its last entry's id.
        /// </summary>
        List<RoutingSettingListData> _CurrWorkFlowList;
        /// <summary>
        /// Recipient snapshot. SetRecipientGridInfo loads it, GetRecipientGridViewData rebuilds it
        /// from the grid, and ResetGridData replays it into gridTable.
        /// </summary>
        List<RoutingSettingRecipListData> _CurrWorkFlowRecipList;
        /// <summary>
        /// Parsed threshold numbers shared between recipGridView_CellValidating and
        /// CheckThreshMinMaxValue.
        /// </summary>
        double threshMaxValue;
        double threshMinValue;
        string _Threshold;
        bool _allowForward = false;
        bool _inaActive = false;
        string _wfType;
        long _dueDays = 0;
        long _dueAlert = 0;
        long _expireDays = 0;
        long _expAlertDays = 0;
        Guid _finalOwner = Guid.Empty;
        Guid _alternateFOwner = Guid.Empty;
        private bool _newFlg = false;
        private bool _copyFlg = false;
        private bool _saveFlg = false;
        private bool _modifiedFlg = false;
        private bool _inactive = false;
        private bool _CanLeave = true;
        private string _advancedFilterCriteria;
        /// <summary>
        /// Parsed form of AdvancedFilterCriteria, or null when the criteria are empty. The
        /// advanced-criteria dialog starts from it when present.
        /// </summary>
        private Query _advancedFilterQuery = null;
        private bool _isDirty;
        private bool _displayedIncompatibleSDMWarning;
        /// <summary>
        /// Context-help provider created by InitializeContextHelp.
        /// </summary>
        Sage.UI.Help.HelpProvider _helpProvider;
        private Guid _workflowId = Guid.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// The helper must exist before InitializeComponent, because designer-wired handlers may
        /// run during setup. The editing controls start hidden and the grid handlers are attached
        /// once. The document manager arrives later through InitDocRouteCache.
        /// </summary>
        public DocumentRouting()
        {
            routingSettingHelper = new RoutingSettingHelperPresentation(this);

            InitializeComponent();

            // Only the header labels, the list-name combo and the New button stay visible until a
            // list is picked or created.
            UpdateUI(false); //hide buttons

            AddRemoveEventHandlers(true);

            if (_Dm != null)
            {
                LoadDocumentTypes();
                PopulateFinalOwnerCmb();
                PopulateAltOwnerCmb();
                InitializeDataGrid();
            }
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Rebuilds the threshold combo for the current DocumentType. It starts with None, then
        /// adds each coding index in use whose parent display type is numeric or multiline, leaving
        /// out three named index ids. A document type with no match yields only None. The bound
        /// view sorts by description, so None takes its alphabetical place. Unlike ResetThreshold,
        /// this always ends with None shown.
        /// </summary>
        private void LoadThreshold()
        {
            // The data source is cleared before Items.Clear, because WinForms does not allow
            // changes to the item list of a data-bound combo.
            this.ThreshCmb.DataSource = null;
            this.ThreshCmb.Items.Clear();
            this.ThreshCmb.ValueMember = "Id";
            this.ThreshCmb.DisplayMember = "Desc";
            threshCmbTable = new DataTable();
            threshCmbTable.Columns.Add("Id");
            threshCmbTable.Columns.Add("Desc"); 
            DataRow row = threshCmbTable.NewRow();
            row[0] = "None";
            row[1] = "None";
            threshCmbTable.Rows.Add(row);

            foreach (DocumentType item in _Dm.Settings.DocumentTypeList)
            {
                if (item.Description.Equals(this.DocumentType))
                {
                    foreach (ActiveIndex indx in item.CodingIndexesInUse)
                    {
                        if (indx.Parent.DisplayType == Index.IndexDisplayType.NumericField ||
                            indx.Parent.DisplayType == Index.IndexDisplayType.MultilineField)
                        {
                            if (!indx.IndexId.Equals("TS_AP_DistAmount") &&
                                !indx.IndexId.Equals("TS_AP_DistributionPreTaxAmt") &&
                                !indx.IndexId.Equals("TS_PM_LeaseRevisionNumber"))
                            {
                                row = threshCmbTable.NewRow();
                                row[0] = indx.IndexId;
                                row[1] = indx.Description;
                                threshCmbTable.Rows.Add(row);
                                this.ThreshCmb.Items.Add(indx.Description);
                            }
                        }
                    }
                }
            }
            DataView dView = new DataView(threshCmbTable);
            dView.Sort = "Desc";
            this.ThreshCmb.DataSource = dView;
            this.ThreshCmb.ValueMember = "Id";
            this.ThreshCmb.DisplayMember = "Desc";
            // Choosing by text picks the row whose displayed description is None.
            this.ThreshCmb.Text = "None";
        }

        /// <summary>
        /// Shows or hides the whole editing area in one chained assignment. The list-name combo and
        /// the New button are not in the chain, so they stay usable while nothing is selected.
        /// </summary>
        public void UpdateUI(bool bEnable)
        {
            this.docTypCmb.Visible =  this.doctypeCmbLbl.Visible = 
            this.ThreshCmb.Visible = this.ThreshLbl.Visible = this.wfTypeLbl.Visible = 
            this.recipGridView.Visible = 
            this.finalOwnerCmbBx.Visible = this.finalOwnerLbl.Visible = 
            this.alertLbl.Visible = this.alertDueTxtBx.Visible = 
            this.docExpire.Visible = this.expDayTxtBx.Visible = 
            this.SaveBtn.Visible = this.Copy_WF_BTN.Visible = this.delete_WFBTN.Visible = 
            this.dueDtLbl.Visible = this.documentDueTxBx.Visible = this.allowForward.Visible = 
            this.SequentilaRdBtn.Visible = this.ParallelRdBtn.Visible =
            this.upBtn.Visible = this.label1.Visible = this.label2.Visible =
            this.label3.Visible = this.label4.Visible =
            this.alternateFOCmbBx.Visible = this.alternateFOLbl.Visible =
            this.DaysToAlertPriorExp.Visible = this.alertExpire.Visible =
            this.inactiveChkBx.Visible=
            this.lblAdvancedCriteria.Visible =
            this.downBtn.Visible = bEnable;
        }

        /// <summary>
        /// Gives callers access to the list-name combo.
        /// </summary>
        public Syncfusion.Windows.Forms.Tools.MultiColumnComboBox MultiCombo
        { get { return workflowCmbx; } }

        /// <summary>
        /// Adds every document type description except History and Unlinked, without clearing the
        /// existing items. The combo is sorted, so the order follows the descriptions.
        /// </summary>
        private void LoadDocumentTypes()
        {
            DocumentTypeList dtl = _Dm.Settings.DocumentTypeList;
            foreach (DocumentType item in dtl)
                if ((!item.Description.Equals("History")) && (!item.Description.Equals("Unlinked")))
                    docTypCmb.Items.Add(item.Description);
        }

        /// <summary>
        /// Makes the panel usable. It stores the document manager, fills the document-type and
        /// owner combos, wires context help, adds the list table's columns and marks the state as
        /// saved. It then loads the routing lists through InitializeDataGrid. Every handler that
        /// reads _Dm depends on this call.
        /// </summary>
        public void InitDocRouteCache(DocumentManager _dm)
        {
            _Dm = _dm;
            LoadDocumentTypes();
            PopulateFinalOwnerCmb();
            PopulateAltOwnerCmb();
            InitializeContextHelp();

            workflowCmbTable.Columns.Add("Id");
            workflowCmbTable.Columns.Add("Name");
            workflowCmbTable.Columns.Add(new DataColumn("Inactive", typeof(bool)));
            // SaveFlg starts true so the first pick does not ask to save a list that was never
            // edited.
            SaveFlg = true;
            InitializeDataGrid();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Reveals the editing controls.
        /// </summary>
        private void OnWFSelectionIndexChanged(object sender, EventArgs e)
        { UpdateUI(true); }

        # region Grid
        /// <summary>
        /// Rebinds the grid to a new, empty gridTable and rebuilds the operator lookup tables, with
        /// one row per operator in each. Both combo columns use dmOperatorTable as their items. Any
        /// exception is swallowed, which leaves whatever binding was in place.
        /// </summary>
        private void PopulateRecipientGrid()
        {
            try
            {
                gridTable = new DataTable();
                gridTable.Columns.Add("RecipId");
                gridTable.Columns.Add("RecipName");
                gridTable.Columns.Add("Threshold Min");
                gridTable.Columns.Add("Threshold Max");
                gridTable.Columns.Add("AltRecipId");
                gridTable.Columns.Add("AltRecipName");
                gridTable.Columns.Add("RecipOrder");

                recipTable = new DataTable();
                recipTable.Columns.Add("RecipId");
                recipTable.Columns.Add("RecipName");

                altRecipTable = new DataTable();
                altRecipTable.Columns.Add("AltRecipId");
                altRecipTable.Columns.Add("AltRecipName");

                dmOperatorTable = new DataTable();
                dmOperatorTable.Columns.Add("RecipId");
                dmOperatorTable.Columns.Add("RecipName");

                dmAltRecipTable = new DataTable();
                dmAltRecipTable.Columns.Add("AltRecipId");
                dmAltRecipTable.Columns.Add("AltRecipName");

                foreach (DMOperator item in _Dm.Settings.OperatorList)
                {
                    DataRow recipRow = recipTable.NewRow();
                    DataRow altRecipRow = altRecipTable.NewRow();
                    DataRow recipOpRow = dmOperatorTable.NewRow();
                    DataRow altRecipOpRow = dmAltRecipTable.NewRow();

                    recipRow[0] = item.SageUserId;
                    recipRow[1] = item.SageUserName;
                    altRecipRow[0] = item.SageUserId;
                    altRecipRow[1] = item.SageUserName;
                    recipOpRow[0] = item.SageUserId;
                    recipOpRow[1] = item.SageUserName;
                    altRecipRow[0] = item.SageUserId;
                    altRecipRow[1] = item.SageUserName;
                    recipTable.Rows.Add(recipRow);
                    altRecipTable.Rows.Add(altRecipRow);
                    dmOperatorTable.Rows.Add(recipOpRow);
                    dmAltRecipTable.Rows.Add(altRecipOpRow);
                }

                recipGridView.AutoGenerateColumns = false;
                recipGridView.DataSource = gridTable;
                recipGridView.AutoGenerateColumns = false;
                recipGridView.DataSource = gridTable;
                RecipientCol.DataSource = dmOperatorTable;
                RecipientCol.ValueMember = "RecipId";
                RecipientCol.DisplayMember = "RecipName";

                AlternateOwnerCol.DataSource = dmOperatorTable;
                AlternateOwnerCol.ValueMember = "RecipId";
                AlternateOwnerCol.DisplayMember = "RecipName";
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Loads only while a document manager is set and the lists have not been loaded yet. In
        /// that case it initializes the helper, builds the empty grid and fills the list combo. In
        /// every case it clears the combo selection.
        /// </summary>
        public void InitializeDataGrid()
        {
            if ((_Dm != null) && !_bLoaded)
            {
                if (routingSettingHelper != null)
                    InitializeConnection();
                PopulateRecipientGrid();
                LoadWFSettings();
            }
            workflowCmbx.ListBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Subscribes the grid's end-edit, validating, formatting, value-changed and data-error
        /// handlers.
        /// </summary>
        private void AddRemoveEventHandlers(bool add)
        {
            recipGridView.CellEndEdit += new DataGridViewCellEventHandler(recipGridView_CellEndEdit);
            recipGridView.CellValidating += new DataGridViewCellValidatingEventHandler(recipGridView_CellValidating);
            recipGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(recipGridView_CellFormatting);
            recipGridView.CellValueChanged += new DataGridViewCellEventHandler(recipGridView_CellValueChanged);
            recipGridView.DataError += new DataGridViewDataErrorEventHandler(recipGridView_DataError);
        }

        /// <summary>
        /// For the recipient and alternate columns, a non-empty id that the operator list does not
        /// contain is displayed as &lt;deleted operator&gt;. Setting FormattingApplied stops
        /// further formatting of the raw id. Only the display changes, so the cell still holds the
        /// old id and saving writes that id back.
        /// </summary>
        private void recipGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == recipGridView.Columns["RecipientCol"].Index || e.ColumnIndex == recipGridView.Columns["AlternateOwnerCol"].Index)
            {
                DataGridViewRow row = recipGridView.Rows[e.RowIndex];

                if (row != null)
                {
                    DataGridViewCell cell = row.Cells[e.ColumnIndex];

                    if (cell != null && cell.Value != null && !string.IsNullOrEmpty(cell.Value.ToString())
                        && !_Dm.Settings.OperatorList.Contains(cell.Value.ToString()))
                    {
                        e.FormattingApplied = true;
                        e.Value = "<deleted operator>";
                    }
                }
            }         
        }

        /// <summary>
        /// Because a handler is attached, the grid does not show its default error dialog, for
        /// example when a combo cell holds an id missing from dmOperatorTable.
        /// </summary>
        private void recipGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void recipGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
        }
        /// <summary>
        /// Checks threshold cells as they are left; the grid positions are 0 recipient, 1 min and 2
        /// max. A non-empty value must be numeric and may have at most nine characters before a
        /// decimal point and three after it. In the max cell, the committed min must not exceed the
        /// max. Each failure shows a message, sets the row's error text and cancels so the cell
        /// keeps focus. An exception becomes the error text and also cancels.
        /// </summary>
        private void recipGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Cleared first so a value that now passes removes the marker left by an earlier
            // failure.
            recipGridView.Rows[e.RowIndex].ErrorText = "";
            string Msg = "";

            try
            {

                switch (e.ColumnIndex)
                {
                    case 0:
                        object updCellValue = e.FormattedValue.ToString();
                        break;
                    case 1:
                        object minThreshCellValue = e.FormattedValue.ToString();

                        threshMinVal = minThreshCellValue.ToString();

                        if (minThreshCellValue.ToString().Length > 0)
                        {
                            if (!(Utils.Validations.IsNumeric(minThreshCellValue.ToString())))
                            {
                                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshNumericVals);
                                CommonUIFunctions.DMMessageBox(recipGridView, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                recipGridView.Rows[e.RowIndex].ErrorText = "Enter numeric value for thresholds";
                                e.Cancel = true;
                            }

                            // This runs whether or not the numeric check passed. Text that does
                            // not parse throws here, and the catch block below cancels the edit
                            // with the exception's message.
                            threshMinValue = Convert.ToDouble(minThreshCellValue);
                            // Example: 12345.6789 splits into 12345, five digits and allowed, and
                            // 6789, four digits and over three. The decimals message is shown and
                            // the edit is cancelled.
                            if (minThreshCellValue.ToString().Contains(("."))) // Number is decimal
                            {
                                string[] strSplitarr = minThreshCellValue.ToString().Split('.');
                                int StrCount = 0;
                                foreach (string strSplit in strSplitarr)
                                {
                                    // StrCount marks which part is being checked: 0 is the integer
                                    // part and 1 the fraction.
                                    if (StrCount == 0 && strSplit.Length > 9)
                                    {
                                        MessageBox.Show("Digits before decimal should not exceed max length of 8");
                                        recipGridView.Rows[e.RowIndex].ErrorText = "Digits before decimal should not exceed max length of 8";
                                        e.Cancel = true;
                                    }
                                    if (StrCount == 1 && strSplit.Length > 3)
                                    {
                                        Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshDecimals);
                                        System.Windows.Forms.MessageBox.Show(Msg, "Document Management",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);

                                        recipGridView.Rows[e.RowIndex].ErrorText = Msg;
                                        e.Cancel = true;
                                    }
                                    StrCount++;
                                }
                            }
                            else   // Number is not decimal
                            {
                                // Without a point, the whole text may have at most nine
                                // characters, and any sign counts as one of them.
                                if (minThreshCellValue.ToString().Length > 9)
                                {
                                    Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshNumericVals);
                                    System.Windows.Forms.MessageBox.Show(Msg, "Document Management",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    recipGridView.Rows[e.RowIndex].ErrorText = Msg;
                                    e.Cancel = true;
                                }
                            }
                        }
                        break;
                    case 2:
                        object maxThreshCellValue = e.FormattedValue.ToString();

                        threshMaxVal = maxThreshCellValue.ToString();

                        if (maxThreshCellValue.ToString().Length > 0)
                        {
                            if (!Utils.Validations.IsNumeric(maxThreshCellValue.ToString()))
                            {
                                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshNumericVals);
                                CommonUIFunctions.DMMessageBox(recipGridView, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                recipGridView.Rows[e.RowIndex].ErrorText = "Enter numeric value for thresholds";
                                e.Cancel = true;
                            }

                            // The max is compared with the min cell's committed value, not text
                            // still being typed there. An empty min skips the comparison. Example:
                            // min 500 and max 100 is rejected with the threshold message.
                            if (recipGridView.Rows[e.RowIndex].Cells[1].Value != null)
                            {
                                threshMinVal = recipGridView.Rows[e.RowIndex].Cells[1].Value.ToString();
                                threshMaxValue = Convert.ToDouble(maxThreshCellValue);

                                if (((threshMinVal.ToString().Length > 0) && (threshMaxValue.ToString().Length > 0)) && threshMinVal.ToString().Length > 0)
                                {
                                    threshMinValue = Convert.ToDouble(threshMinVal);
                                    if (threshMinValue > threshMaxValue)
                                    {
                                        Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshVal);
                                        System.Windows.Forms.MessageBox.Show(Msg, "Document Management",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        recipGridView.Rows[e.RowIndex].ErrorText = Msg;
                                        e.Cancel = true;
                                    }
                                }
                            }
                            // This branch tests the parsed double's text, not the typed text.
                            // 100.0 formats as 100, so it takes the non-decimal branch, while the
                            // split inside still uses the typed text.
                            if (threshMaxValue.ToString().Contains(("."))) // Number is decimal
                            {
                                string[] strSplitarr = maxThreshCellValue.ToString().Split('.');
                                int StrCount = 0;
                                foreach (string strSplit in strSplitarr)
                                {
                                    if (StrCount == 0 && strSplit.Length > 9)
                                    {
                                        MessageBox.Show("Digits before decimal should not exceed max length of 8");
                                        recipGridView.Rows[e.RowIndex].ErrorText = "Digits before decimal should not exceed max length of 8";
                                        e.Cancel = true;
                                    }
                                    if (StrCount == 1 && strSplit.Length > 3)
                                    {
                                        Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshDecimals);
                                        System.Windows.Forms.MessageBox.Show(Msg, "Document Management",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        recipGridView.Rows[e.RowIndex].ErrorText = Msg;
                                        e.Cancel = true;
                                    }
                                    StrCount++;
                                }
                            }
                            else   // Number is not decimal
                            {
                                // Length of the formatted double. Example: 1234567890 formats as
                                // ten characters and is rejected.
                                if (threshMaxValue.ToString().Length > 9)
                                {
                                    Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshNumericVals);
                                    System.Windows.Forms.MessageBox.Show(Msg, "Document Management",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    recipGridView.Rows[e.RowIndex].ErrorText = Msg;
                                    e.Cancel = true;
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                recipGridView.Rows[e.RowIndex].ErrorText = ex.Message;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Re-checks one grid row at save time. GetRecipientGridViewData passes the max as newValue
        /// and the min as text. Every check runs even after an earlier one fails, showing one
        /// message per problem, and the result is false if any check failed: non-numeric input, min
        /// above max when both are in use, or too many digits before or after a point.
        /// </summary>
        private bool CheckThreshMinMaxValue(object newValue, string threshMinVal, int rowNum, bool useThreshMin, bool useThreshMax)
        {
            string newVal = newValue.ToString();
            bool bValidNum = true;
            string Msg = string.Empty;

            if (newVal.Length > 0 && !Utils.Validations.IsNumeric(newValue.ToString()))
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshNumericVals);
                CommonUIFunctions.DMMessageBox(recipGridView, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                bValidNum = false;
            }

            if (threshMinVal.Length > 0 && !Utils.Validations.IsNumeric(newValue.ToString()))
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshNumericVals);
                CommonUIFunctions.DMMessageBox(recipGridView, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                bValidNum = false;
            }

            // Both inputs come from doubles in the only caller, so these conversions do not throw
            // on its values.
            threshMaxValue = Convert.ToDouble(newValue);
            threshMinValue = Convert.ToDouble(threshMinVal);
            // The order check applies only when both ends are in use. A row with max 100 and an
            // unused min of 0 passes.
            if (useThreshMax)
            {
                if (useThreshMin)
                {
                    if (threshMinValue > threshMaxValue)
                    {
                        Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshVal);
                        CommonUIFunctions.DMMessageBox(recipGridView, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        bValidNum = false;
                    }
                }

            }
            if (threshMinVal.ToString().Contains(("."))) // Number is decimal
            {
                string[] strSplitarr = threshMinVal.ToString().Split('.');
                int StrCount = 0;
                foreach (string strSplit in strSplitarr)
                {
                    if (StrCount == 0 && strSplit.Length > 9)
                    {
                        MessageBox.Show("Digits before decimal should not exceed max length of 8");
                        bValidNum = false;
                    }
                    if (StrCount == 1 && strSplit.Length > 3)
                    {
                        Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshDecimals);
                        CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bValidNum = false;
                    }
                    StrCount++;
                }
            }
            else   // Number is not decimal
            {
                if (threshMinVal.ToString().Length > 9)
                {
                    Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshNumericVals);
                    CommonUIFunctions.DMMessageBox(recipGridView, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    bValidNum = false;
                }
            }
            // Example: a max of 1234.5678 has the fraction 5678, four digits, so the decimals
            // message is shown and false is returned.
            if (newValue.ToString().Contains(("."))) // Number is decimal
            {
                string[] strSplitarr = newValue.ToString().Split('.');
                int StrCount = 0;
                foreach (string strSplit in strSplitarr)
                {
                    if (StrCount == 0 && strSplit.Length > 9)
                    {
                        Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshNumericVals);
                        bValidNum = false;
                    }
                    if (StrCount == 1 && strSplit.Length > 3)
                    {
                        Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshDecimals);
                        CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bValidNum = false;
                    }
                    StrCount++;
                }
            }
            else   // Number is not decimal
            {
                if (newValue.ToString().Length > 9)
                {
                    Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningThreshNumericVals);
                    CommonUIFunctions.DMMessageBox(recipGridView, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    bValidNum = false;
                }
            }
            
            return bValidNum;
        }
        /// <summary>
        /// Clears the row's error marker when an edit is committed.
        /// </summary>
        private void recipGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            recipGridView.Rows[e.RowIndex].ErrorText = string.Empty;
        }
        # endregion

        /// <summary>
        /// Binds the final-owner combo to None, whose id is the empty Guid, followed by every
        /// operator in list order. ValueMember and DisplayMember are set before DataSource so the
        /// binding uses them immediately.
        /// </summary>
        private void PopulateFinalOwnerCmb()
        {
            OperatorList dmOperators = _Dm.Settings.OperatorList;

            finalOwnerCmbBx.ValueMember = "Id";
            finalOwnerCmbBx.DisplayMember = "Name";

            DataTable dt = new DataTable();
            dt.Columns.Add("Id");
            dt.Columns.Add("Name");
            
            DataRow workflowRow = dt.NewRow();
            workflowRow[0] = Guid.Empty.ToString();
            workflowRow[1] = "None";
            dt.Rows.Add(workflowRow);
            foreach (DMOperator op in _Dm.Settings.OperatorList)
            {
                DataRow row = dt.NewRow();
                row[0] = op.SageUserId;
                row[1] = op.SageUserName;
                dt.Rows.Add(row);
            }
            finalOwnerCmbBx.DataSource = dt;
        }

        /// <summary>
        /// Same layout as the final-owner combo: None with the empty Guid, then every operator.
        /// </summary>
        private void PopulateAltOwnerCmb()
        {
            OperatorList dmOperators = _Dm.Settings.OperatorList;

            alternateFOCmbBx.ValueMember = "Id";
            alternateFOCmbBx.DisplayMember = "Name";

            DataTable dt = new DataTable();
            dt.Columns.Add("Id");
            dt.Columns.Add("Name");
            
            DataRow workflowRow = dt.NewRow();
            workflowRow[0] = Guid.Empty.ToString();
            workflowRow[1] = "None";
            dt.Rows.Add(workflowRow);
            foreach (DMOperator op in _Dm.Settings.OperatorList)
            {
                DataRow row = dt.NewRow();
                row[0] = op.SageUserId;
                row[1] = op.SageUserName;
                dt.Rows.Add(row);
            }
            alternateFOCmbBx.DataSource = dt;
        }

        /// <summary>
        /// Fetches all routing settings from the helper, then sets the helper's ShowMessage to
        /// false for later calls.
        /// </summary>
        private List<RoutingSettingListData> InitializeWorkflowCombo()
        {            
            List<RoutingSettingListData> routingSettingInfo = routingSettingHelper.GetAllRoutingSettings();
            routingSettingHelper.ShowMessage = false;
            return routingSettingInfo;
        }
        /// <summary>
        /// Replaces the list table with a fresh three-column one, fills it from the store and
        /// leaves nothing selected.
        /// </summary>
        private void LoadWFSettings()
        {
            workflowCmbTable = new DataTable();
            workflowCmbTable.Columns.Add("Id");
            workflowCmbTable.Columns.Add("Name");
            workflowCmbTable.Columns.Add(new DataColumn("Inactive", typeof(bool)));
            #region Populating WF CMB
            PopulateWFCmb();
            this.workflowCmbx.ListBox.SelectedIndex = -1;
            #endregion
        }

        /// <summary>
        /// Refreshes the editor for the list named wfName. With a non-null wfId, it first reloads
        /// that setting from the store and makes it the only snapshot entry. It then looks for the
        /// name among the combo rows: a match loads the header through SetHeaderInfoForSelectedWF,
        /// and a miss adds the entry as a new row. Finally it rebinds the combo and rebuilds the
        /// threshold and owner combos.
        /// </summary>
        private void ResetWorkInfo(List<RoutingSettingListData> routingSettingInfo, string wfName, string wfId)
        {
            bool bPopulatedWF = false;
            if (wfId != null)
            {
                // FinalOwnerId and AlternateFinalOwnerId must hold Guid text. new Guid throws on
                // anything else, and no catch block here handles it.
                RoutingSetting settingFactory = routingSettingHelper.GetRoutingSettingById(new Guid(wfId));
            
                this._CurrWorkFlowList = new List<RoutingSettingListData>();

                RoutingSettingListData wfInfo = new RoutingSettingListData
                (
                    new Guid(wfId), settingFactory.Name, settingFactory.Sequential, settingFactory.InActive,
                    settingFactory.DocumentType, settingFactory.ThresholdField, settingFactory.DueAlertDays,
                    settingFactory.ExpireAlertDays, settingFactory.DueDays,
                    settingFactory.ExpireDays, new Guid(settingFactory.FinalOwnerId),
                    new Guid(settingFactory.AlternateFinalOwnerId), settingFactory.AllowRecipientsToForward, settingFactory.AdvancedFilterCriteria
                );
                this._CurrWorkFlowList.Add(wfInfo);
            }

            // A match breaks out of both loops. Without a match, the entry is added as a combo row
            // and the loop moves to the next snapshot entry.
            foreach(RoutingSettingListData item in this._CurrWorkFlowList)
            {
                #region  When WF combo is already populated
                foreach (DataRow row in this.workflowCmbTable.Rows)
                {
                    if (wfName.Equals(row[1].ToString()))
                    {
                        bPopulatedWF = true;
                        DocumentType = item.DocumentType;
                        InActive = item.InActive;
                        WorkFlowName = wfName;
                        WorkflowId = new Guid(row[0].ToString());
                        #region Populate WF Header
                        SetHeaderInfoForSelectedWF(row[0].ToString());
                        #endregion
                        break;
                    }
                }
                if (bPopulatedWF)
                    break;
                if (!bPopulatedWF)
                {
                    DataRow wfRow = this.workflowCmbTable.NewRow();
                    wfRow[0] = item.Id;
                    wfRow[1] = item.Name;
                    wfRow[2] = item.InActive;
                    // Making the text true the checked value lets the Inactive check column draw
                    // inactive lists as checked.
                    if (item.InActive)
                    {
                        this.workflowCmbx.ListBox.GetColumnStyle(2).CheckBoxOptions.CheckedValue = "true";
                    }
                    this.workflowCmbTable.Rows.Add(wfRow);
                } 
                #endregion
            }

            #region Set DataSource, sort, selection
            DataView dView = new DataView(this.workflowCmbTable);
            dView.Sort = "Inactive,Name";
            // Sorting by Inactive and then Name lists active lists before inactive ones, each
            // group alphabetical, because false sorts before true.
            workflowCmbTable.DefaultView.Sort = "Inactive, Name";
            if (this.workflowCmbTable.Rows.Count > 0){ UpdateWorkflowCombo(); }
            this.workflowCmbx.ListBox.Text = WorkFlowName;
            #endregion


            // These rebuild from Threshold, FinalOwner and AlternateFOwner, so they must run after
            // the header load has set those properties.
            ResetThreshold(routingSettingInfo);
            ResetFinalOwner();
            ResetAltFinalOwner();            
        }

        /// <summary>
        /// Rebuilds the final-owner combo and selects FinalOwner. Row 0 is None and operators start
        /// at index 1, so foCnt is each operator's row index. An owner who is not an operator is
        /// appended as &lt;deleted operator&gt;. Example: with two operators and a missing owner,
        /// that row is at index 3. Guid.Empty selects None.
        /// </summary>
        private void ResetFinalOwner()
        {
            bool operatorExists = false;
            // The flag stays set while the data source changes and is cleared before the final
            // selection. The handler therefore records only that last selection.
            _resetFlg = true;
            int cnt = 0;
            string value = string.Empty;

            finalOwnerCmbBx.DataSource = null;
            finalOwnerCmbBx.Items.Clear();
            finalOwnerCmbBx.ValueMember = "Id";
            finalOwnerCmbBx.DisplayMember = "Name";
            finalOwnerCmbTable = new DataTable();
            finalOwnerCmbTable.Columns.Add("Id");
            finalOwnerCmbTable.Columns.Add("Name");

            int foCnt = 1;
            int fnlOwnerIdx = 0;
            DataRow workflowRow = finalOwnerCmbTable.NewRow();
            workflowRow[0] = Guid.Empty.ToString();
            workflowRow[1] = "None";
            finalOwnerCmbTable.Rows.Add(workflowRow);

            foreach (DMOperator op in _Dm.Settings.OperatorList)
            {
                DataRow row = finalOwnerCmbTable.NewRow();
                row[0] = op.SageUserId;
                row[1] = op.SageUserName;
                // Compared with the upper-case Guid text, so a match depends on SageUserId being
                // stored in upper case.
                if (op.SageUserId.Equals(this.FinalOwner.ToString().ToUpper()))
                {
                    operatorExists = true;
                    fnlOwnerIdx = foCnt;
                }
                finalOwnerCmbTable.Rows.Add(row);

                foCnt++;
            }

            if (!operatorExists)
            {
                if (FinalOwner != Guid.Empty)
                {
                    DataRow deletedRow = finalOwnerCmbTable.NewRow();
                    deletedRow[0] = FinalOwner.ToString();
                    deletedRow[1] = "<deleted operator>";
                    finalOwnerCmbTable.Rows.Add(deletedRow);
                    fnlOwnerIdx = foCnt;
                    operatorExists = true;
                }
            }

            finalOwnerCmbBx.DataSource = finalOwnerCmbTable;
            _resetFlg = false;
            if (operatorExists)
                finalOwnerCmbBx.SelectedIndex = fnlOwnerIdx;
            else
                finalOwnerCmbBx.SelectedIndex = 0;
        }

        /// <summary>
        /// Mirror of ResetFinalOwner for the alternate combo and AlternateFOwner. A missing
        /// operator appears as &lt;deleted operator&gt; after the last operator.
        /// </summary>
        private void ResetAltFinalOwner()
        {
            _resetFlg = true;
            bool operatorExists = false;
            int cnt = 0;
            string value = string.Empty;

            alternateFOCmbBx.DataSource = null;
            alternateFOCmbBx.Items.Clear();
            alternateFOCmbBx.ValueMember = "Id";
            alternateFOCmbBx.DisplayMember = "Name";
            altFinalOwnerCmbTable = new DataTable();
            altFinalOwnerCmbTable.Columns.Add("Id");
            altFinalOwnerCmbTable.Columns.Add("Name");

            int altFoCnt = 1;
            int altFnlOwnerIdx = 0;
            DataRow workflowRow = altFinalOwnerCmbTable.NewRow();
            workflowRow[0] = Guid.Empty.ToString();
            workflowRow[1] = "None";
            altFinalOwnerCmbTable.Rows.Add(workflowRow);
            foreach (DMOperator op in _Dm.Settings.OperatorList)
            {
                DataRow row = altFinalOwnerCmbTable.NewRow();
                row[0] = op.SageUserId;
                row[1] = op.SageUserName;
                if (op.SageUserId.Equals(this.AlternateFOwner.ToString().ToUpper()))
                {
                    operatorExists = true;
                    altFnlOwnerIdx = altFoCnt;
                }
                altFinalOwnerCmbTable.Rows.Add(row);

                altFoCnt++;
            }

            if (!operatorExists)
            {
                if (AlternateFOwner != Guid.Empty)
                {
                    DataRow deletedRow = altFinalOwnerCmbTable.NewRow();
                    deletedRow[0] = AlternateFOwner.ToString();
                    deletedRow[1] = "<deleted operator>";
                    altFinalOwnerCmbTable.Rows.Add(deletedRow);
                    altFnlOwnerIdx = altFoCnt;
                    operatorExists = true;
                }
            }
            alternateFOCmbBx.DataSource = altFinalOwnerCmbTable;
            _resetFlg = false;
            if (operatorExists)
                alternateFOCmbBx.SelectedIndex = altFnlOwnerIdx;
            else
                alternateFOCmbBx.SelectedIndex = 0;
        }

        //If not able to locate threshold obj, populate 'None' for ThreshCmb
        private void ResetThreshold(List<RoutingSettingListData> routingSettingInfo)
        {
            // Builds the same list as LoadThreshold and also remembers the description of the
            // index whose id equals Threshold. If one is found, that entry is selected and both
            // threshold columns are shown. Otherwise None is shown and the columns are hidden.
            bool bSetThreshold = false;
            String strThrVal = String.Empty;

            this.ThreshCmb.DataSource = null;
            this.ThreshCmb.Items.Clear();
            this.ThreshCmb.ValueMember = "Id";
            this.ThreshCmb.DisplayMember = "Desc";
            threshCmbTable = new DataTable();
            threshCmbTable.Columns.Add("Id");
            threshCmbTable.Columns.Add("Desc"); 
            DataRow row = threshCmbTable.NewRow();
            row[0] = "None";
            row[1] = "None";
            threshCmbTable.Rows.Add(row);

            foreach (DocumentType item in _Dm.Settings.DocumentTypeList)
            {
                if (item.Description.Equals(this.DocumentType))
                {
                    foreach (ActiveIndex indx in item.CodingIndexesInUse)
                    {
                        if (indx.Parent.DisplayType == Index.IndexDisplayType.NumericField ||
                            indx.Parent.DisplayType == Index.IndexDisplayType.MultilineField)
                        {
                            if (!indx.IndexId.Equals("TS_AP_DistAmount") &&
                                !indx.IndexId.Equals("TS_AP_DistributionPreTaxAmt") &&
                                !indx.IndexId.Equals("TS_PM_LeaseRevisionNumber"))
                            {
                                row = threshCmbTable.NewRow();
                                if (Threshold.Equals(indx.IndexId))
                                {
                                    strThrVal = indx.Description;
                                    bSetThreshold = true;
                                }
                                row[0] = indx.IndexId;
                                row[1] = indx.Description;

                                threshCmbTable.Rows.Add(row);
                            }
                        }
                    }
                }
            }

            DataView dView = new DataView(threshCmbTable);
            dView.Sort = "Desc";
            this.ThreshCmb.DataSource = dView;
            this.ThreshCmb.ValueMember = "Id";
            this.ThreshCmb.DisplayMember = "Desc";

            if (bSetThreshold)
            {
                // The search runs on the displayed descriptions of the sorted view, so the index
                // found is the on-screen position.
                int idx = this.ThreshCmb.FindStringExact(strThrVal);
                this.ThreshCmb.SelectedIndex = idx;
                ThresholdMaxCol.Visible = true;
                ThresholdMinCol.Visible = true;
            }
            else
            {
                this.ThreshCmb.Text = "None";

                ThresholdMaxCol.Visible = false;
                ThresholdMinCol.Visible = false;
            }
        }

        /// <summary>
        /// Prepares the helper before any routing setting is read; InitializeDataGrid calls it on
        /// the first load.
        /// </summary>
        private void InitializeConnection()
        {
            if (routingSettingHelper != null)
            {
                routingSettingHelper.Initialize(SOLVINOR_DEV_ID);
            }
        }
        /// <summary>
        /// Reads the grid into a new gridTable and a new _CurrWorkFlowRecipList, numbering
        /// RecipOrder 1, 2, 3 by grid position. A row without a recipient, or one that fails
        /// CheckThreshMinMaxValue, stops the read with false after a message, leaving the list
        /// partly built. If the threshold combo shows None and no move is under way, both threshold
        /// cells are blanked and the row is stored with both ends unused.
        /// </summary>
        bool GetRecipientGridViewData()
        {
            _CurrWorkFlowRecipList = new List<RoutingSettingRecipListData>();
            RoutingSettingRecipListData wfRecipInfo = null;
            recipTable = new DataTable();
            recipTable.Columns.Add("RecipId");
            recipTable.Columns.Add("RecipName");
            altRecipTable = new DataTable();
            altRecipTable.Columns.Add("AltRecipId");
            altRecipTable.Columns.Add("AltRecipName");

            gridTable = new DataTable();
            gridTable.Columns.Add("RecipId");
            gridTable.Columns.Add("RecipName");
            gridTable.Columns.Add("Threshold Min");
            gridTable.Columns.Add("Threshold Max");
            gridTable.Columns.Add("AltRecipId");
            gridTable.Columns.Add("AltRecipName");
            gridTable.Columns.Add("RecipOrder");
            double threshMaxVal = 0;
            double threshMinVal = 0;
            bool useThMax = false;
            bool useThMin = false;
            // The last grid row is the placeholder for a new row, so the loop stops before it.
            // Example: with three recipients, RowCount is 4 and i runs 0, 1, 2.
            for (int i = 0, cnt = recipGridView.RowCount; i < cnt - 1; i++)
            {
                if (recipGridView[0, i].Value == null)
                {
                    CommonUIFunctions.DMMessageBox(workflowCmbx, DMResources.msgEmptyRecipientName,
                                               MessageBoxButtons.OK, MessageBoxIcon.Error);
                    recipGridView.Focus();
                    return false;
                }
                else if (recipGridView[0, i].Value != null && recipGridView[0, i].Value.ToString().Length == 0)
                {
                    CommonUIFunctions.DMMessageBox(workflowCmbx, DMResources.msgEmptyRecipientName,
                                               MessageBoxButtons.OK, MessageBoxIcon.Error);
                    recipGridView.Focus();
                    return false;
                }
                #region For RecipId
                DataRow recipRow = recipTable.NewRow();
                DataRow altRecipRow = altRecipTable.NewRow();

                recipRow[0] = recipGridView[0, i].Value.ToString();
                foreach (DMOperator item in _Dm.Settings.OperatorList)
                {
                    // Grid ids are upper-cased before the comparison, matching the upper-case
                    // operator ids used elsewhere.
                    if (recipGridView[0, i].Value.ToString().ToUpper().Equals(item.SageUserId))
                    {
                        recipRow[1] = item.SageUserName;
                        break;
                    }
                }

                // An unset DataRow field is DBNull, whose text is empty, so this branch runs only
                // when no operator matched the recipient id.
                if (recipRow[1].ToString().Length == 0 && recipGridView[3, i].Value != null)
                {
                    altRecipRow[0] = recipGridView[3, i].Value.ToString();
                    foreach (DMOperator item in _Dm.Settings.OperatorList)
                    {
                        if (recipGridView[3, i].Value.ToString().ToUpper().Equals(item.SageUserId))
                        {
                            altRecipRow[1] = item.SageUserName;
                            break;
                        }
                    }
                }
                #endregion
                #region Checking Threshold Values
                // _moveFlg keeps the None rule from blanking threshold cells while the up and down
                // buttons rebuild the rows.
                if ((ThreshCmb.Text.Equals("None")) && !_moveFlg)
                {
                    threshMinVal = 0;
                    useThMin = false;
                    threshMaxVal = 0;
                    useThMax = false;
                    recipGridView.Rows[i].Cells[1].Value = "";
                    recipGridView.Rows[i].Cells[2].Value = "";
                }
                else
                {
                    // A missing or empty cell means that end of the range is unused; it is stored
                    // as 0 with the matching flag false.
                    if (recipGridView[1, i].Value == null)
                    {
                        threshMinVal = 0;
                        useThMin = false;
                    }
                    else if (recipGridView[1, i].Value.ToString().Equals(""))
                    {
                        threshMinVal = 0;
                        useThMin = false;
                    }
                    else
                    {
                        threshMinVal = Convert.ToDouble(recipGridView[1, i].Value.ToString());
                        useThMin = true;
                    }
                    if (recipGridView[2, i].Value == null)
                    {
                        threshMaxVal = 0;
                        useThMax = false;
                    }
                    else if (recipGridView[2, i].Value.ToString().Equals(""))
                    {
                        threshMaxVal = 0;
                        useThMax = false;
                    }
                    else
                    {
                        threshMaxVal = Convert.ToDouble(recipGridView[2, i].Value.ToString());
                        useThMax = true;
                    }
                    // Passes the max first and the min as text; both come from doubles here.
                    if (!CheckThreshMinMaxValue(threshMaxVal, threshMinVal.ToString(), i, useThMin, useThMax))
                        return false;
                }
                #endregion
                DataRow row = gridTable.NewRow();
                row[0] = recipGridView[0, i].Value.ToString();
                row[1] = recipRow[1];
                row[2] = threshMinVal;
                row[3] = threshMaxVal;
                if (recipGridView[3, i].Value == null)
                    row[4] = Guid.Empty.ToString();
                else
                    row[4] = recipGridView[3, i].Value.ToString();
                row[5] = altRecipRow[1];
                // RecipOrder is the 1-based grid position, so saving stores the order the user
                // sees.
                row[6] = i + 1;

                // An empty alternate cell is saved as Guid.Empty.
                if (recipGridView[3, i].Value == null || recipGridView[3, i].Value.ToString().Length == 0)
                { 
                    wfRecipInfo = new RoutingSettingRecipListData(new Guid(row[0].ToString()), (bool) useThMin,
                                                              Convert.ToDouble(row[2].ToString()), (bool) useThMax,
                                                              Convert.ToDouble(row[3].ToString()),
                                                              Guid.Empty,
                                                              Convert.ToInt32(row[6])); 
                }
                else
                {
                    wfRecipInfo = new RoutingSettingRecipListData(new Guid(row[0].ToString()), (bool) useThMin,
                                                              Convert.ToDouble(row[2].ToString()), (bool) useThMax,
                                                              Convert.ToDouble(row[3].ToString()),
                                                              new Guid(recipGridView[3, i].Value.ToString()),
                                                              Convert.ToInt32(row[6]));
                }
                _CurrWorkFlowRecipList.Add(wfRecipInfo);

                
                gridTable.Rows.Add(row);
            }
            return true;
        }

        /// <summary>
        /// Saves the list in the editor. With no list name it shows a message and returns true
        /// without saving. Otherwise it validates required values, day fields and grid rows. A new
        /// or copied list is then created with a fresh id; any other list is updated through the
        /// snapshot's id, with its recipients replaced. Afterwards the flags are reset and the
        /// combo reloaded. Only COM failures are caught; they show a message and return false.
        /// </summary>
        public bool SaveWorkflow()
        {
            string Msg;
            RoutingSetting workflowSetting = null;
            int idx;
            #region Validation
            if (this.workflowCmbx.ListBox.Text.Length == 0)
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgInfoChooseaWorkflow, "save");
                CommonUIFunctions.DMMessageBox(this.workflowCmbx, Msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A missing name returns true, so callers such as CheckForSave carry on as if the
                // save had succeeded.
                return true;
            }
            #endregion

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The first failing check returns false. GetRecipientGridViewData also rebuilds
                // _CurrWorkFlowRecipList, which both saving loops below read.
                if (!ValidateRequiredValues() || !ValidateAlertDays() || !GetRecipientGridViewData())
                    return false;

                RecipientCol.DataSource = dmOperatorTable;
                RecipientCol.ValueMember = "RecipId";
                RecipientCol.DisplayMember = "RecipName";

                if (NewFlg || CopyFlg)
                {
                    _CurrWorkFlowList = new List<RoutingSettingListData>();

                    workflowSetting = routingSettingHelper.GetNewRoutingSetting();
                    workflowSetting.Name = WorkFlowName;
                    // A copy gets a new id as well, so it is stored as a separate setting with its
                    // own recipient records.
                    workflowSetting.RoutingSettingId = Guid.NewGuid().ToString();
                    if (SequentilaRdBtn.Checked)
                        workflowSetting.Sequential = true;
                    else
                        workflowSetting.Sequential = false;
                    workflowSetting.DocumentType = docTypCmb.Text;
                    if (this.inactiveChkBx.Checked)
                        workflowSetting.InActive = true;
                    else
                        workflowSetting.InActive = false;
                    InActive = workflowSetting.InActive;
                    #region Assing Threshold
                    idx = this.ThreshCmb.SelectedIndex;
                    if (idx != -1)
                    {
                        if (this.ThreshCmb.SelectedValue.ToString().Equals("None"))
                            workflowSetting.ThresholdField = "";
                        else
                            workflowSetting.ThresholdField = this.ThreshCmb.SelectedValue.ToString();
                    }
                    #endregion
                    #region Assing FinalOWner
                    // None sits at index 0 with the empty Guid as its value, so choosing it saves
                    // Guid.Empty. Index -1 leaves FinalOwner as it was.
                    idx = finalOwnerCmbBx.SelectedIndex;
                    if (idx != -1)
                        FinalOwner = new Guid(finalOwnerCmbBx.SelectedValue.ToString());

                    else if (idx == 0)
                        FinalOwner = Guid.Empty;

                    idx = alternateFOCmbBx.SelectedIndex;
                    if (idx != -1)
                        AlternateFOwner = new Guid(alternateFOCmbBx.SelectedValue.ToString());
                    else if (idx == 0)
                        AlternateFOwner = Guid.Empty;
                    
                    workflowSetting.FinalOwnerId = FinalOwner.ToString();
                    workflowSetting.AlternateFinalOwnerId = AlternateFOwner.ToString();
                    #endregion
                    // In this branch the alert days are copied only when their box has text. Due
                    // and expire days always come from the properties that the TextChanged
                    // handlers keep up to date.
                    if (!string.IsNullOrEmpty(alertDueTxtBx.Text))
                        workflowSetting.DueAlertDays = Convert.ToInt32(DueAlert);
                    workflowSetting.DueDays = Convert.ToInt32(DueDays);
                    if (!string.IsNullOrEmpty(alertExpire.Text))
                        workflowSetting.ExpireAlertDays = Convert.ToInt32(ExpireAlert);
                    workflowSetting.ExpireDays = Convert.ToInt32(ExpireDays);
                    workflowSetting.DocumentSource = DocumentSource;
                    workflowSetting.AllowRecipientsToForward = AllowForward;
                    workflowSetting.AdvancedFilterCriteria = AdvancedFilterCriteria;
                    RoutingSettingListData wfInfo = new RoutingSettingListData
                        (
                            new Guid(workflowSetting.RoutingSettingId), WorkFlowName,
                            workflowSetting.Sequential, workflowSetting.InActive,
                            DocumentType, workflowSetting.ThresholdField, workflowSetting.DueAlertDays,
                            workflowSetting.ExpireAlertDays, workflowSetting.DueDays,
                            workflowSetting.ExpireDays, new Guid(workflowSetting.FinalOwnerId),
                            new Guid(workflowSetting.AlternateFinalOwnerId), workflowSetting.AllowRecipientsToForward, workflowSetting.AdvancedFilterCriteria
                        );
                    if (workflowSetting.InActive)
                    {
                        workflowCmbx.ListBox.GetColumnStyle(2).CheckBoxOptions.CheckedValue = "true";
                        inactiveChkBx.Checked = true;
                    }
                    else
                    {
                        inactiveChkBx.Checked = false;
                    }

                    // The setting is stored first, and then one recipient record per grid row is
                    // saved, each carrying the setting's id.
                    workflowSetting.Save();
                    _CurrWorkFlowList.Add(wfInfo);

                    #region Get Gridview data into recipients object
                    foreach (RoutingSettingRecipListData item in _CurrWorkFlowRecipList)
                    {
                        RoutingRecipientSetting recipSetting = routingSettingHelper.GetNewRoutingRecipientSetting();
                        recipSetting.RoutingRecipientId = Guid.NewGuid().ToString();
                        recipSetting.RoutingSettingId = workflowSetting.RoutingSettingId;
                        // This branch writes ids in upper case. The update branch writes plain
                        // Guid text, which is lower case.
                        recipSetting.RecipientId = item.RecipientId.ToString().ToUpper();
                        recipSetting.UsingMaximumThreshold = item.UseThreshMax;
                        recipSetting.UsingMinimumThreshold = item.UseThreshMin;
                        recipSetting.ThresholdMax = item.ThresholdMax;
                        recipSetting.ThresholdMin = item.ThresholdMin;
                        recipSetting.AlternateOwner = item.AltOwner.ToString().ToUpper();
                        recipSetting.RecipientOrder = item.RecipOrder;
                        recipSetting.Save();
                    }
                    #endregion
                }
                else  //Workflow is not New
                {
                    // Updates the stored setting whose id is the first snapshot entry; cnt ends
                    // the loop after that entry.
                    RoutingSettingListData wfInfo = null;
                    RoutingSetting workflowSettingOld = null;
                    string oldId = "";
                    int cnt = 0;
                    foreach (RoutingSettingListData item in _CurrWorkFlowList)
                    {
                        if (cnt > 0)
                            break;

                        oldId = item.Id.ToString();

                        workflowSetting = routingSettingHelper.GetRoutingSettingById(new Guid(item.Id.ToString()));
                        // The name comes from the snapshot, so an existing list keeps its stored
                        // name.
                        workflowSetting.Name = item.Name;
                        if (SequentilaRdBtn.Checked)
                            workflowSetting.Sequential = true;
                        else
                            workflowSetting.Sequential = false;
                        #region Assing Threshold
                        idx = this.ThreshCmb.SelectedIndex;
                        #endregion

                        if (this.inactiveChkBx.Checked)
                            workflowSetting.InActive = true;
                        else
                            workflowSetting.InActive = false;
                        if (workflowSetting.InActive)
                        {
                            workflowCmbx.ListBox.GetColumnStyle(2).CheckBoxOptions.CheckedValue = "true";
                            inactiveChkBx.Checked = true;
                            InActive = true;
                        }
                        else
                        {
                            inactiveChkBx.Checked = false;
                            InActive = false;
                        }
                        if (idx != -1)
                        {
                            if (this.ThreshCmb.SelectedValue.ToString().Equals("None"))
                                workflowSetting.ThresholdField = "";
                            else
                                workflowSetting.ThresholdField = this.ThreshCmb.SelectedValue.ToString();
                        }
                        workflowSetting.DocumentType = docTypCmb.Text;
                        #region Assign FinalOWner
                        idx = finalOwnerCmbBx.SelectedIndex;
                        if (idx != -1)
                            FinalOwner = new Guid(finalOwnerCmbBx.SelectedValue.ToString());
                        else
                            FinalOwner = Guid.Empty;

                        idx = alternateFOCmbBx.SelectedIndex;
                        if (idx != -1)
                            AlternateFOwner = new Guid(alternateFOCmbBx.SelectedValue.ToString());
                        else
                            AlternateFOwner = Guid.Empty;

                        workflowSetting.FinalOwnerId = FinalOwner.ToString();
                        workflowSetting.AlternateFinalOwnerId = AlternateFOwner.ToString();
                        #endregion
                        // This branch reads the day counts straight from the text boxes. An empty
                        // alert box leaves the stored alert value unchanged.
                        if (!string.IsNullOrEmpty(alertDueTxtBx.Text))
                            workflowSetting.DueAlertDays = Convert.ToInt32(alertDueTxtBx.Text);
                        // ValidateAlertDays has already required due days of at least 1 and expire
                        // days above that, so both boxes hold numbers here.
                        workflowSetting.DueDays = Convert.ToInt32(documentDueTxBx.Text);
                        if (!string.IsNullOrEmpty(alertExpire.Text))
                            workflowSetting.ExpireAlertDays = Convert.ToInt32(alertExpire.Text);
                        workflowSetting.ExpireDays = Convert.ToInt32(expDayTxtBx.Text);
                        workflowSetting.DocumentSource = DocumentSource;
                        workflowSetting.AllowRecipientsToForward = AllowForward;
                        workflowSetting.AdvancedFilterCriteria = AdvancedFilterCriteria;
                        wfInfo = new RoutingSettingListData
                            (
                                new Guid(oldId), workflowSetting.Name,
                                workflowSetting.Sequential, workflowSetting.InActive,
                                workflowSetting.DocumentType, workflowSetting.ThresholdField, workflowSetting.DueAlertDays,
                                workflowSetting.ExpireAlertDays, workflowSetting.DueDays,
                                workflowSetting.ExpireDays, new Guid(workflowSetting.FinalOwnerId),
                                new Guid(workflowSetting.AlternateFinalOwnerId), workflowSetting.AllowRecipientsToForward, workflowSetting.AdvancedFilterCriteria
                            );
                        workflowSetting.Save();
                        cnt++;
                    }

                    ArrayList checkRecipIds = new ArrayList();
                    #region DataGridview
                    // Recipients are replaced, not merged. Every stored recipient of the setting
                    // is deleted first, then each grid row is saved as a new record with a new id.
                    RemoveRoutingRecipientIdForCurrentSetting(oldId);
                    #region For gridview data into recipients obj
                    int cntCheckRecips = 0;
                    foreach (RoutingSettingRecipListData item in _CurrWorkFlowRecipList)
                    {
                        RoutingRecipientSetting recipSetting = routingSettingHelper.GetNewRoutingRecipientSetting();
                        recipSetting.RoutingRecipientId = Guid.NewGuid().ToString();
                        recipSetting.RoutingSettingId = workflowSetting.RoutingSettingId;
                        recipSetting.RecipientId = item.RecipientId.ToString();
                        recipSetting.AlternateOwner = item.AltOwner.ToString();
                        recipSetting.UsingMinimumThreshold = item.UseThreshMin;
                        recipSetting.UsingMaximumThreshold = item.UseThreshMax;
                        recipSetting.ThresholdMax = item.ThresholdMax;
                        recipSetting.ThresholdMin = item.ThresholdMin;
                        recipSetting.RecipientOrder = item.RecipOrder;
                        recipSetting.Save();
                        cntCheckRecips++;
                    }
                    #endregion
                    #endregion
                    // The snapshot is reset to the values just saved, so CheckForSave compares
                    // later edits against them.
                    _CurrWorkFlowList = new List<RoutingSettingListData>();
                    if( wfInfo != null)
                        _CurrWorkFlowList.Add(wfInfo);
                }
                SaveFlg = true;
                ModifiedFlg = false;
                NewFlg = false;
                CopyFlg = false;
                // Reloads the combo rows from the store, so a newly created list shows its stored
                // id and inactive state.
                PopulateWFCmb();
                CommonUIFunctions.DMMessageBox(this, "Routing information was saved successfully.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Cursor.Current = Cursors.Default;

            }
            catch (COMException ex)
            {
                // The wait cursor is reset before the failure message; the exception text is not
                // shown.
                string ExMessage = ex.Message;
                Cursor.Current = Cursors.Default;
                CommonUIFunctions.DMMessageBox(this, "Save failed!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;

        }
        /// <summary>
        /// Save button handler; SaveWorkflow reports the result through its own messages.
        /// </summary>
        private void OnSaveCicked(object sender, EventArgs e)
        { SaveWorkflow(); }

        /// <summary>
        /// Reloads every routing setting into the list table, rebinds the combo and tries to
        /// reselect WorkFlowName. The snapshot is fetched from the store only if it is still null.
        /// Once the combo has items, _bLoaded is set, which stops InitializeDataGrid from loading
        /// again.
        /// </summary>
        private void PopulateWFCmb()
        {
            if (_CurrWorkFlowList == null)
            {
                _CurrWorkFlowList = new List<RoutingSettingListData>();
                _CurrWorkFlowList = InitializeWorkflowCombo();
            }

            #region Populating WF Cmb and DataView
            List<RoutingSettingListData> routingSettingInfo = new List<RoutingSettingListData>();
            routingSettingInfo = InitializeWorkflowCombo();

            // Clear removes the rows but keeps the columns and the combo's binding to this table.
            workflowCmbTable.Clear();

            foreach (RoutingSettingListData item in routingSettingInfo)
            {
                DataRow workflowRow = workflowCmbTable.NewRow();
                workflowRow[0] = item.Id.ToString();
                workflowRow[1] = item.Name;
                workflowRow[2] = item.InActive;

                workflowCmbTable.Rows.Add(workflowRow);
            }
            DataView dView = new DataView(workflowCmbTable);
            dView.Sort = "Inactive, Name";
            if (this.workflowCmbTable.Rows.Count > 0) { UpdateWorkflowCombo(); }
            this.workflowCmbx.ListBox.SelectedIndex = -1;
            if (WorkFlowName != null && WorkFlowName.Length > 0)
            {
                this.workflowCmbx.ListBox.Text = WorkFlowName;
                int gridIndex = this.workflowCmbx.ListBox.Items.IndexOf(WorkFlowName);
                if (gridIndex >= 0)
                {
                    this.workflowCmbx.ListBox.SelectedIndex = gridIndex;
                }
            }
            if ((this.workflowCmbx.ListBox.Items != null) && (this.workflowCmbx.ListBox.Items.Count > 0))
                _bLoaded = true;
            #endregion
        }

        /// <summary>
        /// Checks WorkFlowName, which callers set to the dialog result just before the call,
        /// against the combo rows. A duplicate shows the unique-name message, sets SaveFlg and
        /// returns true. Otherwise it adds a row under a new WorkflowId, rebinds and selects it,
        /// and returns false. Until SaveWorkflow runs, that row is the only record of the new list.
        /// </summary>
        public Boolean ValidateWorkflowName(string workflowname)
        {
            bool bNameExists = false;
            foreach (DataRow row in workflowCmbTable.Rows)
            {
                // The comparison ignores case, so Invoices and invoices count as the same name.
                if (string.Compare(row[1].ToString(), WorkFlowName, true, System.Threading.Thread.CurrentThread.CurrentCulture) == 0)
                { bNameExists = true; break; }
            }

            if(!bNameExists)
            {
                WorkflowId = Guid.NewGuid();
                DataRow wfName = this.workflowCmbTable.NewRow();
                wfName[0] = WorkflowId;
                wfName[1] = WorkFlowName;
                wfName[2] = this.inactiveChkBx.Checked;
                this.workflowCmbTable.Rows.Add(wfName);
            }
            if (bNameExists)
            {
                CommonUIFunctions.DMMessageBox(workflowCmbx, DMResources.msgWarningTypeUnqiueWorkflowName, MessageBoxButtons.OK, MessageBoxIcon.Error);                
                SaveFlg = true; //Set to prevent 'save check'
            }
            else
            {    
                DataView dView = new DataView(this.workflowCmbTable);
                dView.Sort = "Inactive,Name";

                if (this.workflowCmbTable.Rows.Count > 0) { UpdateWorkflowCombo(); }

                int gridIndex = this.workflowCmbx.ListBox.Items.IndexOf(WorkFlowName);
                if (gridIndex >= 0)
                {
                    this.workflowCmbx.ListBox.SelectedIndex = gridIndex;
                    this.workflowCmbx.ListBox.SelectedValue = WorkFlowName;
                }

                this.workflowCmbx.ListBox.Text = WorkFlowName;

            }
          

            return bNameExists;
        }

        /// <summary>
        /// Gives each editing control its own page in the context help file. FindForm returns null
        /// while the panel is not yet on a form, so the provider's Parent depends on when
        /// InitDocRouteCache is called.
        /// </summary>
        private void InitializeContextHelp()
        {
            _helpProvider = new Sage.UI.Help.HelpProvider();
            _helpProvider.FormHelpFile = "tsPath://Help/DMContext.chm";
            _helpProvider.Parent = FindForm();

            _helpProvider.SetHelpFile(this, null);
            _helpProvider.SetHelpPage(this, "");

            _helpProvider.SetHelpFile(workflowCmbx, null);
            _helpProvider.SetHelpPage(workflowCmbx, "Routing_List_Name.htm");

            _helpProvider.SetHelpFile(docTypCmb, null);
            _helpProvider.SetHelpPage(docTypCmb, "Routing_Document_Type.htm");

            _helpProvider.SetHelpFile(ThreshCmb, null);
            _helpProvider.SetHelpPage(ThreshCmb, "Routing_Threshold.htm");

            _helpProvider.SetHelpFile(SequentilaRdBtn, null);
            _helpProvider.SetHelpPage(SequentilaRdBtn, "Routing_Type.htm");

            _helpProvider.SetHelpFile(allowForward, null);
            _helpProvider.SetHelpPage(allowForward, "Routing_Forward.htm");

            _helpProvider.SetHelpFile(inactiveChkBx, null);
            _helpProvider.SetHelpPage(inactiveChkBx, "Routing_Inactive.htm");

            _helpProvider.SetHelpFile(recipGridView, null);
            _helpProvider.SetHelpPage(recipGridView, "Routing_Grid.htm");

            _helpProvider.SetHelpFile(finalOwnerCmbBx, null);
            _helpProvider.SetHelpPage(finalOwnerCmbBx, "Routing_Final_Owner.htm");

            _helpProvider.SetHelpFile(alternateFOCmbBx, null);
            _helpProvider.SetHelpPage(alternateFOCmbBx, "Routing_Alternate_Final_Owner.htm");

            _helpProvider.SetHelpFile(documentDueTxBx, null);
            _helpProvider.SetHelpPage(documentDueTxBx, "Routing_Document_Due_In.htm");

            _helpProvider.SetHelpFile(alertDueTxtBx, null);
            _helpProvider.SetHelpPage(alertDueTxtBx, "Routing_Due_Date_Alert.htm");

            _helpProvider.SetHelpFile(expDayTxtBx, null);
            _helpProvider.SetHelpPage(expDayTxtBx, "Routing_Document_Expires_In.htm");

            _helpProvider.SetHelpFile(alertExpire, null);
            _helpProvider.SetHelpPage(alertExpire, "Routing_Expiration_Date_Alert.htm");

            _helpProvider.SetHelpFile(lblAdvancedCriteria, null);
            _helpProvider.SetHelpPage(lblAdvancedCriteria, "Routing_Advanced_Criteria.htm");
        }

        # region General Function
        /// <summary>
        /// Starts a new list. If CheckForSave returns false, nothing happens. If SaveFlg still
        /// marks a pending list, the user is asked again: Yes saves and stops, No drops that list's
        /// combo row and clears the form. Otherwise the name dialog runs. On OK the form is
        /// cleared, the name is checked and added to the combo, and Sequential is preselected.
        /// </summary>
        private void OnNewWFClick(object sender, EventArgs e)
        {
            bool bWFExists = false;

            if (!CheckForSave())
                return;  // user canceled the operation

            // Covers a pending new or copied list that SaveFlg still marks as unsaved after
            // CheckForSave returned.
            if (!SaveFlg)
            {                
                string Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningSaveCurrentWorkflow, WorkFlowName);
                DialogResult result6 = CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (result6 == DialogResult.Yes)
                {
                    if (this.workflowCmbx.ListBox.Text.Length == 0)
                    {
                        Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgInfoChooseaWorkflow, "save");
                        CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else
                    { 
                        this.workflowCmbx.ListBox.Text = WorkFlowName;
                        SaveWorkflow();
                        return;
                    }
                }
                else if (result6 == DialogResult.No)
                {
                    SaveFlg = true;
                    foreach (DataRow row in this.workflowCmbTable.Rows)
                    {
                        if (row[1].ToString().Equals(this.workflowCmbx.ListBox.Text))
                        {
                            workflowCmbTable.Rows.Remove(row);
                            break;
                        }
                    }

                    DataView dView = new DataView(this.workflowCmbTable);
                    dView.Sort = "Inactive, Name";
                    this.workflowCmbx.ListBox.Text = WorkFlowName;

                    ClearForm();
                    return;
                }
            }

            // The dialog gets the list table along with its title.
            AddNewWorkflowdlg dlg = new AddNewWorkflowdlg("New Routing list", null, workflowCmbTable);
            // SaveFlg is false while the dialog is open and restored on Cancel, so a cancelled
            // dialog leaves nothing pending.
            SaveFlg = false;
            if (dlg.ShowDialog() == DialogResult.Cancel)
            {
                SaveFlg = true;
            }
            else if (dlg.DialogResult == DialogResult.OK)
            {
    
                // Set before ClearForm and kept until a save or a discard, so the next save
                // creates a setting rather than updating one.
                NewFlg = true;
                ClearForm();

                WorkFlowName = dlg.WorkflowName;
                if ((WorkFlowName != null) && (WorkFlowName.Length > 0))
                { 
                    bWFExists = ValidateWorkflowName(WorkFlowName);
                    if (bWFExists)
                    { 
                        SaveFlg = true;
                        return;
                    }
                    this.workflowCmbx.ListBox.Text = WorkFlowName;
                    SequentilaRdBtn.Checked = true;
                }
            }

            if (bWFExists)
            {
                CommonUIFunctions.DMMessageBox(workflowCmbx, DMResources.msgWarningTypeUnqiueWorkflowName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            else
            {
                // Also reached after Cancel, so the editing controls are shown whenever the dialog
                // closes without a duplicate name.
                UpdateUI(true);
            }
        }
        
        /// <summary>
        /// Copies the selected list under a new name. A list must be selected, and a pending list
        /// is offered for saving the same way as in OnNewWFClick. The name dialog suggests Copy of
        /// plus the current name. On OK, CopyFlg is set and the name is checked and added to the
        /// combo. The header and grid keep the copied values, so the next save stores them under a
        /// new id.
        /// </summary>
        private void OnCopyWorkflowClick(object sender, EventArgs e)
        {
            bool bWFExists = false;
           
            if (!CheckForSave())
                return;  // user canceled the operation

            #region Validation
            string Msg;
            if (this.workflowCmbx.ListBox.Text.Length == 0)
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgInfoChooseaWorkflow, "copy");
                CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            #endregion
            if (!SaveFlg)
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningSaveCurrentWorkflow, WorkFlowName);
                DialogResult result6 = CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (result6 == DialogResult.Yes)
                {
                    if (this.workflowCmbx.ListBox.Text.Length == 0)
                    {
                        Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgInfoChooseaWorkflow, "save");
                        CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else
                    {
                        this.workflowCmbx.ListBox.Text = WorkFlowName;
                        SaveWorkflow();
                        return;
                    }
                }
                else if (result6 == DialogResult.No)
                {
                    SaveFlg = true;
                    foreach (DataRow row in this.workflowCmbTable.Rows)
                    {
                        if (row[1].ToString().Equals(this.workflowCmbx.ListBox.Text))
                        {
                            workflowCmbTable.Rows.Remove(row);
                            break;
                        }
                    }

                    DataView dView = new DataView(this.workflowCmbTable);
                    dView.Sort = "Name";
                    this.workflowCmbx.ListBox.Text = WorkFlowName;

                    ClearForm();
                    return;
                }
            }

            #region copy flow
            SaveFlg = false;
            // Example: with Invoices selected, the dialog suggests Copy of Invoices.
            AddNewWorkflowdlg dlg = new AddNewWorkflowdlg
            ("Copy Routing list", "Copy of " + this.workflowCmbx.ListBox.Text, workflowCmbTable);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                CopyFlg = true;
                WorkFlowName = dlg.WorkflowName;
                if (WorkFlowName != null)
                {
                    if(WorkFlowName.Length > 0)
                    {
                        bWFExists = ValidateWorkflowName(WorkFlowName);
                        if (bWFExists)
                        {
                            SaveFlg = true;
                            return;
                        }
                        this.workflowCmbx.ListBox.Text = WorkFlowName;
                    }
                    else
                        return;
                    this.workflowCmbx.ListBox.SelectedIndex = -1;
                    this.workflowCmbx.ListBox.Text = WorkFlowName;
                }
            }
            else if (dlg.DialogResult == DialogResult.Cancel)
            {
                SaveFlg = true;
            }

            if (bWFExists)
            {
                SaveFlg = true;
                this.workflowCmbx.ListBox.SelectedIndex = -1;
                CommonUIFunctions.DMMessageBox(workflowCmbx, DMResources.msgWarningTypeUnqiueWorkflowName, 
                                               MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            else
            {
                UpdateUI(true);
            }
            #endregion
        }

        /// <summary>
        /// Deletes the selected list after a Yes to the confirmation. While SaveFlg marks a pending
        /// list that was never stored, only its combo row and the snapshots are dropped. Otherwise
        /// the stored setting is deleted, its combo row is removed by id, the form is cleared and
        /// the snapshots are emptied.
        /// </summary>
        private void OnDeleteWorkflowClick(object sender, EventArgs e)
        {
            #region Early exit condition
            string Msg;
            if (this.workflowCmbx.ListBox.Text.Length == 0)
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgInfoChooseaWorkflow, "delete");
                CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            #endregion

            Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningSureDelete, this.workflowCmbx.ListBox.Text);
            DialogResult result1 = MessageBoxHelper.Show(workflowCmbx,
                                    Msg, Resources.DMResources.msgDmTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result1 == DialogResult.No)
                return;

            if (result1 == DialogResult.Yes)
            {
                // A pending new or copied list exists only in the combo table, so removing its row
                // is enough.
                if (!SaveFlg)
                {
                    SaveFlg = true; //Set to prevent 'Save check' again
                    foreach (DataRow row in this.workflowCmbTable.Rows)
                    {
                        if (row[1].ToString().Equals(this.workflowCmbx.ListBox.Text))
                        {
                            workflowCmbTable.Rows.Remove(row);
                            break;
                        }
                    }

                    DataView dViewUnsaved = new DataView(this.workflowCmbTable);
                    dViewUnsaved.Sort = "Inactive,Name";
                    _CurrWorkFlowList.Clear();
                    if (_CurrWorkFlowRecipList != null)
                        _CurrWorkFlowRecipList.Clear();

                    ClearForm();
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;
                // The id comes from the last snapshot entry, which is set whenever a list is
                // loaded or saved, rather than from the combo selection.
                string fidDel = _CurrWorkFlowList[_CurrWorkFlowList.Count - 1].Id.ToString();
                RoutingSetting workflowSetting = routingSettingHelper.GetRoutingSettingById(new Guid(fidDel));
                workflowSetting.GetRecipientContainer();
                workflowSetting.Delete();
                // The COM wrapper is released right after the delete, so workflowSetting must not
                // be used after this line.
                Marshal.ReleaseComObject(workflowSetting);
                foreach (DataRow row in this.workflowCmbTable.Rows)
                {
                    if (row[0].ToString().Equals(fidDel))
                    {
                        workflowCmbTable.Rows.Remove(row);
                        break;
                    }
                }

                DataView dView = new DataView(this.workflowCmbTable);
                dView.Sort = "Inactive,Name";
                ClearForm();
                _CurrWorkFlowList.Clear();
                if (_CurrWorkFlowRecipList != null)
                    _CurrWorkFlowRecipList.Clear();
                SaveFlg = true;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Checks the four day boxes. Every non-empty box must pass ValidateNumericEntry, and an
        /// empty box counts as 0. Then due days must be at least 1 and below expire days, the due
        /// alert between 0 and due days, and the expiry alert between 0 and expire days. Example:
        /// due 10, expire 30, due alert 3 and expiry alert 35 fails only the last rule. Any
        /// conversion error shows one message and returns false.
        /// </summary>
        private bool ValidateAlertDays()
        {
            int docDueDays, expireDays, alertDueDays, alertExpDays;
            docDueDays = expireDays = alertDueDays = alertExpDays = 0;
            string Msg = "";
            try
            {
                if ((documentDueTxBx.Text != null) && (documentDueTxBx.Text.Length > 0))
                {
                    Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                        DMResources.msgWarningNumericVals, "Document due in");
                    if (!Utils.Validations.ValidateNumericEntry(this.documentDueTxBx,
                                                                this.documentDueTxBx.Text.ToString(),
                                                                "Document Due Days", Msg))
                        return false;
                }
                if (!string.IsNullOrEmpty(documentDueTxBx.Text))
                    docDueDays = Convert.ToInt32(documentDueTxBx.Text);
                if ((expDayTxtBx.Text != null) && (expDayTxtBx.Text.Length > 0))
                {
                    Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                        DMResources.msgWarningNumericVals, "Document expires in");
                    if (!Utils.Validations.ValidateNumericEntry(this.expDayTxtBx,
                                                                this.expDayTxtBx.Text.ToString(),
                                                                "Expire Days", Msg))
                        return false;
                }
                if (!string.IsNullOrEmpty(expDayTxtBx.Text))
                    expireDays = Convert.ToInt32(expDayTxtBx.Text);

                if (!string.IsNullOrEmpty(alertDueTxtBx.Text))
                {
                    Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                        DMResources.msgWarningNumericVals, "Due date alert");
                    if (!Utils.Validations.ValidateNumericEntry(this.alertDueTxtBx,
                                                                this.alertDueTxtBx.Text.ToString(),
                                                                "Alert Due Days", Msg))
                        return false;
                    if (!string.IsNullOrEmpty(alertDueTxtBx.Text))
                        alertDueDays = Convert.ToInt32(alertDueTxtBx.Text);
                }
                if (!string.IsNullOrEmpty(alertExpire.Text))
                {
                    Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                        DMResources.msgWarningNumericVals, "Expiration date alert");
                    if (!Utils.Validations.ValidateNumericEntry(this.alertExpire,
                                                                this.alertExpire.Text.ToString(),
                                                                "Alert Expire Days", Msg))
                        return false;
                    if (!string.IsNullOrEmpty(alertExpire.Text))
                        alertExpDays = Convert.ToInt32(alertExpire.Text);
                }
                if (docDueDays < 1 || docDueDays >= expireDays)
                {
                    CommonUIFunctions.DMMessageBox(this.documentDueTxBx, DMResources.msgWarningDueDays, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                if (expireDays < 1)
                {
                    CommonUIFunctions.DMMessageBox(this.expDayTxtBx, DMResources.msgWarningExpDays, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // Example: due days of 10 allow a due alert from 0 to 10.
                if (alertDueDays < 0 || alertDueDays > docDueDays)
                {
                    CommonUIFunctions.DMMessageBox(this.alertDueTxtBx, DMResources.msgWarningDueAlertDays, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                if (alertExpDays < 0 || alertExpDays > expireDays)
                {
                    CommonUIFunctions.DMMessageBox(this.alertExpire, DMResources.msgWarningAlertExpDays, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
            }
            catch (Exception)
            {
                CommonUIFunctions.DMMessageBox(this.docTypCmb, "One of the numeric value is too large or too small", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Requires a document type in both the combo and DocumentType, a sequential or parallel
        /// choice, a threshold selection and at least one recipient row. It stops at the first
        /// failure with a message.
        /// </summary>
        private bool ValidateRequiredValues()
        {
            string Msg = "";
            if (docTypCmb.Text.Length == 0)
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningChooseDocType);
                CommonUIFunctions.DMMessageBox(docTypCmb, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            if (DocumentType == null)
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningChooseDocType, WorkFlowName);
                CommonUIFunctions.DMMessageBox(docTypCmb, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            else if (DocumentType.Length == 0)
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningChooseDocType, WorkFlowName);
                CommonUIFunctions.DMMessageBox(docTypCmb, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;

            }

            // ClearForm unchecks both radio buttons, so this catches a form that was cleared and
            // never filled in again.
            if (!SequentilaRdBtn.Checked && !ParallelRdBtn.Checked)
            {
                CommonUIFunctions.DMMessageBox(SequentilaRdBtn, DMResources.msgWarningWorkflowType,
                                               MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            if (ThreshCmb.SelectedItem == null)
            {
                CommonUIFunctions.DMMessageBox(ThreshCmb, DMResources.msgWarningChooseThreshold, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            else if (ThreshCmb.SelectedItem.ToString().Length == 0)
            {
                CommonUIFunctions.DMMessageBox(ThreshCmb, DMResources.msgWarningChooseThreshold, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // RowCount includes the new-row placeholder, so a count of 1 means there are no
            // recipients.
            if (recipGridView.RowCount <= 1)
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningChooseRecipient, WorkFlowName);
                CommonUIFunctions.DMMessageBox(recipGridView, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
            
        }

        /// <summary>
        /// Empties every editing control and its backing property, rebinds the grid to a new empty
        /// table and clears the advanced filter. The flags and _CurrWorkFlowList are left alone, so
        /// callers reset them as needed. recipTable and gridTable must already exist;
        /// PopulateRecipientGrid creates them on the load path.
        /// </summary>
        public void ClearForm()
        {
            workflowCmbx.ListBox.SelectedIndex = -1;
            WorkFlowName = "";
            docTypCmb.SelectedIndex = -1;
            DocumentType = string.Empty;
            recipTable.Rows.Clear();
            gridTable.Rows.Clear();
            PopulateRecipientGrid();
            alternateFOCmbBx.SelectedIndex = 0;
            AlternateFOwner = Guid.Empty;
            finalOwnerCmbBx.SelectedIndex = 0;
            FinalOwner = Guid.Empty;
            documentDueTxBx.Text = "";
            DueDays = 0;
            alertDueTxtBx.Text = "";
            DueAlert = 0;
            // The threshold list itself is kept; only the selection and Threshold are cleared.
            ThreshCmb.SelectedIndex = -1;
            Threshold = "";
            expDayTxtBx.Text = "";
            ExpireDays = 0;
            alertExpire.Text = "";
            ExpireAlert = 0;
            SequentilaRdBtn.Checked = false;
            ParallelRdBtn.Checked = false;
            WorkflowType = "";
            allowForward.Checked = false;
            AllowForward = false;
            inactiveChkBx.Checked = false;
            InActive = false;

            // An empty query clears AdvancedFilterCriteria and restores the default link text.
            LoadFilterQuery(""); //Clear
        }

        /// <summary>
        /// Keeps DocumentType in step with the combo, including selections made from code. An index
        /// of -1 leaves DocumentType as it was.
        /// </summary>
        private void OnDocyTypeSelIdxChanged(object sender, EventArgs e)
        {
            int idx = docTypCmb.SelectedIndex;
            if (idx != -1)
                DocumentType = docTypCmb.Items[idx].ToString();            
        }

        /// <summary>
        /// Records the chosen final owner unless a rebuild is in progress. Choosing None at index 0
        /// does not reset FinalOwner here; SaveWorkflow reads the combo value instead, which gives
        /// Guid.Empty.
        /// </summary>
        private void OnFinalOwnerSelIdxChanged(object sender, EventArgs e)
        {
            if (_resetFlg == false)
            {
                int idx = finalOwnerCmbBx.SelectedIndex;
                if (idx != -1)
                {
                    if (idx != 0)
                        FinalOwner = new Guid(finalOwnerCmbBx.SelectedValue.ToString());
                }
            }
        }

        private void OnAltOwnerSelIdxChanged(object sender, EventArgs e)
        {
            if (_resetFlg == false)
            {
                int idx = alternateFOCmbBx.SelectedIndex;
                if (idx != -1)
                {
                    if (idx != 0)
                        AlternateFOwner = new Guid(alternateFOCmbBx.SelectedValue.ToString());
                }
            }
        }

        /// <summary>
        /// Records the Sequential type when that radio button becomes checked.
        /// </summary>
        private void OnSequentialCheckChange(object sender, EventArgs e)
        {
            if (SequentilaRdBtn.Checked)
                WorkflowType = "Sequential";
        }

        /// <summary>
        /// ModifiedFlg is set both when this radio button becomes checked and when it becomes
        /// unchecked.
        /// </summary>
        private void OnParallelCheckChanged(object sender, EventArgs e)
        {
            if (ParallelRdBtn.Checked)
                WorkflowType = "Parallel";
            ModifiedFlg = true;
        }
        /// <summary>
        /// Keeps AllowForward equal to the check box.
        /// </summary>
        private void OnAllowForwardCheckChanged(object sender, EventArgs e)
        {
            if (allowForward.Checked)
                AllowForward = true;
            else
                AllowForward = false;
        }
        /// <summary>
        /// Validates the box on every change and copies a valid number into DueDays. An invalid
        /// entry keeps the focus in the box, and an empty box leaves DueDays unchanged. Conversion
        /// errors show the numeric-value message.
        /// </summary>
        private void OnDocumentDueTxtChanged(object sender, EventArgs e)
        {
            String strMsg = String.Empty;

            strMsg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                   DMResources.msgWarningNumericVals, "Document due in");
            try
            {
                if (documentDueTxBx.Text.Length > 0)
                {
                    if (!Utils.Validations.ValidateNumericEntry(this.documentDueTxBx,
                                                                this.documentDueTxBx.Text.ToString(), "Document due",
                                                                strMsg))
                    {
                        this.documentDueTxBx.Focus();
                        return;
                    }
                    DueDays = Convert.ToInt32(documentDueTxBx.Text);
                }
            }
            catch (Exception)
            {
                CommonUIFunctions.DMMessageBox(documentDueTxBx, strMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same pattern as OnDocumentDueTxtChanged, for the due date alert box and DueAlert.
        /// </summary>
        private void dueAlertTxtBx_TextChanged(object sender, EventArgs e)
        {
            String strMsg = String.Empty;

            strMsg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningNumericVals, "Due date alert");
            try
            {
                if (alertDueTxtBx.Text.Length > 0)
                {
                    if (!Utils.Validations.ValidateNumericEntry(this.alertDueTxtBx,
                                                                this.alertDueTxtBx.Text.ToString(), "Document due alert",
                                                                strMsg))
                    {
                        this.alertDueTxtBx.Focus();
                        return;
                    }
                    DueAlert = Convert.ToInt32(alertDueTxtBx.Text);
                }
            }
            catch (Exception)
            {
                CommonUIFunctions.DMMessageBox(alertDueTxtBx, strMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Same pattern as OnDocumentDueTxtChanged, for the expire days box and ExpireDays.
        /// </summary>
        private void OnExpireDaysTxtChanged(object sender, EventArgs e)
        {
            String strMsg = String.Empty;

            strMsg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningNumericVals, "Document expires in");
            try
            {
                if (expDayTxtBx.Text.Length > 0)
                {
                    if (!Utils.Validations.ValidateNumericEntry(this.expDayTxtBx,
                                                                this.expDayTxtBx.Text.ToString(), "Expire days", strMsg))
                    {
                        this.expDayTxtBx.Focus();
                        return;
                    }
                    ExpireDays = Convert.ToInt32(expDayTxtBx.Text);
                }
            }
            catch (Exception)
            {
                CommonUIFunctions.DMMessageBox(expDayTxtBx, strMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Same pattern as OnDocumentDueTxtChanged, for the expiration alert box and ExpireAlert.
        /// </summary>
        private void OnAlertExpireTxtChanged(object sender, EventArgs e)
        {
            String strMsg = String.Empty;

            strMsg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningNumericVals, "Expiration date alert");
            try
            {
                if (alertExpire.Text.Length > 0)
                {
                    if (!Utils.Validations.ValidateNumericEntry(this.alertExpire,
                                                                this.alertExpire.Text.ToString(), "Document expire alert",
                                                                strMsg))
                    {
                        this.alertExpire.Focus();
                        return;
                    }
                    ExpireAlert = Convert.ToInt32(alertExpire.Text);
                }
            }
            catch (Exception)
            {
                CommonUIFunctions.DMMessageBox(alertExpire, strMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Decides whether the editor has unsaved changes and, if so, asks to save them. It returns
        /// false only when the user chose Yes and validation or the save failed, which tells
        /// callers to stay on the current list. Answering No discards the changes: a new or copied
        /// list loses its combo row and the form is cleared, while an existing list is reloaded
        /// from the store.
        /// </summary>
        public bool  CheckForSave()
        {
            IsDirty = false;
            int rowCnt;
            string Msg;

            // Each snapshot field is compared with its control; the first mismatch marks the state
            // dirty.
            if (this._CurrWorkFlowList != null && !string.IsNullOrEmpty(docTypCmb.Text))
            {
                foreach(RoutingSettingListData item in _CurrWorkFlowList)
                {
                    //If value is modified, showing dirty, break
                    if (item.DocumentType.Equals(this.docTypCmb.Text) && HasThresholdFieldChanged(item.Threshold)
                         && item.FinalOwner.ToString().Equals(this.FinalOwner.ToString())
                         && item.AltFinalOwner.ToString().Equals(this.AlternateFOwner.ToString())
                         && item.AllowForward == this.AllowForward
                         && item.InActive == this.inactiveChkBx.Checked
                         && item.IsSequential == this.SequentilaRdBtn.Checked
                         && ValidateDays(item.DueDays, this.documentDueTxBx.Text)
                         && ValidateDays(item.ExpDays, this.expDayTxtBx.Text)
                         && ValidateDays(item.ExpAlertDays, this.alertExpire.Text)
                         && ValidateDays(item.DueAlertDays, this.alertDueTxtBx.Text)
                         && item.AdvancedFilterCriteria.Equals(this.AdvancedFilterCriteria)
                       )
                    {
                    }
                    else
                    {
                        // Reached when any header field differs from the snapshot. ValidateDays
                        // treats a stored 0 and an empty box as equal, and the helper checks
                        // return true for values that have not changed.
                        IsDirty = true;
                        break;
                    }
                    rowCnt = 0;

                    // Rows are walked in RecipOrder order and compared with grid rows by position.
                    // A different row count, or a different recipient, threshold or alternate in
                    // any row, marks the state dirty.
                    if (this._CurrWorkFlowRecipList != null && gridTable.Rows.Count > 0)
                    {   
                        DataView dView = new DataView(gridTable);
                        dView.Sort = "RecipOrder";
                        gridTable.DefaultView.Sort = "RecipOrder";
                        foreach (DataRowView row in dView)
                        {
                            // Rows.Count - 1 leaves out the new-row placeholder.
                            if((this.recipGridView.Rows.Count - 1) != this._CurrWorkFlowRecipList.Count)
                            {
                                IsDirty = true;
                                break;
                            }

                            if (recipGridView.Rows.Count > 0 && gridTable.Rows.Count > 0)
                            {
                                if (HasRecipientChanged(row[0].ToString(), this.recipGridView[0, rowCnt].Value) &&
                                   HasTheshMaxMinChanged(row[2].ToString(), this.recipGridView[1, rowCnt].Value) &&
                                   HasTheshMaxMinChanged(row[3].ToString(), this.recipGridView[2, rowCnt].Value) &&
                                   HasRecipientChanged(row[4].ToString(), this.recipGridView[3, rowCnt].Value)
                                    )
                                { 
                                }
                                else
                                {
                                    IsDirty = true;
                                    break;
                                }
                            }
                            rowCnt++;
                        }
                    }
                    else if (this._CurrWorkFlowRecipList == null || this._CurrWorkFlowRecipList.Count == 0
                             || ((this.recipGridView.Rows.Count - 1) == 0))
                            
                        this._isDirty = true;
                }
            }
            else if (this.workflowCmbx.ListBox.Text==null || this.workflowCmbx.ListBox.Text.Length==0 || this._CurrWorkFlowList == null)
            { 
                // With no list named or no snapshot, there is nothing to save.
                _isDirty = false;
            }
            else if (!string.IsNullOrEmpty(this.workflowCmbx.ListBox.Text))
            {
                // A list is named but no document type is chosen yet, which counts as unsaved.
                _isDirty = true;
            }

            // New and copied lists always prompt, even without edits, because until saved they
            // exist only as combo rows.
            if (IsDirty || CopyFlg || NewFlg)
            {
                if (workflowCmbx.ListBox.Text.Length > 0)
                { 
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningSaveCurrentWorkflow, WorkFlowName);
                DialogResult result6 = CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (result6 == DialogResult.Yes)
                {
                        // A failed validation or save returns false, so the caller keeps the
                        // current list.
                        if (!ValidateRequiredValues() || !ValidateAlertDays() || !SaveWorkflow())
                            return false;
                }
                else if (result6 == DialogResult.No)
                {
                    IsDirty = false;
                    SaveFlg = true;
                    if ((NewFlg) || (CopyFlg))
                    {
                        // The pending row is found by name; removing it from the bound table also
                        // removes it from the combo.
                        foreach (DataRow row in this.workflowCmbTable.Rows)
                        {
                            if (row[1].ToString().Equals(WorkFlowName))
                            {
                                workflowCmbTable.Rows.Remove(row);
                                break;
                            }
                        }

                        DataView dView = new DataView(this.workflowCmbTable);
                        dView.Sort = "Inactive,Name";
                        workflowCmbx.DataSource = workflowCmbTable;
                        workflowCmbx.ValueMember = "Id";
                        workflowCmbx.DisplayMember = "Name";
                        NewFlg = false;
                        CopyFlg = false;
                        _CurrWorkFlowList = new List<RoutingSettingListData>();
                        ClearForm();
                    }
                    else
                    {
                        // For a stored list, No reloads the header and grid from the store, which
                        // discards the edits.
                        if (!WorkflowId.Equals(Guid.Empty))
                        {
                            if (!NewFlg && !CopyFlg)
                            {
                                foreach (DataRow row in this.workflowCmbTable.Rows)
                                {
                                    if (row[1].ToString().Equals(WorkFlowName))
                                    {
                                        WorkflowId = new Guid(row[0].ToString());
                                        break;
                                    }
                                }
                                SetHeaderInfoForSelectedWF(WorkflowId.ToString());
                                #region Populate WF Recipients Grid

                                SetRecipientGridInfo(WorkflowId);
                                #endregion
                            }
                        }
                        
                    }
                   
                }
                }
            }

            return true;
        }

        /// <summary>
        /// Offers to save when a list is selected; it returns false only when validation or the
        /// save fails after the user chooses Yes.
        /// </summary>
        public bool SaveChanges()
        {
            {
                // Unlike CheckForSave, this prompts whenever a list is named, whether or not
                // anything changed. Answering No leaves the editor as it is.
                if (this.workflowCmbx.ListBox.Text.Length > 0)
                {
                    string Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningSaveCurrentWorkflow, WorkFlowName);
                    DialogResult result6 = CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    if (result6 == DialogResult.Yes)
                    {
                        if (!ValidateRequiredValues() || !ValidateAlertDays())
                            return false;
                        if (!SaveWorkflow())
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when the stored day count matches the box text, treating a stored 0 and an
        /// empty box as equal. Example: 5 and "5" match, 0 and "" match, 5 and "05" do not.
        /// </summary>
        private bool ValidateDays(long dayVal, object TextVal)
        {
            bool bRetVal = false;
            if (dayVal.ToString().Equals(TextVal.ToString()))
                bRetVal = true;
            else if (dayVal == 0 && (TextVal.ToString().Length == 0))
                bRetVal = true;

            return bRetVal;
        }

        /// <summary>
        /// Used to check for threshold comparison changes to field and values
        /// </summary>
        private bool HasThresholdFieldChanged(string threshVal)
        {
            // Returns true when the threshold matches the snapshot: an empty stored field with
            // None selected, or a stored index id equal to the selected value. With nothing
            // selected it returns false.
            if (ThreshCmb.SelectedValue != null)
            {
                //Both null, no condition changes
                if (threshVal.Length == 0 && ThreshCmb.SelectedValue.ToString().Equals("None"))
                { return true; }

                if ((threshVal.Length > 0) && ThreshCmb.SelectedValue.ToString().Equals(threshVal))
                { return true; }

                if ((threshVal.Length > 0) && ThreshCmb.SelectedValue != null &&
                    ThreshCmb.SelectedValue.ToString().Equals(threshVal))
                { return true; }
            }

            return false;
        }

        /// <summary>
        /// Returns true when both ids match without regard to case, or when either value is null; a
        /// mismatch returns false. CheckForSave treats true as unchanged.
        /// </summary>
        private bool HasRecipientChanged(Object recipVal, Object gridVal)
        {
            if ((gridVal != null) && (recipVal != null))
            {
                if (gridVal.ToString().ToUpper().Equals(recipVal.ToString().ToUpper()))
                {
                    return true;
                }
            }
            else
                return true;
            return false;
        }

        /// <summary>
        /// Returns true when the stored text matches the cell. A stored 0 matches an empty or null
        /// cell, and any other stored text must equal the cell value. string.Equals with an object
        /// argument returns true only for an equal string, so a cell holding a number does not
        /// match.
        /// </summary>
        private bool HasTheshMaxMinChanged(string threshVal, object gridThreshVal)
        {
            if (gridThreshVal != null)
            {
                if ((threshVal.Equals("0") && gridThreshVal.ToString().Length == 0) ||
                    threshVal.Equals(gridThreshVal))
                { return true; }
            }
            else
            {
                if (gridThreshVal == null)
                {
                    if (!threshVal.Equals("0"))
                        return false;
                    else
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SelectionChangeCommitted fires only for user picks. The threshold list is rebuilt for
        /// the new type, and existing advanced criteria are offered for clearing: Yes clears them,
        /// No keeps them. When None ends up shown, both threshold columns are hidden.
        /// </summary>
        private void OnDocTypeSelChangeCommitted(object sender, EventArgs e)
        {
            int idx = docTypCmb.SelectedIndex;
            if (idx != -1)
                DocumentType = docTypCmb.Items[idx].ToString();

            LoadThreshold();

            if (!string.IsNullOrEmpty(AdvancedFilterCriteria))
            {
                string Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                           DMResources.msgResetAdvancedCriteria, WorkFlowName);
                System.Windows.Forms.DialogResult selection = CommonUIFunctions.DMMessageBox(this, Msg,
                                                                                             System.Windows.Forms.MessageBoxButtons
                                                                                                  .YesNo,
                                                                                             System.Windows.Forms.MessageBoxIcon
                                                                                                  .Exclamation);
                if (System.Windows.Forms.DialogResult.Yes == selection)
                {
                    LoadFilterQuery("");
                }
            }
            if (ThreshCmb.Text.Equals("None"))
            {
                ThresholdMaxCol.Visible = false;
                ThresholdMinCol.Visible = false;
            }
        }

        /// <summary>
        /// Binds the list combo to workflowCmbTable, sorted by Inactive and then Name, and shows
        /// column 2 as check boxes. The loop sets the checked value if any row is inactive.
        /// </summary>
        private void UpdateWorkflowCombo()
        {
            DataView dView = new DataView(workflowCmbTable);
            dView.Sort = "Inactive, Name";
            workflowCmbTable.DefaultView.Sort = "Inactive, Name";
            workflowCmbx.DataSource = workflowCmbTable;
            workflowCmbx.DisplayMember = "Name";
            workflowCmbx.ValueMember = "Id";
            // Disabling column 2 lets the check boxes show each list's state without letting the
            // user toggle them in the drop-down.
            workflowCmbx.ListBox.GetColumnStyle(2).CellType = "CheckBox";
            workflowCmbx.ListBox.GetColumnStyle(2).AutoSize = true;
            workflowCmbx.ListBox.GetColumnStyle(2).Enabled = false;
            workflowCmbx.ListBox.Grid.HideCols.SetRange(1, 1, true);

            if (dView.Count > 0)
            {
                bool inActive;
                foreach (DataRowView rowView in dView)
                {
                    inActive = Convert.ToBoolean(rowView[2]);
                    if (inActive)
                    {
                        workflowCmbx.ListBox.GetColumnStyle(2).CheckBoxOptions.CheckedValue = "true";
                    }
                }
            }
            
            workflowCmbx.Refresh();
        }

        /// <summary>
        /// Loads the header of the setting with the given id into the properties and controls. If a
        /// pending list is unsaved, it asks first: Yes saves and continues, No drops the pending
        /// row, clears the form and returns without loading. A null or empty-Guid id loads nothing.
        /// COM failures show a load message.
        /// </summary>
        private void SetHeaderInfoForSelectedWF(string id)
        {
            string Msg; int idx;
            RoutingSetting wfSetting;
            try
            {
                if (SaveFlg == false)
                {
                    Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgWarningSaveCurrentWorkflow, WorkFlowName);
                    DialogResult result6 = CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    if (result6 == DialogResult.Yes)
                    {
                        if (this.workflowCmbx.ListBox.Text.Length == 0)
                        {
                            Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgInfoChooseaWorkflow, "save");
                            CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        SaveWorkflow();
                    }
                    else if (result6 == DialogResult.No)
                    {
                        SaveFlg = true;
                        foreach (DataRow row in this.workflowCmbTable.Rows)
                        {
                            if (row[1].ToString().Equals(this.workflowCmbx.ListBox.Text))
                            {
                                workflowCmbTable.Rows.Remove(row);
                                break;
                            }
                        }

                        DataView dView = new DataView(this.workflowCmbTable);
                        dView.Sort = "Inactive,Name";
                        ClearForm();
                        return;
                    }
                }

                #region Populating title header
                if (id != null)
                {
                    if (!id.ToString().Equals(Guid.Empty.ToString()))
                    {                        
                        wfSetting = routingSettingHelper.GetRoutingSettingById(new Guid(id));
                        DocumentType = wfSetting.DocumentType;
                        Threshold = wfSetting.ThresholdField;
                        LoadFilterQuery(wfSetting.AdvancedFilterCriteria);
                        if (wfSetting.InActive)
                        {
                            this.workflowCmbx.ListBox.GetColumnStyle(2).CheckBoxOptions.CheckedValue = "true";
                            inactiveChkBx.Checked = true;
                        }
                        else
                        {
                            inactiveChkBx.Checked = false;
                        }
                        DueAlert = wfSetting.DueAlertDays;
                        ExpireAlert = wfSetting.ExpireAlertDays;
                        DueDays = wfSetting.DueDays;
                        ExpireDays = wfSetting.ExpireDays;
                        FinalOwner = new Guid(wfSetting.FinalOwnerId);
                        AlternateFOwner = new Guid(wfSetting.AlternateFinalOwnerId);

                        #region reset Final owner
                        // The owner combos are rebuilt after FinalOwner and AlternateFOwner are
                        // set, so owners who are no longer operators appear as <deleted operator>.
                        ResetFinalOwner();
                        #endregion
                        #region reset Alt final owner
                        ResetAltFinalOwner();
                        #endregion
                        #region alert due info
                        // Setting the text boxes fires their TextChanged handlers, which write the
                        // same values back into the properties.
                        SetAlertDueValues();
                        #endregion
                        if (wfSetting.Sequential)
                            SequentilaRdBtn.Checked = true;
                        else
                            ParallelRdBtn.Checked = true;
                        if (wfSetting.AllowRecipientsToForward)
                            allowForward.Checked = true;
                        else
                            allowForward.Checked = false;
                        //doc type

                        if (DocumentType != null)
                        {
                            // Selecting from code does not fire SelectionChangeCommitted, so the
                            // threshold list is not rebuilt here; ResetThreshold in ResetWorkInfo
                            // rebuilds it.
                            idx = docTypCmb.Items.IndexOf(DocumentType);
                            if (idx >= 0)
                            {
                                docTypCmb.SelectedIndex = idx;
                            }
                        }
                    }
                }
                #endregion
            }
            catch (COMException)
            {
                CommonUIFunctions.DMMessageBox(this, "Load failed!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the four day properties into their boxes; a stored 0 shows as 0, not as an empty
        /// box.
        /// </summary>
        private void SetAlertDueValues()
        {
            expDayTxtBx.Text = this.ExpireDays.ToString();
            alertDueTxtBx.Text = this.DueAlert.ToString();
            documentDueTxBx.Text = this.DueDays.ToString();
            alertExpire.Text = this.ExpireAlert.ToString();
        }

        /// <summary>
        /// Deletes every stored recipient of the setting with the given id, using a separately
        /// initialized helper. Each recipient is marked for deletion and the set updated one at a
        /// time. COM errors are swallowed after the cursor is reset, and the returned list is
        /// empty.
        /// </summary>
        private ArrayList RemoveRoutingRecipientIdForCurrentSetting(string id)
        {
            ArrayList recipIds = new ArrayList();
            try
            {
                RoutingSettingHelperPresentation routingSettingHelper = new RoutingSettingHelperPresentation(this);

                routingSettingHelper.Initialize(SOLVINOR_DEV_ID);

                RoutingSetting workflowSetting = routingSettingHelper.GetRoutingSettingById(new Guid(id));
                ts.ISupportMemorySet wfRecipients = (ts.ISupportMemorySet) workflowSetting.GetRecipientContainer();
                if (wfRecipients != null)
                {
                    ts.IPersistentObjectSet wfRecips = wfRecipients as ts.IPersistentObjectSet;
                    if (wfRecips != null)
                    {
                        ts.BeginEndResult result = new ts.BeginEndResult();
                        ts.IPersistentObjectIterator recipientIterator = wfRecips.Begin(out result);

                        bool bIsValid = ts.BeginEndResult.tsBeginEndResult_OK == result;

                        while (recipientIterator != null && bIsValid && recipientIterator.IsValid())
                        {
                            RoutingRecipientSetting item = (RoutingRecipientSetting) recipientIterator.Object;
                            // The iterator moves on before the current recipient is deleted.
                            bIsValid =  recipientIterator.Next();
                            wfRecipients.DeleteOnUpdate((ts.IPersistentObject) item);
                            wfRecipients.UpdateSet();
                        }
                        // Empties the in-memory set once the deletions are applied.
                        wfRecipients.ClearSet();
                    }
                    Marshal.ReleaseComObject(wfRecipients);
                }

                
            }
            catch (COMException ex)
            {
                string ExMessage = ex.Message;
                Cursor.Current = Cursors.Default;
            }

            return recipIds;
        }

        /// <summary>
        /// Populate gridview data into DataSource
        /// </summary>
        private void SetRecipientGridInfo(Guid WorkflowId)
        {
            // Reads the stored recipients into a list and adds one gridTable row per recipient,
            // leaving threshold cells blank where that end is unused. It then rebinds the grid and
            // both combo columns and writes each row's ids and thresholds into the cells in
            // RecipOrder order. The list becomes _CurrWorkFlowRecipList, and with no recipients
            // the grid is rebuilt empty.
            List<RoutingSettingRecipListData> itemRecipListData = new List<RoutingSettingRecipListData>();
            List<RoutingSettingListData> routingSettingInfo = new List<RoutingSettingListData>();
            RoutingSetting workFlowSetting = routingSettingHelper.GetRoutingSettingById(
                                                                            new Guid(WorkflowId.ToString()));
            ts.ISupportMemorySet wfRecipients = 
                (ts.ISupportMemorySet) workFlowSetting.GetRecipientContainer();
            if (wfRecipients != null)
            {
                ts.IPersistentObjectSet wfRecips = wfRecipients as ts.IPersistentObjectSet;
                if (wfRecips != null)
                {
                    ts.BeginEndResult result = new ts.BeginEndResult();
                    ts.IPersistentObjectIterator recipientIterator = wfRecips.Begin(out result);

                    bool bIsValid = ts.BeginEndResult.tsBeginEndResult_OK == result;

                    while (recipientIterator != null && bIsValid)
                    {
                        RoutingRecipientSetting recipientInfo = (RoutingRecipientSetting) recipientIterator.Object;

                        if(recipientInfo!=null)
                        {
                            itemRecipListData.Add(new RoutingSettingRecipListData(
                                    new Guid(recipientInfo.RecipientId), 
                                    recipientInfo.UsingMinimumThreshold, 
                                    Convert.ToDouble(recipientInfo.ThresholdMin),
                                    recipientInfo.UsingMaximumThreshold, 
                                    Convert.ToDouble(recipientInfo.ThresholdMax),
                                    new Guid(recipientInfo.AlternateOwner.ToString()),
                                    recipientInfo.RecipientOrder
                                    ));
                        }
                        
                        bIsValid =  recipientIterator.Next();
                    }
                    wfRecipients.ClearSet();
                }
                Marshal.ReleaseComObject(wfRecipients);
            }

            this.recipTable.Rows.Clear();
            this.gridTable.Rows.Clear();
            this.altRecipTable.Rows.Clear();
            int cnt = 0;
            foreach (RoutingSettingRecipListData item in itemRecipListData)
            {
                cnt++;
                DataRow dataRow = this.recipTable.NewRow();
                DataRow altRow = this.altRecipTable.NewRow();
                DataRow dataRow2 = this.gridTable.NewRow();

                dataRow[0] = item.RecipientId.ToString();
                string SrecId = item.RecipientId.ToString();
                foreach (DMOperator op in _Dm.Settings.OperatorList)
                {
                    string sUserId = op.SageUserId.ToString();
                    if ((SrecId.ToUpper()).Equals(sUserId))
                    {
                        dataRow[1] = op.SageUserName;
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(item.AltOwner.ToString()))
                {
                    string strFOwner = item.AltOwner.ToString();
                    altRow[0] = strFOwner;
                    foreach (DMOperator op in _Dm.Settings.OperatorList)
                    {
                        string sUserId = op.SageUserId.ToString();
                        if (strFOwner.ToUpper().Equals(sUserId))
                        {
                            altRow[1] = op.SageUserName;
                            break;
                        }
                    }
                }

                dataRow2[0] = dataRow[0];
                dataRow2[1] = dataRow[1];
                dataRow2[3] = item.ThresholdMax;
                dataRow2[2] = item.ThresholdMin;
                dataRow2[4] = altRow[0];
                dataRow2[5] = altRow[1];
                dataRow2[6] = item.RecipOrder;
                // Unused thresholds become empty cells, which GetRecipientGridViewData later reads
                // back as unused.
                if (item.UseThreshMax == false)
                { dataRow2[3] = ""; }
                if (item.UseThreshMin == false)
                { dataRow2[2] = ""; }
                this.gridTable.Rows.Add(dataRow2);
                this.recipTable.Rows.Add(dataRow);
                this.altRecipTable.Rows.Add(altRow);
            }

            recipGridView.AutoGenerateColumns = false;
            // Setting DataSource to null first forces a full rebind even though gridTable is the
            // same object.
            this.recipGridView.DataSource = null;
            this.recipGridView.DataSource = gridTable;

            this.RecipientCol.DataSource = null;
            this.RecipientCol.DataSource = dmOperatorTable;
            this.RecipientCol.DisplayMember = "RecipName";
            this.RecipientCol.ValueMember = "RecipId";

            this.AlternateOwnerCol.DataSource = null;
            this.AlternateOwnerCol.DataSource = dmOperatorTable;
            this.AlternateOwnerCol.DisplayMember = "RecipName";
            this.AlternateOwnerCol.ValueMember = "RecipId";
            int recipCnt = recipTable.Rows.Count;
            DataView dataView = new DataView(this.gridTable);
            dataView.Sort = "RecipOrder";
            gridTable.DefaultView.Sort = "RecipOrder";
            
            string foId = "";
            int cnt1 = 0;
            // gridTable keeps load order while this view sorts by RecipOrder. The grid cells are
            // overwritten row by row so recipients appear in their saved order; the grid has one
            // bound row per view row.
            foreach (DataRowView rowView in dataView)
            {    
                foId = rowView[0].ToString().ToUpper();
                this.recipGridView.Rows[cnt1].Cells[0].Value = foId;
                this.recipGridView.Rows[cnt1].Cells[1].Value = rowView[2].ToString();
                this.recipGridView.Rows[cnt1].Cells[2].Value = rowView[3].ToString();
                string strRecip = rowView[4].ToString();
                if (!strRecip.Equals(Guid.Empty.ToString()))
                    this.recipGridView.Rows[cnt1].Cells[3].Value = rowView[4].ToString();
                cnt1++;
            
            }


            _CurrWorkFlowRecipList = new List<RoutingSettingRecipListData>();
            _CurrWorkFlowRecipList = itemRecipListData;
            if(itemRecipListData.Count == 0)
                PopulateRecipientGrid();
        }

        /// <summary>
        /// Shows the min and max columns for a real threshold field and hides them for None. Hidden
        /// columns keep their values, and GetRecipientGridViewData blanks them at save time.
        /// </summary>
        private void OnThresholdSelectionChangeCommited(object sender, EventArgs e)
        {
            int idx = ThreshCmb.SelectedIndex;
            if (idx != -1)
            {
                if (ThreshCmb.Text.Equals("None"))
                {
                    ThresholdMaxCol.Visible = false;
                    ThresholdMinCol.Visible = false;
                }
                else
                {
                    ThresholdMaxCol.Visible = true;
                    ThresholdMinCol.Visible = true;
                }
            }
        }

        /// <summary>
        /// Switches the editor to the list the user picked; picking the current list only refocuses
        /// the combo. With a pending unsaved list it asks first: Yes loads the pick only if the
        /// save succeeds, No drops the pending row and loads the pick. Otherwise it builds a new
        /// snapshot from the chosen row, loads the header, shows the editing controls and fills the
        /// recipient grid.
        /// </summary>
        private void OnSelectCommitWorkflow()
        {
            string Mesg;
            string abc = this.workflowCmbx.Text;
            string strWfId = "";
            
            if(this.workflowCmbx.SelectedValue!=null)
                strWfId = this.workflowCmbx.SelectedValue.ToString();
            else
                return;

            // abc is the picked name and WorkFlowName the current one; equal names leave the
            // editor as it is.
            if(abc!=WorkFlowName)
            { 
            if (SaveFlg == false)
            {
                string Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                              DMResources.msgWarningSaveCurrentWorkflow, WorkFlowName);
                DialogResult result6 = CommonUIFunctions.DMMessageBox(workflowCmbx, Msg, MessageBoxButtons.YesNo,
                                                                      MessageBoxIcon.Exclamation);
                if (result6 == DialogResult.Yes)
                {
                    if (this.workflowCmbx.Text.Length == 0)
                    {
                        Mesg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                             DMResources.msgInfoChooseaWorkflow, "save");
                        CommonUIFunctions.DMMessageBox(workflowCmbx, Mesg, MessageBoxButtons.OK,
                                                       MessageBoxIcon.Error);
                        return;
                    }

                    if (SaveWorkflow())
                    {
                        ResetWorkInfo(this._CurrWorkFlowList, abc, strWfId);
                        this.workflowCmbx.Text = abc;
                        SetRecipientGridInfo(new Guid(strWfId));
                        return;
                    }
                    // A failed save puts the current name back so the combo matches the editor.
                    this.workflowCmbx.Text = WorkFlowName;
                    return;
                }
                else if (result6 == DialogResult.No)
                {
                    // No clears all three flags and removes the pending list's row by name before
                    // the pick is loaded.
                    SaveFlg = true;
                    NewFlg = false;
                    CopyFlg = false;
                    foreach (DataRow row in this.workflowCmbTable.Rows)
                    {
                        if (row[1].ToString().Equals(WorkFlowName))
                        {
                            workflowCmbTable.Rows.Remove(row);
                            break;
                        }
                    }

                    DataView dView = new DataView(this.workflowCmbTable);
                    dView.Sort = "Inactive,Name";

                    workflowCmbx.DataSource = this.workflowCmbTable;
                    workflowCmbx.ValueMember = "Id";
                    workflowCmbx.DisplayMember = "Name";

                    ClearForm();
                    
                    ResetWorkInfo(this._CurrWorkFlowList, abc, strWfId);
                    this.workflowCmbx.Text = abc;
                    SetRecipientGridInfo(new Guid(strWfId));
                    return;
                }
            }
            // Once a list is loaded the snapshot holds one entry, so with two or more lists in the
            // combo, later picks go through CheckForSave here and can be cancelled.
            if (this._CurrWorkFlowList.Count == 1 && this.workflowCmbTable.Rows.Count != 1)
            {
                if(!CheckForSave())
                {
                    this.workflowCmbx.Text = WorkFlowName;
                    return;
                }

                ResetWorkInfo(this._CurrWorkFlowList, abc, strWfId);
                this.workflowCmbx.Text = abc;
                SetRecipientGridInfo(new Guid(strWfId));
                UpdateUI(true);
                return;
            }
            
            Cursor.Current = Cursors.WaitCursor;
            NewFlg = false;
            CopyFlg = false;
            int idx = this.workflowCmbx.SelectedIndex;
            if (this.workflowCmbx.SelectedItem != null)
            {
                if (this.workflowCmbx.SelectedItem.ToString().Trim().Equals("") ||
                    this.workflowCmbx.SelectedValue.ToString().Equals(""))
                {
                    CommonUIFunctions.DMMessageBox(workflowCmbx, DMResources.msgWarningTypeUnqiueWorkflowName,
                                                   MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            // The combo value is the row's Id text, which new Guid parses.
            WorkflowId = new Guid(this.workflowCmbx.SelectedValue.ToString());
            _CurrWorkFlowList = new List<RoutingSettingListData>();
            foreach (DataRow row in this.workflowCmbTable.Rows)
            {
                if (WorkflowId.ToString().Equals(row[0]))
                {
                    WorkFlowName = (string) row[1];
                    DocumentType = DocumentType;
                    InActive = Convert.ToBoolean(row[2]);
                    SetHeaderInfoForSelectedWF(WorkflowId.ToString());
                    Guid fowner = this.FinalOwner;
                    Guid farterfowner = this.AlternateFOwner;

                    // The snapshot is built from the values just loaded, so CheckForSave compares
                    // later edits against them.
                    RoutingSettingListData wfInfo = new RoutingSettingListData(
                        WorkflowId, (string) row[1],
                        SequentilaRdBtn.Checked, this.inactiveChkBx.Checked, DocumentType,
                        Threshold,
                        DueAlert, ExpireAlert,
                        DueDays, ExpireDays,
                        FinalOwner, AlternateFOwner, AllowForward,
                        AdvancedFilterCriteria);

                    _CurrWorkFlowList.Add(wfInfo);
                }
            }
            // Passing null skips the reload from the store. The name is found among the combo rows
            // and the header loaded again before the threshold and owner combos are rebuilt.
            ResetWorkInfo(this._CurrWorkFlowList, WorkFlowName, null);
            UpdateUI(true);

            #region Populate WF Recipients Grid
            SetRecipientGridInfo(WorkflowId);
            #endregion
            Cursor.Current = Cursors.Default;
            }
            workflowCmbx.Focus();
        }

        /// <summary>
        /// Commits a user's pick in the list combo.
        /// </summary>
        private void OnworkflowcmbSelChangeCommitted(object sender, EventArgs e)
        {
            #region Recipient stuff
            OnSelectCommitWorkflow();
            #endregion
        }

        /// <summary>
        /// Clears any selection the combo picked up while binding, so the panel opens with no list
        /// chosen.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            this.workflowCmbx.ListBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Swaps the contents of rows i and j in place, then writes the indexes into RecipOrder.
        /// Example: i 2 and j 1 leaves the old row 1 at index 2 with RecipOrder 1, and the old row
        /// 2 at index 1 with RecipOrder 2.
        /// </summary>
        private DataTable SwitchRows(DataTable _dt, int i, int j)
        {
            object[] rw1ItemArr = _dt.Rows[i].ItemArray;
            object[] rw2ItemArr = _dt.Rows[j].ItemArray;
            _dt.Rows[i].ItemArray = rw2ItemArr;            
            _dt.Rows[j].ItemArray = rw1ItemArr;
            //sets recip order
            _dt.Rows[i][6] = j;
            _dt.Rows[j][6] = i;
            return _dt;
        }

        /// <summary>
        /// Moves the selected recipient up one place. The grid is read back with _moveFlg set so
        /// threshold cells survive, and gridTable is rebuilt from that snapshot. The selected row
        /// is swapped with the one above it in a copy ordered by RecipOrder. The rows are then
        /// written into the grid cell by cell, and the selection follows the moved row.
        /// </summary>
        private void upBtn_Click(object sender, EventArgs e)
        {
            int rowNo = 0;
            string Msg = string.Empty;
            if (this.recipGridView.SelectedRows.Count == 0)
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgInfoMoveRecipientRow);
                CommonUIFunctions.DMMessageBox(recipGridView, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // MultiSelect is off, so the loop ends with the index of the single selected row.
            foreach (DataGridViewRow row in recipGridView.SelectedRows)
            {
                rowNo = recipGridView.Rows.IndexOf(row);
            }
            // Index 0 has nothing above it and the last index is the new-row placeholder, so both
            // return unchanged.
            if (rowNo == 0 || recipGridView.Rows.Count - 1 == rowNo)
                return;
            DataTable dt = new DataTable();
            //To prevent validated threshold for orderby case,
            //setting bool to skip validation check
            _moveFlg = true;
            // A row that fails the read, such as one without a recipient, stops the move after the
            // read's message.
            if (!GetRecipientGridViewData())
                return;
            
            #region Resets recipient info
            ResetGridData();
            #endregion

            DataView dView = new DataView(gridTable);
            dView.Sort = "RecipOrder";
            _moveFlg = false;
            #region Switch Rows
            if (rowNo != 0)
            {
                // ToTable copies the rows in RecipOrder order, so the swap works on a copy rather
                // than on gridTable.
                dt = SwitchRows(dView.ToTable(), rowNo, rowNo - 1);
            }
            else
                return;
            dView = new DataView(dt);
            #endregion
            string foId = "";
            int cnt1 = 0;
            foreach (DataRowView rowView in dView)
            {
                foId = rowView[0].ToString().ToUpper();
                this.recipGridView.Rows[cnt1].Cells[0].Value = foId;
                this.recipGridView.Rows[cnt1].Cells[1].Value = rowView[2].ToString();
                this.recipGridView.Rows[cnt1].Cells[2].Value = rowView[3].ToString();
                string strRecip = rowView[4].ToString();
                if (!strRecip.Equals(Guid.Empty.ToString()))
                    this.recipGridView.Rows[cnt1].Cells[3].Value = rowView[4].ToString();
                else
                    this.recipGridView.Rows[cnt1].Cells[3].Value = "";
                cnt1++;
            }
            // The selection moves to the row's new position, one place higher.
            if ((rowNo != 0) && (rowNo != recipGridView.Rows.Count - 1))
                recipGridView.Rows[rowNo - 1].Selected = true;
        }

        /// <summary>
        /// Refills gridTable, recipTable and altRecipTable from _CurrWorkFlowRecipList, using the
        /// same row layout as SetRecipientGridInfo, with blank cells for unused thresholds. It does
        /// not rebind the grid or write any cells.
        /// </summary>
        private void ResetGridData()
        {
            this.recipTable.Rows.Clear();
            this.gridTable.Rows.Clear();
            this.altRecipTable.Rows.Clear();
            int cnt = 0;
            foreach (RoutingSettingRecipListData item in this._CurrWorkFlowRecipList)
            {
                cnt++;
                DataRow dataRow = this.recipTable.NewRow();
                DataRow altRow = this.altRecipTable.NewRow();
                DataRow dataRow2 = this.gridTable.NewRow();

                dataRow[0] = item.RecipientId.ToString();
                string SrecId = item.RecipientId.ToString();
                foreach (DMOperator op in _Dm.Settings.OperatorList)
                {
                    string sUserId = op.SageUserId.ToString();
                    if ((SrecId.ToUpper()).Equals(sUserId))
                    {
                        dataRow[1] = op.SageUserName;
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(item.AltOwner.ToString()))
                {
                    string strFOwner = item.AltOwner.ToString();
                    altRow[0] = strFOwner;
                    foreach (DMOperator op in _Dm.Settings.OperatorList)
                    {
                        string sUserId = op.SageUserId.ToString();
                        if ((strFOwner.ToUpper()).Equals(sUserId))
                        {
                            altRow[1] = op.SageUserName;
                            break;
                        }
                    }
                }
                dataRow2[0] = dataRow[0];
                dataRow2[1] = dataRow[1];
                dataRow2[3] = item.ThresholdMax;
                dataRow2[2] = item.ThresholdMin;
                dataRow2[4] = altRow[0];
                dataRow2[5] = altRow[1];
                dataRow2[6] = item.RecipOrder;
                if (item.UseThreshMax == false)
                { dataRow2[3] = ""; }
                if (item.UseThreshMin == false)
                { dataRow2[2] = ""; }
                this.gridTable.Rows.Add(dataRow2);
                this.recipTable.Rows.Add(dataRow);
                this.altRecipTable.Rows.Add(altRow);
            }
        }
        
        /// <summary>
        /// Moves the selected recipient down one place, with the same steps as upBtn_Click.
        /// </summary>
        private void downBtn_Click(object sender, EventArgs e)
        {
            int rowNo = 0;
            string Msg = string.Empty;
            if (this.recipGridView.SelectedRows.Count == 0)
            {
                Msg = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgInfoMoveRecipientRow);
                CommonUIFunctions.DMMessageBox(recipGridView, Msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            foreach (DataGridViewRow row in recipGridView.SelectedRows)
            {
                rowNo = recipGridView.Rows.IndexOf(row);
            }

            // The last real recipient and the placeholder cannot move down. Example: with three
            // recipients, RowCount is 4, and row 2 gives 3 >= 3, so it stays.
            if (rowNo + 1 >= recipGridView.Rows.Count - 1)
                return;
            DataTable dt = new DataTable();
            //To prevent validated threshold for orderby case,
            //setting bool to skip validation check
            _moveFlg = true;
            if (!GetRecipientGridViewData())
                return;
            
            #region Resets recipient info
            ResetGridData();
            #endregion

            DataView dView = new DataView(gridTable);
            dView.Sort = "RecipOrder";
            _moveFlg = false;
            #region Switch Rows
            if (rowNo != gridTable.Rows.Count-1)
            {
                // The down move swaps rows within gridTable itself, in stored row order, rather
                // than in a copy sorted by RecipOrder.
                dt = SwitchRows(gridTable, rowNo, rowNo + 1);
            }
            else
                return;
            dView = new DataView(dt);
            #endregion
            string foId ="";
            int cnt1 = 0;
            foreach (DataRowView rowView in dView)
            {
                foId = rowView[0].ToString().ToUpper();
                this.recipGridView.Rows[cnt1].Cells[0].Value = foId;
                this.recipGridView.Rows[cnt1].Cells[1].Value = rowView[2].ToString();
                this.recipGridView.Rows[cnt1].Cells[2].Value = rowView[3].ToString();
                string strRecip = rowView[4].ToString();
                if (!strRecip.Equals(Guid.Empty.ToString()))
                    this.recipGridView.Rows[cnt1].Cells[3].Value = rowView[4].ToString();
                else
                    this.recipGridView.Rows[cnt1].Cells[3].Value = "";
                cnt1++;
            }
            // The selection follows the moved row unless that position is the placeholder.
            if (rowNo + 1 != recipGridView.Rows.Count - 1)
                recipGridView.Rows[rowNo + 1].Selected = true;
        }
        # region Filtering

        /// <summary>
        /// Opens the query filter dialog for the list's advanced criteria, which requires a
        /// document type. The dialog starts from the loaded query if there is one. Otherwise it
        /// starts from the document type's default query with excluded indexes removed, and failing
        /// that from the empty query XML. On OK, LoadFilterQuery parses and stores the dialog's
        /// XML.
        /// </summary>
        private void lblAdvancedCriteria_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (string.IsNullOrEmpty(DocumentType))
            {
                CommonUIFunctions.DMMessageBox(this,
                                               string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                                             DMResources.msgMissingDocumentType),
                                               MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                var dlgQueryFilter = new QueryFilterForm(_Dm, RetrieveExcludedIndexesForAdvancedFilter());
                // The loaded query is reused only while stored criteria exist; otherwise the
                // dialog starts fresh.
                if (string.IsNullOrEmpty(AdvancedFilterCriteria) || _advancedFilterQuery == null)
                {
                    dlgQueryFilter.FilterQuery = RetrieveDefaultFilterQuery();
                    if (dlgQueryFilter.FilterQuery == null)
                        dlgQueryFilter.QueryFilterXml = EmptyQueryFilterXML;
                }
                else
                {
                    dlgQueryFilter.FilterQuery = _advancedFilterQuery;
                }

                DialogResult dr = dlgQueryFilter.ShowDialog();

                if (DialogResult.OK == dr)
                {
                    LoadFilterQuery(dlgQueryFilter.QueryFilterXml);
                }
            }
        }

        /// <summary>
        /// Sets the link text from a resource and moves the clickable part to match. The default
        /// text links characters 6 to 22, and the text with criteria links characters 4 to 20.
        /// </summary>
        private void SetAdvancedFilterCriteriaLinkText(string englishCriteria)
        {
            if (string.IsNullOrEmpty(englishCriteria))
            {
                lblAdvancedCriteria.Text = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                                         DMResources.lblDefaultAdvancedCriteriaText);
                lblAdvancedCriteria.LinkArea = new LinkArea(6, 17);
            }
            else
            {
                lblAdvancedCriteria.Text = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                                         DMResources.lblAdvancedCriteriaTextWithValue,
                                                         englishCriteria);
                lblAdvancedCriteria.LinkArea = new LinkArea(4, 17);
            }
        }
        /// <summary>
        /// Reads the saved default query for the document type and removes conditions on excluded
        /// indexes. It returns null when no document type is chosen or when reading throws, and the
        /// caller then falls back to the empty query XML.
        /// </summary>
        private Query RetrieveDefaultFilterQuery()
        {
            Query defaultQuery = null;

            if (!string.IsNullOrEmpty(DocumentType))
            {
                var queryReader = new QueryFolderReader();
                queryReader.IndexList = _Dm.Settings.IndexList.QueryIndexes;

                //Try retrieving the default query for the selected document type
                try
                {
                    defaultQuery = queryReader.ReadQuery(Query.QueryType.XmlQueryEx, DocumentType);

                    //remove conditions involving excluded Indexes
                    List<string> excludedIndexes = RetrieveExcludedIndexesForAdvancedFilter();

                    // NumConditions is re-read on each pass, so the loop bound shrinks as
                    // conditions are removed.
                    for (int i = 0; i < defaultQuery.NumConditions(); i++)
                    {
                        string conditionIndexId = defaultQuery.GetCondition(i).ComparisonIndex.Id;
                        foreach (string indexId in excludedIndexes)
                        {
                            if (conditionIndexId.Equals(indexId))
                            {
                                defaultQuery.RemoveCondition(i);
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    //do not populate filter criteria
                }
            }
            return defaultQuery;
        }
        
        /// <summary>
        /// Parses the query XML and keeps it only when it produces a non-empty English sentence;
        /// otherwise both the criteria and the parsed query are cleared. An empty argument clears
        /// them too. The link text is updated either way, and parsing exceptions are not caught
        /// here.
        /// </summary>
        private void LoadFilterQuery(string queryXml)
        {
            var query = new Query();

            string englishCriteria = string.Empty;
            if (!string.IsNullOrEmpty(queryXml))
            {
                query.IndexListReference = _Dm.Settings.IndexList.QueryIndexes;
                query.Type = Query.QueryType.ProgrammaticQueryEx;
                query.PopulateByXmlString(queryXml);
                englishCriteria = query.ToEnglishSentenceExpression();
            }

            if (string.IsNullOrEmpty(englishCriteria))
            {
                AdvancedFilterCriteria = "";
                _advancedFilterQuery = null;
            }
            else
            {
                AdvancedFilterCriteria = queryXml;
                _advancedFilterQuery = query;
            }
            SetAdvancedFilterCriteriaLinkText(englishCriteria);
        }

        /// <summary>
        /// Routing index names plus two more ids. They are kept out of the dialog's index choices
        /// and removed from the default query's conditions.
        /// </summary>
        private List<string> RetrieveExcludedIndexesForAdvancedFilter()
        {
            List<string> excludedIndexes = VelraZo.DMCommon.DMIndexNames.GetRoutingIndexes();
            excludedIndexes.Add("CP_DM_TYPE");
            excludedIndexes.Add("CP_DM_TEXT");

            return excludedIndexes;
        }
        #endregion
        #endregion


    }
}
