using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Sage.AOF;
using Sage.Windows.Forms;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.Controls;
using Syncfusion.Windows.Forms.Grid;

using DM = VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMItems;
using VelraZo.DMSecurityManager;
using VelraZo.DMItemLists;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// PageMapDmOpsToSageUsers is used when upgrading DMS Services to STO 2.5.  Because STO came 
    /// out with a new security architecture, we have to map all the legacy DM Operators and 
    /// corresponding domain/logon settings to the new Sage Users.  There is no way to automatically
    /// map the operators because we don't know which domain/logon the current DMS Services admin 
    /// wants to use to administer STO (to create jobs and such).
    /// 
    /// From the DMS Services perspective, the STO Wizard will be constantly pausing asking for
    /// input and/or warning messages when a decision has to be made.  Unfortunately, the way the
    /// STO Wizard was designed, once you are providing input within the STO Wizard it is hard to
    /// get messages onto the screen and not close the STO Wizard itself.  This was one of the best 
    /// approaches I could think of to get the user to make changes to fully map all DMS Operators 
    /// to STO SageUsers.
    /// </summary>
    public class PageMapDmOpsToSageUsers : UIElementsBase
    {
        #region Class Variables

        private const string _userNameNotFoundBlank = "";

        private const string _gridColDmOperName = "DM Operator Name";
        private const string _gridColDmLogon = "Domain\\Logon";
        private const string _gridColSageUserName = "Sage Solvinor Office User";

        private const string _invalidSageId = "-1";

        private System.Windows.Forms.Label lblInstructions;
        private System.Windows.Forms.Panel panel1;

        private Syncfusion.Windows.Forms.Grid.GridDataBoundGrid gridMapOperators;
        private Syncfusion.Windows.Forms.Grid.GridBoundColumn gridColDmOperName;
        private Syncfusion.Windows.Forms.Grid.GridBoundColumn gridColDmLogon;
        private Syncfusion.Windows.Forms.Grid.GridBoundColumn gridColSageUserName;

        // needed for a page element
        private System.ComponentModel.IContainer components = null;

        private DM.DocumentManager _dm = null;

        // Used to store cache of all users to reduce calls to DM/DMS
        private SageUserCollection _users = null;

        // Indicates whether or not the next button is currently enabled or disabled in STO.
        // Would only be disabled at startup when the dialog requires user input but no 
        // validation has been performed yet to ensure the data has been entered.
        private bool _bNextButtonEnabledState = true;

        // Used to track the state of what the last setting the next button was to, when we are determined we
        // have a change in state we will persist this information - trying to prevent un-needed refreshes of
        // the Next state button in STO.
        private bool _bSaveNextButtonEnabledState = true;

        // This is used to know if this is the current page/element for the wizard.
        private bool _bIsMapPageElementActive = false;
        #endregion

        #region Constructors

        [System.Obsolete("This contructor must never be used in this implementation.", true)]
        private PageMapDmOpsToSageUsers()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        public PageMapDmOpsToSageUsers(object workingSet)
            : base(workingSet)
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            // Get a reference to the DocumentManager
            _dm = PageClearConfQueues.GetDocumentManagerFromWorkingSet(WorkingSetReference());

            // Initialize the dialog fully.
            InitDialog();

            // Used to distinguish STO pages
            WorkingSetReference().AddValue(SecurityUpgradeConstants.PageMapDmOpsToSageUsersKey, this);
        }

        #endregion

        #region Public and Protected Properties

        /// <summary>
        /// Indicates whether or not this STO page is the current page.  To know this, we must track when 'our' page becomes the
        /// current page.
        /// </summary>
        public bool IsMapPageElementActive
        {
            get
            {
                return _bIsMapPageElementActive;
            }
        }

        /// <summary>
        /// Initiated by STO when it needs to know if it should enable or disable the STO Next button on the page.
        /// </summary>
        public bool EnableNextButton
        {
            get
            {
                // Reading this property records the state the wizard now shows.
                // EnableDisableNextButtonBasedOnUserEntry compares against this snapshot to decide
                // whether FireElementStateChanged is needed.
                _bSaveNextButtonEnabledState = _bNextButtonEnabledState;
                return _bNextButtonEnabledState;
            }
        }

        #endregion

        #region Public and Protected Methods

        /// <summary>
        /// Just some cleanup needed for our page control/dialog
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // The handlers were attached in SetupGrid, so they are detached here before
                    // the components go away.
                    AddRemoveEventHandlers(false);
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Public and Protected Overrides

        public override bool OnElementActivate()
        {
            // We know that the current page is our being displayed
            _bIsMapPageElementActive = true;
            return base.OnElementActivate();
        }

        public override bool OnElementDeactivate(ElementDeactivationDirection eDirection)
        {
            // We know that the current page is our no longer being displayed
            _bIsMapPageElementActive = false;
            return base.OnElementDeactivate(eDirection);
        }
        #endregion

        #region Grid Events

        private void Model_QueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
        {
            // Prefill Sage user names where possible based on Windows account associated with DMOperator
            PrefillStoUsers(e);
        }

        /// <summary>
        /// After the user has dropped down the Sage User path combobox, we go through the 
        /// select list and remove Sage User IDs that have beena ssociated with a DM operator so that
        /// we end up with a one to one mapping.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridMapOperators_CurrentCellShowingDropDown(object sender, GridCurrentCellShowingDropDownEventArgs e)
        {
            e.Cancel = RemoveUsedStoUsersFromDropDown();
        }

        /// <summary>
        /// This event is provided to give us a chance to remove the used Sage Users from the dropdown
        /// list when a user tries to edit an existing grid value (double-click on the cell, versus a single click
        /// which causes the grid dropdown to drop immediately).  The problem is that we are already in the editing
        /// control and have missed the opportunity generated during the dropdown issue.  You have to be careful not to 
        /// overwrite a valid entry from the cell into the control... based on from where this event can be called.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridMapOperators_CurrentCellInitializeControlText(object sender,
            GridCurrentCellInitializeControlTextEventArgs e)
        {
            int nSageUserColIndex = GridUtility.GetColumnIndex(gridMapOperators, _gridColSageUserName);

            if ((e.ColIndex != -1) && (e.RowIndex != -1))
            {
                if (e.ColIndex == nSageUserColIndex)
                {
                    RemoveUsedStoUsersFromDropDown();
                }
            }
        }

        /// <summary>
        /// On a double-click cell event if it is the SageUserName cell, we want to cancel the event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridMapOperators_CellDoubleClick(object sender, GridCellClickEventArgs e)
        {
            // Cancel double-click event for the SageUserName column
            int nSageUserColIndex = GridUtility.GetColumnIndex(gridMapOperators, _gridColSageUserName);

            if ((e.ColIndex != -1) && (e.RowIndex != -1))
            {
                if (e.ColIndex == nSageUserColIndex)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// If the user selects a new StoUser as oppossed to not having one assigned, then we need to update our form
        /// to make a valid state for after the user makes a selection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridMapOperators_CurrentCellChanged(object sender, EventArgs e)
        {
            EnableDisableNextButtonBasedOnUserEntry(sender, true);
        }

        /// <summary>
        /// This event was added in case the event CurrentCellChanged was not raised when the Sage User was
        /// changed.  We would have to monitor change to determine which of the two events was raised.  Cleaner
        /// to have both raise this event to make uniform.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridMapOperators_CurrentCellAcceptedChanges(object sender, CancelEventArgs e)
        {
            EnableDisableNextButtonBasedOnUserEntry(sender, false);
        }

        /// <summary>
        /// Enabled/Disable the STO Wizard's Next button/causing a form change in the STO Wizard.
        /// For this forum, we are looking only at the SageUserName column in determining the state of the 
        /// STO Wizard's Next button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="bGetNewValue"></param>
        private void EnableDisableNextButtonBasedOnUserEntry(object sender, bool bGetNewValue)
        {
            // Checked if the Sage User Name column was changed.
            int nSageUserColIndex = GridUtility.GetColumnIndex(gridMapOperators, _gridColSageUserName);
            GridCurrentCell currentCell = ((GridDataBoundGrid)sender).CurrentCell;
            if (currentCell.ColIndex == nSageUserColIndex)
            {
                // Get the changed value from the grid and note the row where the change was made.
                string cellValue = String.Empty;
                int rowWithChange = -1;

                if (bGetNewValue)
                {
                    // CurrentCellChanged fires before the edit is saved to the grid, so the
                    // pending text is read from the cell's editing control and later stands in for
                    // that row's stored value.
                    cellValue = currentCell.Model.Grid.CurrentCellInfo.CellView.ControlText;
                    rowWithChange = currentCell.RowIndex;
                }

                // Enable the Next button and then if we don't find a Sage User Grid value
                // without a value, then disable the Next button.
                _bNextButtonEnabledState = true;

                // Rows are 1-based because row 0 holds the column headers. The loop stops at the
                // first empty Sage user cell, since one blank is enough to keep Next disabled.
                for (int i = 1; (i <= gridMapOperators.Model.RowCount) && (_bNextButtonEnabledState); ++i)
                {
                    string gridVal = gridMapOperators[i, nSageUserColIndex].Text;

                    // Overwrite with the value not yet saved to the grid.
                    if ((bGetNewValue) && (i == rowWithChange))
                    {
                        gridVal = cellValue;
                    }

                    if (String.IsNullOrEmpty(gridVal))
                    {
                        _bNextButtonEnabledState = false;
                    }
                }

                // See if the state of the Next button should be changed from the prior state.
                if (_bSaveNextButtonEnabledState != _bNextButtonEnabledState)
                {
                    FireElementStateChanged();
                }
            }
        }

        /// <summary>
        /// This method will evaluate all Grid entries for the Sage User column and remove
        /// any value entered for a prior row, thus ensuring a one-to-one for the mapping
        /// of DM Operators to Sage Users.  (6 DM Operators cannot use the same Sage User).
        /// </summary>
        private bool RemoveUsedStoUsersFromDropDown()
        {
            // This is a direct cast, so a renderer that is not a combo box throws an
            // InvalidCastException rather than yielding null.
            GridComboBoxCellRenderer gridCbx =
                (GridComboBoxCellRenderer)gridMapOperators.CurrentCell.Renderer;

            if (gridCbx != null)
            {
                int logonColIndex = GridUtility.GetColumnIndex(gridMapOperators, _gridColDmLogon);
                int sageUserColIndex = GridUtility.GetColumnIndex(gridMapOperators, _gridColSageUserName);

                // Get a reference to the current row DM Logon (Domain\Logon) value
                string dmOpFullWindowsLogon = gridMapOperators[gridMapOperators.CurrentCell.RowIndex, logonColIndex].Text;

                // First see if we have a match in the grid for the pre-existing STO user.  Remove all
                // the other choice from the box so that no matter what we set this box to, it will stay
                // as the current selection.
                string preExistingStoUserName = GetStoUserNameForWindowsLogon(dmOpFullWindowsLogon);
                // When the row's logon already matches an existing Sage user, the list is emptied
                // and the drop-down is cancelled. The prefilled match can then not be changed.
                if (!String.IsNullOrEmpty(preExistingStoUserName))
                {
                    gridCbx.ListBoxPart.Items.Clear();
                    return true;
                }

                // The row being edited is scanned too, so its own current value is also removed
                // from the choices.
                for (int i = 1; i <= gridMapOperators.Model.RowCount; ++i)
                {
                    string cellSageUserName = gridMapOperators[i, sageUserColIndex].Text;
                    if (!String.IsNullOrEmpty(cellSageUserName))
                    {
                        // Iterate through all Sage User entries, if a prior row has a value,
                        // remove that item from the drop down list.
                        for (int index = 0; index < gridCbx.ListBoxPart.Items.Count; ++index)
                        {
                            string dropDownSelection = gridCbx.ListBoxPart.Items[index].ToString();

                            // Once we find a match, remove it.
                            if (dropDownSelection == cellSageUserName)
                            {
                                gridCbx.ListBoxPart.Items.RemoveAt(index);
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// This method will prefill the STO Users in the Table based on the Windows account associated
        /// with the DMOperator.  This call will get the SageUserName for the Windows Username, then it looks
        /// up the SageUser and ends with the FullName for the windows logon (domain\username).
        /// 
        /// Moved this code to this event from the constructor so that when the user clicks some cells, the
        /// fields would not already be filled in.
        /// </summary>
        /// <param name="e">Reference to the GridQueryCellInfoEventArgs</param>
        private void PrefillStoUsers(GridQueryCellInfoEventArgs e)
        {
            int logonColIndex = GridUtility.GetColumnIndex(gridMapOperators, _gridColDmLogon);
            int sageUserColIndex = GridUtility.GetColumnIndex(gridMapOperators, _gridColSageUserName);

            // Check that the request is for the SageUserName column index.
            if ((e.ColIndex != -1) && (e.RowIndex != -1))
            {
                if (e.ColIndex == sageUserColIndex)
                {
                    // Check that the 'Style' passed in (which will become the actual Style for the Grid Cell when
                    // we return, is not already filled in.  We don't want to overwrite any user entered data.
                    if (e.Style.CellValue == null || e.Style.CellValue.ToString().Length == 0)
                    {
                        // Get a reference to the current row DM Logon (Domain\Logon) value
                        string dmOpFullWindowsLogon = gridMapOperators[e.RowIndex, logonColIndex].Text;

                        // Get the SageUserName based on the Windows Login Name
                        string stoUserName = GetStoUserNameForWindowsLogon(dmOpFullWindowsLogon);

                        if (String.IsNullOrEmpty(stoUserName))
                        {
                            e.Style.CellValue = _userNameNotFoundBlank;
                            // Any row with no matching Sage user holds Next disabled until the
                            // user picks a value for it.
                            _bNextButtonEnabledState = false;
                        }
                        else
                        {
                            e.Style.CellValue = stoUserName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method will find an associated Sage User based on the Windows Logon ID.  This assumes
        /// that the passed in WindowsLogonId is a properly formed Windows Login (i.e. Domain\UserName). This
        /// method will return the SageUserName for the Windows Login if one is found, otherwise it will return empty.
        /// </summary>
        /// <param name="dmOpFullWindowsLogon">DM Operator's Full Windows Logon based on machine\username or
        /// domain\username</param>
        private string GetStoUserNameForWindowsLogon(string dmOpFullWindowsLogon)
        {
            string sageUserName = _userNameNotFoundBlank;
            foreach (SageUser springUser in _users)
            {
                // The match is case-insensitive against FullName, for example "DOMAIN\jsmith"
                // equals "domain\JSmith". The first match wins, and an empty result means no match
                // was found.
                if (string.Compare(springUser.FullName, dmOpFullWindowsLogon, true) == 0)
                {
                    sageUserName = springUser.SageUserName;
                    break;
                }
            }
            return sageUserName;
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Adds or removes event handlers for this class.
        /// </summary>
        /// <param name="add">Indicates whether to add or remove the event handlers</param>
        private void AddRemoveEventHandlers(bool add)
        {
            if (add)
            {
                this.gridMapOperators.CurrentCellShowingDropDown += new Syncfusion.Windows.Forms.Grid.GridCurrentCellShowingDropDownEventHandler(this.gridMapOperators_CurrentCellShowingDropDown);
                this.gridMapOperators.Model.QueryCellInfo += new Syncfusion.Windows.Forms.Grid.GridQueryCellInfoEventHandler(this.Model_QueryCellInfo);
                this.gridMapOperators.CurrentCellInitializeControlText += new Syncfusion.Windows.Forms.Grid.GridCurrentCellInitializeControlTextEventHandler(this.gridMapOperators_CurrentCellInitializeControlText);
                this.gridMapOperators.CellDoubleClick += new Syncfusion.Windows.Forms.Grid.GridCellClickEventHandler(this.gridMapOperators_CellDoubleClick);
                this.gridMapOperators.CurrentCellAcceptedChanges += new CancelEventHandler(gridMapOperators_CurrentCellAcceptedChanges);
                this.gridMapOperators.CurrentCellChanged += new EventHandler(gridMapOperators_CurrentCellChanged);
            }
            else
            {
                this.gridMapOperators.CurrentCellShowingDropDown -= new Syncfusion.Windows.Forms.Grid.GridCurrentCellShowingDropDownEventHandler(this.gridMapOperators_CurrentCellShowingDropDown);
                this.gridMapOperators.Model.QueryCellInfo -= new Syncfusion.Windows.Forms.Grid.GridQueryCellInfoEventHandler(this.Model_QueryCellInfo);
                this.gridMapOperators.CurrentCellInitializeControlText -= new Syncfusion.Windows.Forms.Grid.GridCurrentCellInitializeControlTextEventHandler(this.gridMapOperators_CurrentCellInitializeControlText);
                this.gridMapOperators.CellDoubleClick -= new Syncfusion.Windows.Forms.Grid.GridCellClickEventHandler(this.gridMapOperators_CellDoubleClick);
                this.gridMapOperators.CurrentCellAcceptedChanges -= new CancelEventHandler(gridMapOperators_CurrentCellAcceptedChanges);
                this.gridMapOperators.CurrentCellChanged -= new EventHandler(this.gridMapOperators_CurrentCellChanged);
            }
        }

        private void SetupGrid()
        {
            // Sort the operators list for alphabetical ordering.
            gridMapOperators.DataSource = _dm.Settings.OperatorList.SortedInnerList;

            // Get all Sage Users we know about
            _users = SageSecurityCache.GetAllSageUsers(true);
            
            // Add necessary event hahdlers.
            AddRemoveEventHandlers(true);

            // Set up the SageUsers column choice list.
            int sageUserColIndex = GridUtility.GetColumnIndex(gridMapOperators, _gridColSageUserName) - 1;
            gridMapOperators.GridBoundColumns[sageUserColIndex].StyleInfo.ChoiceList = _users.GetSageUserNameList();
        }

        /// <summary>
        /// This method will create a new Sage user from the OldDM Operator Info.  We append a number to the end
        /// of the user to ensure a unique SageUserName.  Get this to an enum of constants for max SageUserId length (4).
        /// </summary>
        /// <param name="oper">reference to the DMOperator</param>
        /// <returns>The SageUserId for the newly created Sage User.</returns>
        private string CreateDefaultSTOUser(DMOperator oper)
        {
            // Determine a unique Sage User Name for use by Sage users for this operator.
            SageUser sageUser = new SageUser();
            // The generated name is unique against the cached _users and limited to
            // UpgradeHelper.LegacyMaxSecurityIdLength. _users is reloaded after each user is
            // created, so users created earlier in this same loop are included.
            sageUser.SageUserName = 
                DM.SecurityUpgradeHelper.GetUniqueSageUserNameForDmOperator(oper.Name, _users, UpgradeHelper.LegacyMaxSecurityIdLength);
            sageUser.Domain = oper.Domain;
            sageUser.WindowsLogonId = oper.LogonId;
            sageUser.Description = oper.Name;
            string newSageUserId = SecurityManager.CreateSageUser(sageUser);
            _users = SageSecurityCache.GetAllSageUsers(true);
            return newSageUserId;
        }

        /// <summary>
        /// Loads the dialog text from the resources and sets up the grid.
        /// </summary>
        private void InitDialog()
        {
            // Load Dialog Text from Resource files.
            lblInstructions.Text =
                DMPresentation.Resources.DMResources.lblMapDmOpsInstructions;

            SetupGrid();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Iterate through all DMOperator information that was mapped to a Sage user 
        /// and set the SageUserId and SageUserName.  If a Sage username was not chosen,
        /// we will create a default one for the operator that was not mapped.
        /// 
        /// NOTE: This method will be called from multiple page controls/progress information
        /// by EnterpriseSpringAdapter before fully committing all other following changes to
        /// DMS services.  DO NOT COMMIT anything to the DM Operator until this is called from
        /// the external manager!!!
        /// </summary>
        public void MapDmOperatorsToSageUsers()
        {
            // Iterate through each grid row, one row per DMOperator
            int dmLogonColIndex = GridUtility.GetColumnIndex(gridMapOperators, _gridColDmLogon);
            int stoUserColIndex = GridUtility.GetColumnIndex(gridMapOperators, _gridColSageUserName);

            // One grid row corresponds to one operator. Row 0 is the header, so the loop runs from
            // 1 through RowCount.
            for (int rowIndex = 1; rowIndex <= this.gridMapOperators.Model.RowCount; ++rowIndex)
            {
                string stoSageUserId;

                // Get the data from the grid for the current row.
                string stoUserName = gridMapOperators[rowIndex, stoUserColIndex].Text;
                string fullDmOpWindowsLogon = gridMapOperators[rowIndex, dmLogonColIndex].Text;

                // Based on Full Windows Login Name, get the two components needed to define
                // a windows account in this manner.
                string domain, logon;
                DMSecurityHelper.GetDomainAndLogonForFullName(fullDmOpWindowsLogon, out domain, out logon);

                // Get a reference to the DM Operator...this was stored as the Key off the
                // current grid row so we use this instead of a grid column.
                DMOperator oper = _dm.Settings.OperatorList.GetDMOperatorForCredentials(
                    domain, logon);

                // If the Sage user was unspecified, map the DM Operator to an empty Sage user
                // and create an associated Sage user...
                if (String.IsNullOrEmpty(stoUserName))
                {
                    // CreateDefaultSTOUser reads oper.Name, so a null operator fails at this
                    // point, before the guard below is reached.
                    stoSageUserId = CreateDefaultSTOUser(oper);
                }
                else // Sage user was specified, map the DM Operator information to the VelraZo User, ew.
                {
                    stoSageUserId = _users.GetSageUserIdForSageUserName(stoUserName);
                    SageUser sageUserForStoDmOper = _users[stoSageUserId];
                    if (sageUserForStoDmOper != null)
                    {
                        // The Sage user's Windows account is rewritten only when its FullName
                        // differs from the operator's, compared without regard to case. This
                        // avoids updates that change nothing.
                        if (String.Compare(sageUserForStoDmOper.FullName, oper.FullName, true) != 0)
                        {
                            // Update this user in SageSecurity
                            sageUserForStoDmOper.Domain = oper.Domain;
                            sageUserForStoDmOper.WindowsLogonId = oper.LogonId;
                            SecurityManager.UpdateSageUser(sageUserForStoDmOper);
                        }
                    }
                }

                // Set the data for the DMOperator.
                if (!String.IsNullOrEmpty(stoSageUserId) && oper != null)
                {
                    oper.SageUserId = stoSageUserId;
                    // When the user was created by default, stoUserName is still empty here, so
                    // only SageUserId is set on the operator.
                    oper.SageUserName = stoUserName;
                }
            }
        }
        #endregion

        #region Private Windows Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Syncfusion.Windows.Forms.Grid.GridBaseStyle rowHeaderStyle1 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle columnHeaderStyle1 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle standardStyle1 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle headerStyle1 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gridMapOperators = new Syncfusion.Windows.Forms.Grid.GridDataBoundGrid();
            this.gridColDmOperName = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
            this.gridColDmLogon = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
            this.gridColSageUserName = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridMapOperators)).BeginInit();
            this.SuspendLayout();
            // 
            // lblInstructions
            // 
            this.lblInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInstructions.Font = new System.Drawing.Font("Tahoma", 8F);
            this.lblInstructions.Location = new System.Drawing.Point(0, 0);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(731, 73);
            this.lblInstructions.TabIndex = 0;
            this.lblInstructions.Text = "TODO:  instructions (load from resource)";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.gridMapOperators);
            this.panel1.Location = new System.Drawing.Point(0, 76);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(731, 390);
            this.panel1.TabIndex = 3;
            // 
            // gridMapOperators
            // 
            this.gridMapOperators.AllowDragSelectedCols = true;
            this.gridMapOperators.AllowSelection = ((Syncfusion.Windows.Forms.Grid.GridSelectionFlags)((((((Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Column | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Cell)
                        | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Shift)
                        | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Keyboard)
                        | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.AlphaBlend)
                        | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.MixRangeType)));
            rowHeaderStyle1.Name = "Row Header";
            rowHeaderStyle1.StyleInfo.BaseStyle = "Header";
            rowHeaderStyle1.StyleInfo.CellType = "RowHeaderCell";
            rowHeaderStyle1.StyleInfo.Enabled = true;
            rowHeaderStyle1.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            columnHeaderStyle1.Name = "Column Header";
            columnHeaderStyle1.StyleInfo.BaseStyle = "Header";
            columnHeaderStyle1.StyleInfo.CellType = "ColumnHeaderCell";
            columnHeaderStyle1.StyleInfo.Enabled = false;
            columnHeaderStyle1.StyleInfo.Font.Bold = false;
            columnHeaderStyle1.StyleInfo.Font.Facename = "Tahoma";
            columnHeaderStyle1.StyleInfo.Font.Size = 8F;
            columnHeaderStyle1.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            standardStyle1.Name = "Standard";
            standardStyle1.StyleInfo.CheckBoxOptions.CheckedValue = "True";
            standardStyle1.StyleInfo.CheckBoxOptions.UncheckedValue = "False";
            standardStyle1.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Window);
            headerStyle1.Name = "Header";
            headerStyle1.StyleInfo.Borders.Bottom = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Standard);
            headerStyle1.StyleInfo.Borders.Left = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Standard);
            headerStyle1.StyleInfo.Borders.Right = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Standard);
            headerStyle1.StyleInfo.Borders.Top = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Standard);
            headerStyle1.StyleInfo.CellType = "Header";
            headerStyle1.StyleInfo.Font.Bold = true;
            headerStyle1.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Control);
            headerStyle1.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
            this.gridMapOperators.BaseStylesMap.AddRange(new Syncfusion.Windows.Forms.Grid.GridBaseStyle[] {
            rowHeaderStyle1,
            columnHeaderStyle1,
            standardStyle1,
            headerStyle1});
            this.gridMapOperators.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gridMapOperators.DefaultRowHeight = 21;
            this.gridMapOperators.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridMapOperators.EnableAddNew = false;
            this.gridMapOperators.GridBoundColumns.AddRange(new Syncfusion.Windows.Forms.Grid.GridBoundColumn[] {
            this.gridColDmOperName,
            this.gridColDmLogon,
            this.gridColSageUserName});
            this.gridMapOperators.Location = new System.Drawing.Point(0, 0);
            this.gridMapOperators.Name = "gridMapOperators";
            this.gridMapOperators.Properties.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridMapOperators.Properties.RowHeaders = false;
            this.gridMapOperators.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.Focus;
            this.gridMapOperators.Size = new System.Drawing.Size(731, 390);
            this.gridMapOperators.SmartSizeBox = false;
            this.gridMapOperators.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.None;
            this.gridMapOperators.TabIndex = 3;
            this.gridMapOperators.ThemesEnabled = true;
            this.gridMapOperators.UseListChangedEvent = true;
            // 
            // gridColDmOperName
            // 
            this.gridColDmOperName.HeaderText = _gridColDmOperName;
            this.gridColDmOperName.MappingName = "Name";
            this.gridColDmOperName.ReadOnly = true;
            this.gridColDmOperName.StyleInfo.CellType = "Static";
            this.gridColDmOperName.StyleInfo.ReadOnly = true;
            // 
            // gridColDmLogon
            // 
            this.gridColDmLogon.HeaderText = _gridColDmLogon;
            this.gridColDmLogon.MappingName = "FullName";
            this.gridColDmLogon.ReadOnly = true;
            this.gridColDmLogon.StyleInfo.CellType = "Static";
            this.gridColDmLogon.StyleInfo.ReadOnly = true;
            // 
            // gridColSageUserName
            // 
            this.gridColSageUserName.HeaderText = _gridColSageUserName;
            this.gridColSageUserName.MappingName = "SageUserName";
            this.gridColSageUserName.StyleInfo.CellType = "ComboBox";
            this.gridColSageUserName.StyleInfo.DropDownStyle = Syncfusion.Windows.Forms.Grid.GridDropDownStyle.Exclusive;
            // 
            // PageMapDmOpsToSageUsers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblInstructions);
            this.Name = "PageMapDmOpsToSageUsers";
            this.Size = new System.Drawing.Size(731, 466);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridMapOperators)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
