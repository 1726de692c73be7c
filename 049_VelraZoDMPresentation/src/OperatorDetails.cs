/*
 * A settings wizard panel that shows the document manager's operators in a grid, where each
 * operator's display name and e-mail address can be edited. InitReferenceCache must be called
 * first, because every later step reads the cached operator list. Each time the panel becomes
 * visible it rebinds the grid. Edits to a privileged operator's row are refused for non-privileged
 * users outside setup mode. A committed cell edit is first validated, then written to the bound
 * row, and then UpdateObjectEvent is raised. The name check also sets the flag that CanLeave
 * reads.
 */
namespace VelraZo.DMPresentation {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Threading;
	using System.Globalization;
	using Syncfusion.Windows.Forms.Grid;
	using Sage.Windows.Forms.Controls;
	using Sage.AOF;
	using VelraZo.DMPresentation.Utils;
	using VelraZo.DMBusiness;
	using VelraZo.DMItems;
	using VelraZo.DMItemLists;
    using VelraZo.DMCommon;
    using Sage.Windows.Forms.AOF;


	public class OperatorDetails : DMSettingsWizardPanelBase
	{
		#region properties
		private System.Windows.Forms.Label label2;
		private GridDataBoundGrid grdDetails;
		/// <summary>
		/// Null until InitReferenceCache runs. While it is null, LoadDetailsGrid does nothing and
		/// CanLeave returns false.
		/// </summary>
		private OperatorList _operatorListCache = null;
        private VelraZo.DMBusiness.DocumentManager _dm = null;
		private GridBoundColumn SageUserName;
		private GridBoundColumn operName;
		private GridBoundColumn EmailAddress;
		private System.Windows.Forms.Label lblHeader;
        private Sage.Windows.Forms.AOF.GridHelp gridHelp;
        private Sage.Windows.Forms.AOF.ColumnHelp colHelpOperator; 
        private Sage.Windows.Forms.AOF.ColumnHelp colHelpOperatorName;
        private Sage.Windows.Forms.AOF.ColumnHelp colHelpEmail;
        private Sage.Windows.Forms.AOF.GridFacilitiesAgent gridFacilitiesAgent;
		/// <summary>
		/// Backing delegate for UpdateObjectEvent. The add and remove accessors are synchronized,
		/// and FireOnUpdate invokes it.
		/// </summary>
		private System.EventHandler<System.EventArgs> ai;

		public event System.EventHandler<System.EventArgs> UpdateObjectEvent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				ai += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
			remove
			{
				ai -= value;
			}
		}
        /// <summary>
        /// Cleared when a Name entry fails validation and set again when one passes. CanLeave
        /// refuses to leave while it is false.
        /// </summary>
        bool _CanLeave = true;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion properties



		#region methods
		public OperatorDetails()
		{ 
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Turn off column resizing to fit  
			//
			this.grdDetails.AllowResizeToFit  = false ;

            // Runs after InitializeComponent because both steps use the grid and help components
            // that it creates.
            InitializeContextHelp();
            InitializeGridColumnWidths();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			GridBaseStyle gridBaseStyleRowHeader = new GridBaseStyle();
			GridBaseStyle gridBaseStyleColumnHeader = new GridBaseStyle();
			GridBaseStyle gridBaseStyleStandard = new GridBaseStyle();
			GridBaseStyle gridBaseStyleHeader = new GridBaseStyle();
			this.lblHeader = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.grdDetails = new GridDataBoundGrid();
			this.SageUserName = new GridBoundColumn();
			this.operName = new GridBoundColumn();
			this.EmailAddress = new GridBoundColumn();
            this.gridHelp = new Sage.Windows.Forms.AOF.GridHelp();
            this.colHelpOperator = new Sage.Windows.Forms.AOF.ColumnHelp();
            this.colHelpOperatorName = new Sage.Windows.Forms.AOF.ColumnHelp();
            this.colHelpEmail = new Sage.Windows.Forms.AOF.ColumnHelp();
            this.gridFacilitiesAgent = new Sage.Windows.Forms.AOF.GridFacilitiesAgent();
			((System.ComponentModel.ISupportInitialize)(this.grdDetails)).BeginInit();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Location = new System.Drawing.Point(0, 0);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(576, 40);
			this.lblHeader.TabIndex = 1;
			this.lblHeader.Text = VelraZo.DMPresentation.Resources.DMResources.lblOpDetailHeader;
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label2
			// 
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(31, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(512, 48);
			this.label2.TabIndex = 3;
			this.label2.Text = VelraZo.DMPresentation.Resources.DMResources.lblOpDetailInstructions;
			// 
			// grdDetails
			// 
			this.grdDetails.ActivateCurrentCellBehavior = Syncfusion.Windows.Forms.Grid.GridCellActivateAction.DblClickOnCell;
			this.grdDetails.AllowDragSelectedCols = true;
			this.grdDetails.AllowSelection = GridSelectionFlags.None;
			this.grdDetails.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left) 
                | AnchorStyles.Right;
			// Row Header
			gridBaseStyleRowHeader.Name = "Row Header";
			gridBaseStyleRowHeader.StyleInfo.BaseStyle = "Header";
			gridBaseStyleRowHeader.StyleInfo.CellAppearance = GridCellAppearance.Raised;
			gridBaseStyleRowHeader.StyleInfo.CellType = "RowHeaderCell";
			gridBaseStyleRowHeader.StyleInfo.Clickable = true;
			gridBaseStyleRowHeader.StyleInfo.Enabled = true;
			gridBaseStyleRowHeader.StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Left;

			// Column Header
			gridBaseStyleColumnHeader.Name = "Column Header";
			gridBaseStyleColumnHeader.StyleInfo.BaseStyle = "Header";
			gridBaseStyleColumnHeader.StyleInfo.CellType = "ColumnHeaderCell";
			gridBaseStyleColumnHeader.StyleInfo.Enabled = false;
			gridBaseStyleColumnHeader.StyleInfo.Font.Bold = false;
			gridBaseStyleColumnHeader.StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Center;

			// Standard
			gridBaseStyleStandard.Name = "Standard";
			gridBaseStyleStandard.StyleInfo.CheckBoxOptions.CheckedValue = "True";
			gridBaseStyleStandard.StyleInfo.CheckBoxOptions.UncheckedValue = "False";
			gridBaseStyleStandard.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Window);

			// Header
			gridBaseStyleHeader.Name = "Header";
			gridBaseStyleHeader.StyleInfo.Borders.Bottom = new GridBorder(GridBorderStyle.Solid);
			gridBaseStyleHeader.StyleInfo.Borders.Left = new GridBorder(GridBorderStyle.Solid);
			gridBaseStyleHeader.StyleInfo.Borders.Right = new GridBorder(GridBorderStyle.Solid);
			gridBaseStyleHeader.StyleInfo.Borders.Top = new GridBorder(GridBorderStyle.Solid);
			gridBaseStyleHeader.StyleInfo.CellAppearance = GridCellAppearance.Raised;
			gridBaseStyleHeader.StyleInfo.CellType = "Header";
			gridBaseStyleHeader.StyleInfo.Clickable = false;
			gridBaseStyleHeader.StyleInfo.Font.Bold = true;
			gridBaseStyleHeader.StyleInfo.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			gridBaseStyleHeader.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(Color.FromArgb(156, 173, 214));
			gridBaseStyleHeader.StyleInfo.TextAlign = GridTextAlign.Center;
			gridBaseStyleHeader.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			gridBaseStyleHeader.StyleInfo.VerticalAlignment = GridVerticalAlignment.Middle;
			gridBaseStyleHeader.StyleInfo.WrapText = false;
			this.grdDetails.BaseStylesMap.AddRange(new GridBaseStyle[] {
																		   gridBaseStyleRowHeader, 
																		   gridBaseStyleColumnHeader, 
																		   gridBaseStyleStandard, 
																		   gridBaseStyleHeader});
			this.grdDetails.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.grdDetails.ControllerOptions = GridControllerOptions.ClickCells | GridControllerOptions.ResizeCells | GridControllerOptions.ExcelLikeSelection;
			this.grdDetails.EnableAddNew = false;
			this.grdDetails.EnableRemove = false;
			this.grdDetails.GridBoundColumns.AddRange(new GridBoundColumn[] {
																				this.SageUserName, 
																				this.operName, 
																				this.EmailAddress});
			this.grdDetails.HighlightCurrentColumnHeader = true;
			this.grdDetails.Location = new System.Drawing.Point(30, 95);
			this.grdDetails.Name = "grdDetails";
			this.grdDetails.ResizeColsBehavior = GridResizeCellsBehavior.ResizeAll | GridResizeCellsBehavior.InsideGrid | GridResizeCellsBehavior.OutlineBounds | GridResizeCellsBehavior.OutlineHeaders;
			this.grdDetails.ResizeRowsBehavior = GridResizeCellsBehavior.ResizeAll | GridResizeCellsBehavior.InsideGrid | GridResizeCellsBehavior.OutlineBounds | GridResizeCellsBehavior.OutlineHeaders;
			this.grdDetails.ShowCurrentCellBorderBehavior = GridShowCurrentCellBorder.GrayWhenLostFocus;
			this.grdDetails.Size = new System.Drawing.Size(512, 316);
			this.grdDetails.SmartSizeBox = false;
			this.grdDetails.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.None;
			this.grdDetails.TabIndex = 4;
			this.grdDetails.Text = "Operator Details";
			this.grdDetails.ThemesEnabled = true;
			this.grdDetails.CurrentCellChanging += new CancelEventHandler(this.OnCell_Changing);
			this.grdDetails.CurrentCellAcceptedChanges += new CancelEventHandler(this.OnCellAccepted);
			// 
			// SageUserName
			// 
			this.SageUserName.HeaderText = "Operator";
			this.SageUserName.MappingName = "SageUserName";
			this.SageUserName.ReadOnly = true;
			this.SageUserName.StyleInfo.AutoSize = false;
			this.SageUserName.StyleInfo.CellType = "Static";
			this.SageUserName.StyleInfo.Clickable = true;
			this.SageUserName.StyleInfo.Enabled = true;
			this.SageUserName.StyleInfo.ReadOnly = true;
			this.SageUserName.StyleInfo.ShowButtons = GridShowButtons.Show;
			this.SageUserName.StyleInfo.WrapText = false;  
			// 
			// operName
			// 
			this.operName.HeaderText = "Name";
			this.operName.MappingName = "Name";
			this.operName.StyleInfo.AutoSize = false;
			this.operName.StyleInfo.MaxLength = 30;
			this.operName.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			this.operName.StyleInfo.WrapText = false;  
			// 
			// EmailAddress
			// 
			this.EmailAddress.HeaderText = "E-mail Address";
			this.EmailAddress.MappingName = "EmailAddress";
			this.EmailAddress.StyleInfo.AutoSize = false;
			this.EmailAddress.StyleInfo.CharacterCasing = CharacterCasing.Lower;
			this.EmailAddress.StyleInfo.MaxLength = 50;
			this.EmailAddress.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			this.EmailAddress.StyleInfo.WrapText = false;
            // 
            // gridHelp
            // 
            this.gridHelp.ColumnHelp.AddRange(new Sage.Windows.Forms.AOF.ColumnHelp[] {
                                                                                          this.colHelpOperator,
                                                                                          this.colHelpOperatorName,
                                                                                          this.colHelpEmail});
            this.gridHelp.HelpFile = "";
            // 
            // colHelpOperator
            // 
            this.colHelpOperator.ColumnName = "SageUserName";
            this.colHelpOperator.HelpFile = "";
            this.colHelpOperator.HelpPage = "SettingsOperatorDetails_OperatorColumn.htm";
            this.colHelpOperator.HelpType = Sage.Windows.Forms.AOF.ColumnHelpType.HTML;
            this.colHelpOperator.MajorID = 0;
            this.colHelpOperator.MinorID = 0;
            // 
            // colHelpOperatorName
            // 
            this.colHelpOperatorName.ColumnName = "Name";
            this.colHelpOperatorName.HelpFile = "";
            this.colHelpOperatorName.HelpPage = "SettingsOperatorDetails_NameColumn.htm";
            this.colHelpOperatorName.HelpType = Sage.Windows.Forms.AOF.ColumnHelpType.HTML;
            this.colHelpOperatorName.MajorID = 0;
            this.colHelpOperatorName.MinorID = 0;
            // 
            // colHelpEmail
            // 
            this.colHelpEmail.ColumnName = "EmailAddress";
            this.colHelpEmail.HelpFile = "";
            this.colHelpEmail.HelpPage = "SettingsOperatorDetails_E-mailAddressColumn.htm";
            this.colHelpEmail.HelpType = Sage.Windows.Forms.AOF.ColumnHelpType.HTML;
            this.colHelpEmail.MajorID = 0;
            this.colHelpEmail.MinorID = 0;
            // 
            // gridFacilitiesAgent
            // 
            this.gridFacilitiesAgent.BufferColumn = "";
            this.gridFacilitiesAgent.ControlColumns = "ControlColumns";
            this.gridFacilitiesAgent.FillLastColumn = true;
            this.gridFacilitiesAgent.GridHelp = "GridHelp";
            this.gridFacilitiesAgent.InstanceName = "GridFacilitiesAgent";
            this.gridFacilitiesAgent.RequiredColumns = "RequiredColumns";
            this.gridFacilitiesAgent.ResizeToFit = true;
            this.gridFacilitiesAgent.RowHeaderWidth = 20;
            this.gridFacilitiesAgent.SelectAll = true;
            // 
            // OperatorDetails
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.grdDetails,
																		  this.label2,
																		  this.lblHeader});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "OperatorDetails";
			this.Size = new System.Drawing.Size(576, 456);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.grdDetails)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

        private void OnVisibleChanged(object sender, EventArgs e)
        {
            // Reloading on every show picks up the current cached list. On hide, the current cell
            // returns to row 1, column 2 (Name).
            if (Visible)
            {
                LoadDetailsGrid();
                this.grdDetails.Focus();
                ScrollControlIntoView(lblHeader);
            }
            else
            {
                // Move current cell back to the first row
                this.grdDetails.CurrentCell.MoveTo(1, 2);
            }
        }

        #region Events

        private void OnCellAccepted(object sender, CancelEventArgs e)
		{
			GridCurrentCell currentCell = ((GridDataBoundGrid)sender).CurrentCell;
            // Column indexes follow the bound-column order: 1 is Operator, 2 is Name and 3 is
            // E-mail.
            int selectedColumn = currentCell.ColIndex;
            switch(selectedColumn)
			{
				// The name checks run in order and stop at the first failure. On failure, illegal
				// characters are stripped from the text, editing reopens, and _CanLeave blocks
				// leaving the panel.
				case 2:
					// Validate non empty entry
					//
					if ((!Validations.ValidateRequiredEntry(grdDetails, currentCell.Renderer.ControlText, DMPresentation.Resources.DMResources.msgEmpty)) ||
						(!IsOperatorNameValidRecipientName(currentCell.Renderer.ControlText)) ||
						(IsDuplicateOperatorName()))
					{
						currentCell.Renderer.ControlText = CypressRecipientCommon.StripIllegalRecipientNameChars(currentCell.Renderer.ControlText, String.Empty);
						e.Cancel = true;
						this.grdDetails.Focus();
						currentCell.BeginEdit(true);
                        _CanLeave = false;
					}
                    else
                    {
                        _CanLeave = true;
                    }
					this.grdDetails.Parent.Invalidate() ;
					break;
				// A bad e-mail reopens the edit but leaves _CanLeave unchanged.
				case 3:
					//Validate email address
					//
					if ((!Validations.ValidateEmailString(grdDetails, currentCell.Renderer.ControlText)))
					{
						e.Cancel = true;
						this.grdDetails.Focus();
						currentCell.BeginEdit();
					}
					break;
			}
			// A cancelled edit stays open and is neither committed nor announced to subscribers.
			if (e.Cancel)
			{
				return;
			}
			// These lines run for every column once its check passes. They commit the
			// cell and the bound row, then notify UpdateObjectEvent subscribers.
			this.grdDetails.CurrentCell.EndEdit();
			this.grdDetails.Binder.EndEdit();
			FireOnUpdate();
		}
		#endregion Events


		#region private methods
		/// <summary>
		/// Runs before the current cell moves. The operator is identified by the user name in
		/// column 1 of the current row.
		/// </summary>
		private void OnCell_Changing(object sender, CancelEventArgs e)
		{
			GridCurrentCell currentCell = this.grdDetails.CurrentCell;
			string sageUserName = grdDetails[currentCell.RowIndex, 1].Text ;
			
			bool isCurrentUser = (_operatorListCache != null && _operatorListCache.CurrentUser != null  
				&& _operatorListCache.CurrentUser.SageUserName == sageUserName) ;

			if( ( !this.SetupMode ) && ( !isCurrentUser ) && 
				( IsPrivilegedOperator(sageUserName) ) )
			{
				// When the current user is unknown, they are treated as non-privileged, so the
				// edit is refused.
				if( (_operatorListCache == null) ||
					(_operatorListCache.CurrentUser == null) ||
					(! _operatorListCache.CurrentUser.IsPrivileged) )
				{
					// Cannot edit privileged user
					CommonUIFunctions.DMMessageBox(grdDetails, VelraZo.DMPresentation.Resources.DMResources.msgNonPrivOpCannotModifyPrivOpPrivOp, MessageBoxButtons.OK, MessageBoxIcon.Stop);
					e.Cancel = true;
				}
			}
		}
		#endregion private methods


		#region public methods
		
		/// <summary>
		/// Keeps dm as well as its operator list, because IsDuplicateOperatorName later reads the
		/// group list from dm.Settings.
		/// </summary>
		public void InitReferenceCache(DocumentManager dm)
		{
			// Validate parameters
			//
			Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(dm, "dm", "OperatorDetails.InitReferenceCache"); 

			// Get reference to the Operator List
			//
			_operatorListCache = dm.Settings.OperatorList;
            _dm = dm;
		}

		public void LoadDetailsGrid()
		{
			if (_operatorListCache == null)
			{
				return ;
			}

            // Blank names are filled before binding, so the grid shows the derived values.
            PrefillOperatorNames();
			
			// Refresh Details grid 
			//
			grdDetails.DataSource = null;			
			// Clearing DataSource and then assigning the sorted list again rebinds the grid to the
			// list's current contents.
			grdDetails.DataSource = _operatorListCache.SortedInnerList;
			this.grdDetails.Refresh();
			this.grdDetails.Select();
			this.grdDetails.CurrentCell.MoveTo(1, 2);
			this.grdDetails.ScrollCellInView(1, 1);
			
			// Tabbing past the last cell moves focus to the next control on the form instead of
			// wrapping.
			grdDetails.Model.Options.WrapCellBehavior = GridWrapCellBehavior.NextControlInForm;
		}

		/// <summary>
		/// Returns false if the last name check failed, if the list is missing or empty, or if any
		/// name is blank after trimming. For example, names "Ann" and "  " give false.
		/// </summary>
		public bool CanLeave()
		{
            if( !this._CanLeave )
            {
                return false ;
            }
			if ((_operatorListCache == null) || (_operatorListCache.Count <= 0))
				return false ;

			foreach (DMOperator op in _operatorListCache)
			{
				if (op.Name.Trim().Length <= 0)
				{
					return false ;
				}
			}
			return true ;
		}

        private bool IsOperatorNameValidRecipientName(string operatorName)
        {
            if (!CypressRecipientCommon.IsRecipientNameValid(operatorName))
            {
                CommonUIFunctions.DMMessageBox(this,
                    VelraZo.DMPresentation.Resources.DMResources.msgInvalidOperatorOrGroupNameChars,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only empty or null names are filled. They get the operator's user name with illegal
        /// recipient characters removed, and existing names are left untouched.
        /// </summary>
        private void PrefillOperatorNames()
        {
            foreach (DMOperator op in _operatorListCache)
            {
                if (string.IsNullOrEmpty(op.Name))
                {
                    op.Name = CypressRecipientCommon.StripIllegalRecipientNameChars(op.SageUserName, string.Empty);
                }
            }
        }

        /// <summary>
        /// The working set maps the agent's GridHelp key to the gridHelp component. The help file
        /// resolves to the help folder joined with DMContext.chm, and the agent receives the grid
        /// before it is activated.
        /// </summary>
        private void InitializeContextHelp()
        {
            WorkingSet workingSet = new WorkingSet();
            workingSet.AddValue(this.gridFacilitiesAgent.GridHelp, this.gridHelp);

            this.gridHelp.HelpFile = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}\\{1}",
                Sage.Configuration.Paths.HelpFolder, "DMContext.chm");

            this.gridFacilitiesAgent.GridReference = this.grdDetails;
            this.gridFacilitiesAgent.Activate(workingSet);
        }

        private void InitializeGridColumnWidths()
        {
            this.grdDetails.SetColWidth(1, 1, 100);
            this.grdDetails.SetColWidth(2, 2, 150);
            this.grdDetails.SetColWidth(3, 3, 250);
            this.grdDetails.SetColWidth(4, 4, 80);
            this.grdDetails.SetColWidth(5, 5, 80);
        }

        /// <summary>
        /// Linear scan using an exact, case-sensitive user-name match. It returns true only for a
        /// privileged operator.
        /// </summary>
        private bool IsPrivilegedOperator(string sageUserName) 
        {
            foreach (DMOperator operator1 in this._operatorListCache) 
            {
                if (operator1.IsPrivileged && (operator1.SageUserName == sageUserName)) 
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsDuplicateOperatorName()
        {
            // Validity is determined by the following two rules:
            //  * There are no other Operator objects with the same name
            //  * There are no Group objects with the same name

            GridCurrentCell currentCell = this.grdDetails.CurrentCell;
            string currentCellText = currentCell.Renderer.ControlText;
            // Rows run from 1 to RowCount and skip the row being edited. The comparison ignores
            // case under the current culture, so "ANN" clashes with "Ann". Other rows are read
            // from their stored Name cell values.
            for (int i = 1; i <= this.grdDetails.Model.RowCount; i++)
            {
                if ((String.Compare(currentCellText, this.grdDetails[i, 2].CellValue.ToString(), true, Thread.CurrentThread.CurrentCulture) == 0) && (i != currentCell.RowIndex))
                {
                    CommonUIFunctions.DMMessageBox(this, VelraZo.DMPresentation.Resources.DMResources.msgTypeAUniqueName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return true;
                }
            }

            // Operator names must also differ from every group name, compared in the same
            // case-insensitive way.
            foreach (OperatorGroup operatorGroup in this._dm.Settings.OperatorGroupList)
            {
                if (String.Compare(operatorGroup.Name, currentCellText, true, Thread.CurrentThread.CurrentCulture) == 0)
                {
                    CommonUIFunctions.DMMessageBox(this, VelraZo.DMPresentation.Resources.DMResources.msgGroupNameInUse, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return true;
                }
            }
            return false;
        }

		#endregion public methods

		#region other methods
		/// <summary>
		/// Fire Update Event
		/// </summary>
		private void FireOnUpdate()
		{
			// Raised only when at least one handler is subscribed, with this panel as the sender.
			if( ai != null )
				ai(this, new System.EventArgs()) ;
		}

		#endregion none
		#endregion

	}
}
