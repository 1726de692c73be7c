namespace VelraZo.DMPresentation
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
    using System.Diagnostics;

	using VelraZo.DMIndex;
	using VelraZo.DMCommon;
	using VelraZo.DMQuery;
	using VelraZo.DMItemLists;
	using VelraZo.DMServiceManager;
	using VelraZo.DMPresentation.Resources;
    using VelraZo.DMBusiness;
    using VelraZo.DMPresentation.Utils;

	internal class QueryConditionControl : System.Windows.Forms.UserControl
	{		
        #region UI Controls
        private System.Windows.Forms.Label labelRightParend;
        private RolloverLinkLabel linkLabelValue;
        private RolloverLinkLabel linkLabelComparison;
        private RolloverLinkLabel linkLabelIndex;
        private System.Windows.Forms.Label labelLeftParend;
        private RolloverLinkLabel linkLabelJoin;
        private System.Windows.Forms.ContextMenu contextMenu;        
        private System.Windows.Forms.ComboBox comboBoxJoin;
        private System.Windows.Forms.ComboBox comboBoxIndex;
        private System.Windows.Forms.ComboBox comboBoxComparison;
        private IIndexControl indexControlValue;
        public Syncfusion.Windows.Forms.ButtonAdv buttonAdv1;
        #endregion

		public enum ConditionState
		{
			Static = 0,
			Dynamic = 1,
			StaticHighlighted= 2
		}
        /// <summary>
        /// Starts as Dynamic so that the SetState(Static) call in the constructor is not skipped by
        /// the equality check in SetState. That first switch still runs the static show, hide and
        /// z-order setup. ValidateAll does nothing at that point because every dynamic control is
        /// still null.
        /// </summary>
        private ConditionState _currentState = ConditionState.Dynamic;

        /// <summary>
        /// The design panel that hosts this control
        /// </summary>
        private QueryFilterDesignPanel _designPanel;

        /// <summary>
        /// The query condition that this control represents
        /// </summary>
        private VelraZo.DMQuery.QueryCondition _queryCondition;

        /// <summary>
        /// Creates the controls used to edit the value of an index
        /// </summary>
        private IndexControlFactory _controlGenerator;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// A list containing keys for indexes that should not be displayed in the control
        /// </summary>
        private List<string> _excludedIndexes = new List<string>();

        
        /// <summary>
        /// Constructor: calls the base constructor then calls the IntializeComponents routine. Also
        /// assigns the parent QueryUIControl pointer and the QueryCondition that this control represents.
        /// </summary>
        public QueryConditionControl( QueryFilterDesignPanel designPanel, VelraZo.DMQuery.QueryCondition qc )
            : base()
		{         
			_designPanel			= designPanel;
			_queryCondition			= qc;

            // Create a control generator, this is used when we need to
            // add a control for a index and its value to the UI
            _controlGenerator = new IndexControlFactory(CachedDocumentManager);

			InitializeComponent();
            // The row copies the panel's background, and static labels that are not highlighted
            // use the same color.
            BackColor = _designPanel.BackColor;

            // Hook up each label to this control
			linkLabelJoin.ParentControl = this;
			linkLabelIndex.ParentControl = this;
			linkLabelComparison.ParentControl = this;
			linkLabelValue.ParentControl = this;

			Dock = DockStyle.Top;
			// SetState is called before FillControlValues, so the static layout exists before the
			// labels get their text.
			SetState(ConditionState.Static);

			FillControlValues();

			// The menu is built after the designer code has hooked the Popup handler. The item
			// order fixed here is relied on in ContextMenu_Popup.
			InitializeContextMenu();
		}

		/// <summary>
        /// Clean up any resources being used. We must also hook-off from undynamic controls
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // We need to remove the reference to ourselves
                if (indexControlValue != null &&
                    indexControlValue.InnerControl != null)
                {
                    // The editor's Validated handler is unhooked so that the editor no longer
                    // calls back into this control once it is disposed.
                    indexControlValue.InnerControl.Validated -=
                        new EventHandler(IndexControlValue_Validated);
                }

                // Unhook the label
                linkLabelValue.AssociatedDynamicControl = null;

                // Dispose all controls
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

        

		public ConditionState CurrentState
		{
			get
			{
				return _currentState;
			}

			set
			{
				SetState( value );
			}
		}

        /// <summary>
        /// This is read only in PopulateIndexDropDown, so it must be set before the first switch to
        /// Dynamic to have any effect.
        /// </summary>
        public List<string> ExcludedIndexes
        {
            get
            {
                return _excludedIndexes;
            }
            set
            {
                _excludedIndexes = value;
            }
        }

        internal QueryFilterDesignPanel QueryDesignPanel
        {
            get
            {
                return _designPanel;
            }
        }

        /// <summary>
        /// Gets the current <see cref="Query"/>.
        /// </summary>
        /// <returns>The current QUERY.</returns>
        internal DMQuery.Query GetQuery()
        {
            return QueryDesignPanel.GetQuery();
        }

        internal DocumentManager CachedDocumentManager
        {
            get
            {
                return _designPanel.CachedDocumentManager;
            }
        }

		#region Windows Form Designer generated code
		/// <summary>
        /// This method is required for Windows.Forms Designer support: you should not 
        /// modify the contents of this method code using the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.labelRightParend = new System.Windows.Forms.Label();
			this.linkLabelValue = new VelraZo.DMPresentation.RolloverLinkLabel();
			this.linkLabelComparison = new VelraZo.DMPresentation.RolloverLinkLabel();
			this.linkLabelIndex = new VelraZo.DMPresentation.RolloverLinkLabel();
			this.labelLeftParend = new System.Windows.Forms.Label();
			this.linkLabelJoin = new VelraZo.DMPresentation.RolloverLinkLabel();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.buttonAdv1 = new Syncfusion.Windows.Forms.ButtonAdv();
            this.SuspendLayout();
            // 
            // labelRightParend
            // 
            this.labelRightParend.AutoSize = true;
            this.labelRightParend.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelRightParend.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRightParend.Location = new System.Drawing.Point(12, 4);
            this.labelRightParend.Name = "labelRightParend";
            this.labelRightParend.Size = new System.Drawing.Size(10, 16);
            this.labelRightParend.TabIndex = 9;
            this.labelRightParend.Text = Resources.DMResources.lblQueryConditionRightParen;
            this.labelRightParend.UseMnemonic = false;
            // 
            // linkLabelValue
            // 
            this.linkLabelValue.AssociatedDynamicControl = null;
            this.linkLabelValue.AutoSize = true;
            this.linkLabelValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.linkLabelValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelValue.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelValue.LinkColor = System.Drawing.SystemColors.ControlText;
            this.linkLabelValue.Location = new System.Drawing.Point(12, 4);
            this.linkLabelValue.Name = "linkLabelValue";
            this.linkLabelValue.ParentControl = null;
            this.linkLabelValue.Size = new System.Drawing.Size(0, 16);
            this.linkLabelValue.TabIndex = 7;
            this.linkLabelValue.UseMnemonic = false;
            this.linkLabelValue.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            // 
            // linkLabelComparison
            // 
            this.linkLabelComparison.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkLabelComparison.AssociatedDynamicControl = null;
            this.linkLabelComparison.AutoSize = true;
            this.linkLabelComparison.Dock = System.Windows.Forms.DockStyle.Left;
            this.linkLabelComparison.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelComparison.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelComparison.LinkColor = System.Drawing.SystemColors.ControlText;
            this.linkLabelComparison.Location = new System.Drawing.Point(12, 4);
            this.linkLabelComparison.Name = "linkLabelComparison";
            this.linkLabelComparison.ParentControl = null;
            this.linkLabelComparison.Size = new System.Drawing.Size(0, 16);
            this.linkLabelComparison.TabIndex = 5;
            this.linkLabelComparison.UseMnemonic = false;
            this.linkLabelComparison.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            // 
            // linkLabelIndex
            // 
            this.linkLabelIndex.AssociatedDynamicControl = null;
            this.linkLabelIndex.AutoSize = true;
            this.linkLabelIndex.Dock = System.Windows.Forms.DockStyle.Left;
            this.linkLabelIndex.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelIndex.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelIndex.LinkColor = System.Drawing.SystemColors.ControlText;
            this.linkLabelIndex.Location = new System.Drawing.Point(12, 4);
            this.linkLabelIndex.Name = "linkLabelIndex";
            this.linkLabelIndex.ParentControl = null;
            this.linkLabelIndex.Size = new System.Drawing.Size(0, 16);
            this.linkLabelIndex.TabIndex = 3;
            this.linkLabelIndex.UseMnemonic = false;
            this.linkLabelIndex.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            // 
            // labelLeftParend
            // 
            this.labelLeftParend.AutoSize = true;
            this.labelLeftParend.BackColor = System.Drawing.SystemColors.Highlight;
            this.labelLeftParend.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelLeftParend.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLeftParend.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.labelLeftParend.Location = new System.Drawing.Point(2, 4);
            this.labelLeftParend.Name = "labelLeftParend";
            this.labelLeftParend.Size = new System.Drawing.Size(10, 16);
            this.labelLeftParend.TabIndex = 2;
            this.labelLeftParend.Text = Resources.DMResources.lblQueryConditionLeftParen;
            this.labelLeftParend.UseMnemonic = false;
            // 
            // linkLabelJoin
            // 
            this.linkLabelJoin.AssociatedDynamicControl = null;
            this.linkLabelJoin.AutoSize = true;
            this.linkLabelJoin.Dock = System.Windows.Forms.DockStyle.Left;
            this.linkLabelJoin.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelJoin.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelJoin.LinkColor = System.Drawing.SystemColors.ControlText;
            this.linkLabelJoin.Location = new System.Drawing.Point(2, 4);
            this.linkLabelJoin.Name = "linkLabelJoin";
            this.linkLabelJoin.ParentControl = null;
            this.linkLabelJoin.Size = new System.Drawing.Size(0, 16);
            this.linkLabelJoin.TabIndex = 0;
            this.linkLabelJoin.UseMnemonic = false;
            this.linkLabelJoin.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            // 
            // contextMenu
            // 
            this.contextMenu.Popup += new System.EventHandler(this.ContextMenu_Popup);
            // 
            // buttonAdv1
            // 
            this.buttonAdv1.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Classic;
            this.buttonAdv1.Location = new System.Drawing.Point(712, 8);
            this.buttonAdv1.Name = "buttonAdv1";
            this.buttonAdv1.Size = new System.Drawing.Size(0, 0);
            this.buttonAdv1.TabIndex = 10;
            this.buttonAdv1.UseVisualStyle = false;
            this.buttonAdv1.Click += new System.EventHandler(this.buttonAdv1_Click);
            // 
            // QueryConditionControl
            // 
            this.ContextMenu = this.contextMenu;
            this.Controls.Add(this.buttonAdv1);
            this.Controls.Add(this.labelRightParend);
            this.Controls.Add(this.linkLabelValue);
            this.Controls.Add(this.linkLabelComparison);
            this.Controls.Add(this.linkLabelIndex);
            this.Controls.Add(this.labelLeftParend);
            this.Controls.Add(this.linkLabelJoin);
            this.DockPadding.Left = 2;
            this.DockPadding.Right = 2;
            this.Name = "QueryConditionControl";
            this.Size = new System.Drawing.Size(768, 20);
            this.Click += new System.EventHandler(this.QueryConditionControl_Click);
            this.Validated += new System.EventHandler(this.QueryConditionControl_Validated);
            this.ResumeLayout(false);

        }
		#endregion

        #region Public methods
        /// <summary>
        /// Remove the current user entry for the value of this condition
        /// the user entry is the value the user has entered or selected
        /// using the dynamic control.
        /// </summary>
        public void ClearConditionValue()
        {
            // Clear out the value
            _queryCondition.ComparisonValue = string.Empty;

            // Disaplay the data
            FillControlValues();
        }

        /// <summary>
        /// Simple method to re-populate the display
        /// </summary>
        public void RefreshDisplay()
        {
            FillControlValues();
        }

        /// <summary>
        /// Calculate from location (0,0) the horiztonal extent of the controls
        /// </summary>
        /// <returns></returns>
        public int HorizontalExtent()
        {
            Control c = this.labelRightParend;

            // The right parenthesis is placed rightmost by SetZOrder, so its right edge is the
            // extent of the row. With X = 300 and Width = 10, the result is 309.
            return c.Location.X + c.Width - 1;
        }

        /// <summary>
        /// If the query condition control has an index control, force
        /// the character keys up so that we store the value as the user
        /// is typing
        /// </summary> 
        public void ForceSave()
        {
            // This writes the current editor value into the condition without waiting for a focus
            // change.
            ValidateIndexValues();
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// switching to dynamic controls; create them
        /// </summary>
		private void CreateDynamicControls()
		{
			CreateJoinControl();
			CreateIndexControl();
			CreateComparisonControl();
			CreateValueControl();
		}

        /// <summary>
        /// Create it
        /// </summary>
        private void CreateJoinControl()
		{
			if( comboBoxJoin == null )
			{
				this.comboBoxJoin = new System.Windows.Forms.ComboBox();

				this.comboBoxJoin.Dock = System.Windows.Forms.DockStyle.Left;
				this.comboBoxJoin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				this.comboBoxJoin.ItemHeight = 13;
				this.comboBoxJoin.Items.AddRange(new object[] { "and", "or" });
				this.comboBoxJoin.Location = new System.Drawing.Point(2, 4);
				this.comboBoxJoin.Name = "comboBoxJoin";
				this.comboBoxJoin.Size = new System.Drawing.Size(80, 21);
				this.comboBoxJoin.TabIndex = 1;
				this.comboBoxJoin.SelectionChangeCommitted += 
                    new System.EventHandler(this.ComboBoxJoin_ChangeCommited);
				this.Controls.Add(this.comboBoxJoin);

				linkLabelJoin.AssociatedDynamicControl = comboBoxJoin;
			}
		}

        /// <summary>
        /// Create it
        /// </summary>
        private void CreateIndexControl()
		{
			if( comboBoxIndex == null )
			{
				this.comboBoxIndex = new System.Windows.Forms.ComboBox();

				this.comboBoxIndex.Dock = System.Windows.Forms.DockStyle.Left;
				this.comboBoxIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				this.comboBoxIndex.ItemHeight = 13;
				this.comboBoxIndex.Location = new System.Drawing.Point(92, 4);
				this.comboBoxIndex.Name = "comboBoxIndex";
				this.comboBoxIndex.TabIndex = 2;
				this.comboBoxIndex.SelectionChangeCommitted += new System.EventHandler(this.ComboBoxIndex_ChangeCommited);
				this.comboBoxIndex.Validated += new System.EventHandler(this.ComboBoxIndex_Validated);
                this.comboBoxIndex.DropDown +=new EventHandler(comboBoxIndex_DropDown);
                this.comboBoxIndex.SelectedIndexChanged += new EventHandler(comboBoxIndex_SelectedIndexChanged);
				this.Controls.Add(this.comboBoxIndex);

				linkLabelIndex.AssociatedDynamicControl = comboBoxIndex;

                // Configure the combo box for displaying indexes
                comboBoxIndex.DisplayMember = "DescriptionForUnspecifiedDocType";
                comboBoxIndex.ValueMember = "Id";
                                
                // Populate my index drop-down list
                PopulateIndexDropDown();
                // Sorting is switched on after the items are added, so the list shows in
                // description order no matter what order QueryIndexes has.
                comboBoxIndex.Sorted = true;
            }
		}

        /// <summary>
        /// Create it
        /// </summary>
        private void CreateComparisonControl()
		{
			if( comboBoxComparison == null )
			{
				this.comboBoxComparison = new System.Windows.Forms.ComboBox();

				this.comboBoxComparison.Dock = System.Windows.Forms.DockStyle.Left;
				this.comboBoxComparison.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				this.comboBoxComparison.ItemHeight = 13;
				this.comboBoxComparison.Location = new System.Drawing.Point(213, 4);
				this.comboBoxComparison.Name = "comboBoxComparison";
				this.comboBoxComparison.Size = new System.Drawing.Size(125, 21);
				this.comboBoxComparison.TabIndex = 3;
				this.comboBoxComparison.SelectionChangeCommitted += new System.EventHandler(this.ComboBoxComparison_ChangeCommited);
				this.Controls.Add(this.comboBoxComparison);

                linkLabelComparison.AssociatedDynamicControl = comboBoxComparison;

				PopulateComparisonOperatorCombo();
			}
		}

        /// <summary>
        /// Create it
        /// </summary>
        private void CreateValueControl()
        {
            // If there is already a value control we have to check to
            // see if on needs to be discarded and recreated because the
            // index control we have is of a different type. If that's the
            // case we need to dump the current control
            if (indexControlValue != null && indexControlValue.IndexRef.Id !=
                this._queryCondition.ComparisonIndex.Id)
            {
                // Make sure the label points to nothing because we are going to dispose of the
                // associated control and we don't want the label to point to an invalid resource
                linkLabelValue.AssociatedDynamicControl = null;

                // Set a standard tab-index
                indexControlValue.InnerControl.TabIndex = 0;
                
                // Set the dock-style
                indexControlValue.InnerControl.Dock = DockStyle.None;

                // Need to unhook the validated event
                indexControlValue.InnerControl.Validated -=
                    new System.EventHandler(this.IndexControlValue_Validated);

                // Now we need to remove it
                this.Controls.Remove(indexControlValue.InnerControl);

                // Last but not least, some controls may need to
                // be disposed explicitly
                IDisposable disposeIndexControl =
                    indexControlValue as IDisposable;
                // Not every index control is disposable. It is removed from Controls first, so the
                // form no longer lays it out or disposes it.
                if (disposeIndexControl != null)
                {
                    disposeIndexControl.Dispose();
                }

                // Finally wipe out the member. We will re-create
                indexControlValue = null;

            }

			if( indexControlValue == null )
			{
                // Assemble our parameter list for deserializing
                // a new value wrapper
                VelraZo.DMCommon.DMIndexesCollection parameterList =
                    new VelraZo.DMCommon.DMIndexesCollection();

                // Create the index control
                indexControlValue =
                    _controlGenerator.CreateIndexControl(_queryCondition.ComparisonIndex, 
                        parameterList);

                // If we are creating an index control we may as well create
                // an index control base so we can take advantage of the AllowDocumentDirty
                // property, which we set to false because the document cannot become dirty
                // if we are simply tweaking the UI
                if ((indexControlValue as IndexControlBase) != null)
                {
                    ((IndexControlBase)indexControlValue).AllowDocumentDirty = false;
                }

				// The code below dereferences InnerControl, so a null editor would fail here
				// first.
				Trace.Assert(indexControlValue != null );
				
                // Set a standard tab-index
                indexControlValue.InnerControl.TabIndex = 4;
				
                // Set the dock-style
                indexControlValue.InnerControl.Dock = DockStyle.Left;
				
                // Now add an event handler because we want to hook the
                // validation event
                indexControlValue.InnerControl.Validated +=
					new System.EventHandler(this.IndexControlValue_Validated);
				
                // Last but not least we can add it to our UI
                this.Controls.Add(indexControlValue.InnerControl);

				// and hook the label 
				linkLabelValue.AssociatedDynamicControl = indexControlValue.InnerControl;

				// hide it if it's the checkbox
				if (_queryCondition.ComparisonIndex.DisplayType == 
                    Index.IndexDisplayType.NullDisplayType)
				{
					// A NullDisplayType index is always compared against true, so its editor stays
					// hidden. ShowAndHideControls also skips showing it.
					indexControlValue.InnerControl.Hide();
				}
			}
		}

        /// <summary>
        /// Assemble the context menu
        /// </summary>
		private void InitializeContextMenu()
		{
			// Add the menu items that we would like to see no matter what
			// the state of the application is
			contextMenu.MenuItems.Add(DMResources.mnuQueryConditionRemove,
                                      new System.EventHandler(this.Remove_ContextMenuClick));
            contextMenu.MenuItems.Add(DMResources.mnuQueryConditionAdd,
                                      new System.EventHandler(this.Add_ContextMenuClick));
			contextMenu.MenuItems.Add(DMResources.mnuQueryConditionClear,
                                      new System.EventHandler(this.Clear_ContextMenuClick));

			// Add a dash
			contextMenu.MenuItems.Add(DMResources.mnuQueryConditionDash);

			// Add left and right parens
            contextMenu.MenuItems.Add(DMResources.mnuQueryConditionAddLeftParen,
                                      new System.EventHandler(this.AddLeftParend_ContextMenuClick));
            contextMenu.MenuItems.Add(DMResources.mnuQueryConditionRemoveLeftParen,
                                      new System.EventHandler(this.RemoveLeftParend_ContextMenuClick));
            contextMenu.MenuItems.Add(DMResources.mnuQueryConditionAddRightParen,
                                      new System.EventHandler(this.AddRightParend_ContextMenuClick));
            contextMenu.MenuItems.Add(DMResources.mnuQueryConditionRemoveRightParen,
                                      new System.EventHandler(this.RemoveRightParend_ContextMenuClick));
		}

		private void SetState( ConditionState newState )
		{
			// Setting the current state again does nothing: there is no validation, rebuild or
			// refocus.
			if( _currentState == newState )
				return;

			// Data validate if we are going to be leaving the dynamic state
			if( _currentState == ConditionState.Dynamic )
			{
				// The edited values must be written back to the query condition while the editors
				// are still live. Once the state changes, the static labels are filled from the
				// model alone.
				ValidateAll();
			}

            // Switch the states
			_currentState = newState;

			// The editors are created lazily on the first switch to Dynamic and then reused. Each
			// Create method returns early if its control already exists.
			if( _currentState == ConditionState.Dynamic )
				CreateDynamicControls();

			// show and hide controls based on the state
			ShowAndHideControls();

			// Handle z-order when switching states
			SetZOrder();

			// Populate appropriate controls
			if( _currentState == ConditionState.Dynamic )
			{
				// The editors are filled only after they are created and shown, so every dynamic
				// control is non-null here.
				FillDynamicControlValues();
                // Remove hidden types from the type DocType index
                // drop-down
                if (_queryCondition.ComparisonIndex.Id == "CP_DM_TYPE")
                {
                    // Document types that are neither visible nor flagged AlwaysShowInQuery are
                    // removed from the value list by their description text. This only takes
                    // effect when the value editor is a ComboBox.
                    foreach (DocumentType theType in CachedDocumentManager.Settings.DocumentTypeList)
                    {
                        if (!theType.Visible && !theType.AlwaysShowInQuery)
                        {
                            ComboBox theDocTypeIndex = indexControlValue.InnerControl as ComboBox;
                            if (theDocTypeIndex != null)
                            {
                                theDocTypeIndex.Items.Remove(theType.Description);
                            }
                        }
                    }
                }
			}

            // Set focus on the new dynamic object
            if (_currentState == ConditionState.Dynamic)
            {
                // The first condition has no join; ShowAndHideControls keeps its join combo
                // hidden, so focus goes to the index combo instead.
                if (IsFirstCondition())
                {
                    comboBoxIndex.Focus();
                }
                else
                {
                    comboBoxJoin.Focus();
                }
            }

            // Color the static controls
            SetColorOfStaticElements();

            // Reset the scroll amount
            QueryDesignPanel.SetHorizontalScroll();

		}

        /// <summary>
        /// Populate the index combobox with available indexes
        /// </summary>
        private void PopulateIndexDropDown()
        {
            // Figure out how wide the drop-down list needs to be
            // This is a function of width of the largest string
            string stringForCalculation = string.Empty;

            // Go through the query indexes and only add the ones that are not excluded
            foreach (Index theIndex in CachedDocumentManager.Settings.IndexList.QueryIndexes)
            {
                bool found = false;
                // An exclusion matches by exact Id string, using an ordinal, case-sensitive
                // comparison.
                foreach (string exclusionString in _excludedIndexes)
                {
                    if (exclusionString.Equals(theIndex.Id))
                    {
                        // Break out of the loop so we don't add it
                        found = true;
                        break;
                    }
                }

                // Now add the index to the list if the "found" was not found
                if (! found)
                {
                    // Add the index to our drop-down
                    comboBoxIndex.Items.Add(theIndex);

                    // Store the longest string
                    if (stringForCalculation.Length < theIndex.Description.Length)
                    {
                        stringForCalculation = theIndex.Description;
                    }
                }
            }

            // Adjust the width of the index drop-down
            comboBoxIndex.Width = CommonUIFunctions.CalculateWidthOfCombo(stringForCalculation);
        }

        /// <summary>
        /// We need to repopulate the comparison operator so 
        /// the combo box can be accurate
        /// </summary>
        private void PopulateComparisonOperatorCombo()
		{
            // Always clear first; this method can be called 
            // to dynamically update the list of operators
            comboBoxComparison.Items.Clear();

            string stringForCalculation = string.Empty;

            // For null indices there is only one choise
			if (_queryCondition.ComparisonIndex.DisplayType ==
                Index.IndexDisplayType.NullDisplayType)
			{
                // Make sure this is a user-string; not a logical value
				comboBoxComparison.Items.Add(DMResources.msgIsChecked);

                // Set the string for calculation so as to control the width
                stringForCalculation = DMResources.msgIsChecked;
			}
            else
            {
                // Loop through the operators, and only add the valid ones
                ComparisonOperators[] validOperators = _queryCondition.ComparisonOperatorsForIndex(
                    _queryCondition.ComparisonIndex);
                foreach (ComparisonOperators theOperator in validOperators)
			    {
                    // Add the operator to the list
				    comboBoxComparison.Items.Add(
                        VelraZo.DMQuery.QueryCondition.GetComparisonOperatorAsString(theOperator));

                    // check for width calc
                    if (stringForCalculation.Length < VelraZo.DMQuery.QueryCondition.GetComparisonOperatorAsString(theOperator).Length)
                    {
                        stringForCalculation =
                            VelraZo.DMQuery.QueryCondition.GetComparisonOperatorAsString(theOperator);
                    }
			    }
			}

            // Adjust the width of the combo
            comboBoxComparison.Width =
                DMPresentation.Utils.CommonUIFunctions.CalculateWidthOfCombo(stringForCalculation);
		}

        /// <summary>
        /// Update the values of all the controls
        /// Both static and dynamic
        /// </summary>
		private void FillControlValues()
		{
            // Fill both static and dynamic controls
			FillStaticControlValues();
		    FillDynamicControlValues();
		}

        /// <summary>
        /// Update the values of all the static controls
        /// </summary>
		private void FillStaticControlValues()
		{
			linkLabelJoin.Text = JoinOperatorText();
			labelLeftParend.Text = LeftParendsText();
			linkLabelIndex.Text = ComparisonIndexText();
			linkLabelComparison.Text = ComparisonOperatorText();
			linkLabelValue.Text = ComparisonValueText();
			labelRightParend.Text = RightParendsText();
		}

        /// <summary>
        /// Update the values of all the dynamic controls
        /// </summary>
        private void FillDynamicControlValues()
		{
			if( comboBoxJoin != null )
			{
				// The combo holds "and" at index 0 and "or" at index 1, so the enum value minus
				// one is the row. ValidateJoin adds the one back. For example, a JoinOperator of 1
				// selects row 0, and row 1 is stored back as 2. Both sides must change together if
				// the enum values or item order change.
				comboBoxJoin.SelectedIndex = (int)_queryCondition.JoinOperator - 1;
				
				comboBoxIndex.SelectedItem = _queryCondition.ComparisonIndex;

				// This branch writes ComparisonValue into the model as well as the editor, so
				// filling a null-type row forces its value to true.
				if( _queryCondition.ComparisonIndex.DisplayType == 
                    Index.IndexDisplayType.NullDisplayType )
				{
					// In this case, we will always show IsChecked in the dynamic combobox
					// but the comparison value will always be true
					comboBoxComparison.SelectedItem = DMResources.msgIsChecked;
					indexControlValue.Value = DMResources.msgTrue;
					_queryCondition.ComparisonValue = DMResources.msgTrue;
				}
				else
				{
					comboBoxComparison.SelectedItem = 
                        _queryCondition.ComparisonOperatorAsString;
					// Both Value and the inner control's Text are set, so the editor and the text
					// it displays agree.
					indexControlValue.Value = _queryCondition.ComparisonValue;
                    indexControlValue.InnerControl.Text = 
                        _queryCondition.ComparisonValue;
				}
			}
		}

		private void ShowAndHideControls()
		{
			switch( _currentState )
			{
				case ConditionState.Static :
				case ConditionState.StaticHighlighted:
				{
					// If dynamic controls are created; hide them
					if( comboBoxJoin != null )
					{
						comboBoxJoin.Hide();
						comboBoxIndex.Hide();
						comboBoxComparison.Hide();
						indexControlValue.InnerControl.Hide();
					}

					linkLabelJoin.Show();
					linkLabelIndex.Show();
					linkLabelComparison.Show();
					linkLabelValue.Show();

					break;
				}
				case ConditionState.Dynamic :
				{
					// Hide the static controls
					linkLabelJoin.Hide();
					linkLabelIndex.Hide();
					linkLabelComparison.Hide();
					linkLabelValue.Hide();

					// Show the dynamic controls
					if( IsFirstCondition() )
					{
						comboBoxJoin.Hide();
					}
					else
					{
						comboBoxJoin.Show();
					}

					comboBoxIndex.Show();
					comboBoxComparison.Show();

					if( _queryCondition.ComparisonIndex.DisplayType != 
                        Index.IndexDisplayType.NullDisplayType )
					{
						indexControlValue.InnerControl.Show();
					}

					break;
				}
			}
		}

        /// <summary>
        /// Because there are two states we also have two different
        /// z orders
        /// </summary>
		private void SetZOrder()
		{
			switch( _currentState )
			{
				case ConditionState.Static :
				case ConditionState.StaticHighlighted:
				{
					// Every part is docked Left, and docking is laid out from the highest child
					// index down. Index 5 therefore lands leftmost and index 0 rightmost, which
					// gives the reading order join, "(", field, comparison, value, ")".
					Controls.SetChildIndex(this.labelRightParend, 0);
					Controls.SetChildIndex(this.linkLabelValue, 1);
					Controls.SetChildIndex(this.linkLabelComparison, 2);
					Controls.SetChildIndex(this.linkLabelIndex, 3);
					Controls.SetChildIndex(this.labelLeftParend, 4);
					Controls.SetChildIndex(this.linkLabelJoin, 5);
					break;
				}

				case ConditionState.Dynamic :
				{
					// This is the same left-to-right layout as the static branch, with the editors
					// taking the label positions. The value editor is replaced at run time, so its
					// index has to be set again each time.
					Controls.SetChildIndex(this.labelRightParend, 0);
					Controls.SetChildIndex(indexControlValue.InnerControl, 1);
					Controls.SetChildIndex(this.comboBoxComparison, 2);
					Controls.SetChildIndex(this.comboBoxIndex, 3);
					Controls.SetChildIndex(this.labelLeftParend, 4);
					Controls.SetChildIndex(this.comboBoxJoin, 5);
					break;
				}
			}
		}

		private void SetColorOfStaticElements()
		{
			Color labelBackColor = StaticControlBackgroundColor();
			Color labelForeColor= StaticControlTextColor();

			linkLabelJoin.BackColor = labelBackColor;
			linkLabelJoin.LinkColor = labelForeColor;

			labelLeftParend.BackColor = labelBackColor;
			labelLeftParend.ForeColor = labelForeColor;

			linkLabelIndex.BackColor = labelBackColor;
			linkLabelIndex.LinkColor = labelForeColor;

			linkLabelComparison.BackColor = labelBackColor;
			linkLabelComparison.LinkColor = labelForeColor;

			linkLabelValue.BackColor = labelBackColor;
			linkLabelValue.LinkColor = labelForeColor;

			labelRightParend.BackColor = labelBackColor;
			labelRightParend.ForeColor = labelForeColor;
		}

		internal Color StaticControlTextColor()
		{
			switch( _currentState )
			{
				case ConditionState.StaticHighlighted:
				{
					return SystemColors.HighlightText;
				}
				default:
				{
					return SystemColors.ControlText;
				}
			}
		}

		private Color StaticControlBackgroundColor()
		{
			switch( _currentState )
			{
				case ConditionState.StaticHighlighted:
				{
					return SystemColors.Highlight;
				}
				default:
				{
					return _designPanel.BackColor;
				}
			}
		}

		private string JoinOperatorText()
		{
			if( IsFirstCondition() )
				return string.Empty;

			switch( _queryCondition.JoinOperator )
			{
				case JoinOperators.And :
				{
					return DMResources.msgAnd;
				}

				case JoinOperators.Or :
				{
					return DMResources.msgOr;
				}
			}

			// This is reached for the first condition's caller-independent default and for any
			// join value other than And or Or.
			return "";
		}

		private string LeftParendsText()
		{
			switch( _queryCondition.NumLeftParends )
			{
				case 0 :
				{
					return "";
				}
				case 1 :
				{
					return "(";
				}
				case 2 :
				{
					return "((";
				}
				case 3 :
				{
					return "(((";
				}
			}

			// Only 0 to 3 parentheses have text; any other count shows nothing.
			return "";
		}

		private string ComparisonIndexText()
		{
            return _queryCondition.ComparisonIndex.DescriptionForUnspecifiedDocType;
		}

		private string ComparisonOperatorText()
		{
			return ComparisonOperatorText( _queryCondition.ComparisonOperator );
		}

		private static string ComparisonOperatorText( ComparisonOperators co )
		{
			switch( co )
			{
				case ComparisonOperators.Equal :
				{
					return DMResources.msgQueryConditionIs;
				}

				case ComparisonOperators.NotEqual :
				{
					return DMResources.msgQueryConditionIsNot;
				}

				case ComparisonOperators.GreaterThan :
				{
					return DMResources.msgQueryConditionIsGt;
				}

				case ComparisonOperators.GreaterThanOrEqual :
				{
					return DMResources.msgQueryConditionIsGtOrEq;
				}

				case ComparisonOperators.LessThan :
				{
					return DMResources.msgQueryConditionIsLt;
				}

				case ComparisonOperators.LessThanOrEqual :
				{
					return DMResources.msgQueryConditionIsLtOrEq;
				}

				case ComparisonOperators.Before :
				{
					return DMResources.msgQueryConditionIsBefore;
				}

				case ComparisonOperators.After :
				{
					return DMResources.msgQueryConditionIsAfter;
				}

				case ComparisonOperators.Contains :
				{
					return DMResources.msgQueryConditionContains;
				}

				case ComparisonOperators.NotContains :
				{
					return DMResources.msgQueryConditionDoesNotContain;
				}
			}

			// An operator without a case here shows as an empty label.
			return "";
		}

		private string ComparisonValueText()
		{
			if( _queryCondition.ComparisonIndex.DisplayType == 
                Index.IndexDisplayType.NullDisplayType )
				return DMResources.msgChecked;

			// An empty value is shown as the "any" text. ValidateIndexValues turns that text back
			// into an empty value.
			if( _queryCondition.ComparisonValue.Length == 0 )
				return DMResources.msgAny;

			// Replace spaces with the string " and " if this control represents
			// a user entered string where we support text searching.
            if (_queryCondition.ComparisonIndex.Id == "CP_DM_TEXT")
				return _queryCondition.ComparisonValue.Replace(" ", DMResources.msgAndWithSpaces);

			return _queryCondition.ComparisonValue;
		}

		private string RightParendsText()
		{
			switch( _queryCondition.NumRightParends )
			{
				case 0 :
				{
					return "";
				}
				case 1 :
				{
					return ")";
				}
				case 2 :
				{
					return "))";
				}
				case 3 :
				{
					return ")))";
				}
			}

			// Only 0 to 3 parentheses have text; any other count shows nothing.
			return "";
		}

		private bool IsFirstCondition()
		{
			// Whether this is the first condition is taken from the query each time, so it follows
			// any add or remove.
			return GetQuery().IsFirstCondition(_queryCondition);
		}

		/// <summary>
		/// Calculate the number of items that can be displayed in a combobox drop-down, based on
		/// the height of the parent form.
		/// </summary>
		/// <param name="cb">The ComboBox to evaluate.</param>
		/// <returns>The number of items to display in the combobox drop-down, never less than 8.</returns>
		private int CalculateMaxNumberOfItemsToDisplayInDropdown(ComboBox cb)
		{
			try
			{
				// Any failure here, for example when the control is not yet on a form, falls
				// through to the catch and returns 8. With a client height of 600 and ItemHeight
				// 13, the result is 600 / 26 = 23 items. A height under 208 gives fewer than 8,
				// which is raised to 8.
				int height = this.ParentForm.ClientSize.Height;

				// Calculate how many items we can display by taking the height of the form and dividing by twice the item height of the combobox.
				int calculatedMaxNumberOfItems = height / (cb.ItemHeight * 2);

				// Ensure that at least a few items can be displayed no matter what to avoid a 0 MaxDropDownItems property.
				return calculatedMaxNumberOfItems < 8 ? 8 : calculatedMaxNumberOfItems;
			}
			catch
			{
				return 8;
			}
		}

        #region Validation methods
        /// <summary>
        /// This function validates all the values in the controls.  It gets called when this
        /// control loses focus.
        /// Validate dynamic data in static controls if we are
        /// switching to a static state
        /// </summary>
		private void ValidateAll()
		{
			if( comboBoxJoin != null )
				ValidateJoin();

			if( comboBoxIndex != null )
				ValidateIndex();

			if( comboBoxComparison != null )
				ValidateComparison();

			// Each part is validated only if its editor was created, so a row that was never
			// edited leaves the model untouched.
			if( indexControlValue != null )
				ValidateIndexValues();
		}

        /// <summary>
        /// Validate join drop-down selection (AND or OR)
        /// </summary>
		private void ValidateJoin()
		{
			// This is the inverse of FillDynamicControlValues: selected row 0 becomes join value
			// 1, and row 1 becomes 2.
			_queryCondition.JoinOperator = (JoinOperators) (comboBoxJoin.SelectedIndex + 1);
			linkLabelJoin.Text = JoinOperatorText();
		}
        
        /// <summary>
        /// Validate comparison operulator (is, is not, contains, etc...)
        /// </summary>        
        private void ValidateComparison()
		{
			if( _queryCondition.ComparisonIndex.DisplayType == 
                Index.IndexDisplayType.NullDisplayType )
			{
				// We are always going with a comparison operator of Is equal; we may however display
				// Is Checked on the UI.  However we always want to set the comparison value to
				// a logical true when we set a checked on value.
				_queryCondition.ComparisonOperator = ComparisonOperators.Equal;
				_queryCondition.ComparisonValue = DMResources.msgTrue;
			}
			else
			{
				// The selected item is a display string, and the model parses it back into an
				// operator.
				_queryCondition.ComparisonOperatorAsString = 
                    comboBoxComparison.SelectedItem.ToString();
			}

			linkLabelComparison.Text = ComparisonOperatorText();
		}

        /// <summary>
        /// Validate index drop-down, set movement of the movement of the dynamic
        /// value controls
        /// </summary>       
        private void ValidateIndex()
		{
            // Get the index
            Index theIndex = comboBoxIndex.SelectedItem as Index;

            // If we're switching types get rid of the indexControlValue
            // *NOTE: The control has to be created the first time through this
            //        function; the indexControlValue is initialized to null
            //        so this should always be true if we are going to be doing
            //        any resizing when the other calls to the controls are
            //        driven by the settings which are not set yet
			bool changedTypes =
                (theIndex != null) && (theIndex.Id != _queryCondition.ComparisonIndex.Id);

            // Re-create the controls if we have changed types
			if (changedTypes)
			{
                // Update the index
                _queryCondition.SetComparisonIndex(theIndex.Id);

                // We need to re-populate the combo box of operators
                // since its content changes according to the fact that
                // some operators are only valid on certain indices
                PopulateComparisonOperatorCombo();

                // Now do the redraw with a new control
                CreateValueControl();

				// Reset the Z order because we made a change at run-time
				SetZOrder();
			
				// Sync up the data
				FillControlValues();
			}
		}

		private void ValidateIndexValues()
		{
            // If the index type is of type text we need to determine if
            // the user has embedded spaces to create virtual "and" operators
            if (_queryCondition.ComparisonIndex.Id == "CP_DM_TEXT")
            {
                // For the free-text index, the typed value is rewritten through
                // ParseIntoCypressKeywords before it is stored.
                indexControlValue.Value = 
                    QueryCondition.ParseIntoCypressKeywords(indexControlValue.Value);
            }

            // First check to see if we have a one-off exception for when
            // we have a nul index
			if (_queryCondition.ComparisonIndex.DisplayType == 
                Index.IndexDisplayType.NullDisplayType)
			{
				_queryCondition.ComparisonValue = DMResources.msgTrue;	
			}
            // Determine if the user has selected the value "Any" from the list
            else if (string.Compare(indexControlValue.Value, 
                DMResources.msgAny, true,
                System.Threading.Thread.CurrentThread.CurrentCulture) == 0)
			{
                // Set the value to string.empty because the engine can handle a condition
                // that compares to nothing logically
                _queryCondition.ComparisonValue = string.Empty;
			}
			else
			{
                // Set the value represented by the control  
                // to comparison value 
                _queryCondition.ComparisonValue = indexControlValue.Value;
            }
            
            // No matter what, update the label representing the index value
			linkLabelValue.Text = ComparisonValueText();
        }
        #endregion
        #endregion

        #region Static controls event handlers

        /// <summary>
        /// Everytime the context menu pops up enable or disable the parenthesis items
        /// as necessary and highlight this condition
        /// </summary>
		private void ContextMenu_Popup(object sender, System.EventArgs e)
		{
			// enable/disable the left parends
            this.contextMenu.MenuItems[4].Enabled =
                _queryCondition.NumLeftParends < QueryCondition.MaximumParenthesesAllowed;

            // These indices depend on the order items are added in InitializeContextMenu: 0
            // Remove, 1 Add, 2 Clear, 3 dash, 4 add left, 5 remove left, 6 add right, 7 remove
            // right. Inserting or reordering a menu item there means shifting these numbers too.
            this.contextMenu.MenuItems[5].Enabled = _queryCondition.NumLeftParends > 0;

			// enable/disable the right parends
            this.contextMenu.MenuItems[6].Enabled =
                _queryCondition.NumRightParends < QueryCondition.MaximumParenthesesAllowed;

            this.contextMenu.MenuItems[7].Enabled = _queryCondition.NumRightParends > 0;

			// Only one row is highlighted at a time, so any earlier highlight is removed before
			// this one is set.
			QueryDesignPanel.RemoveExistingHighlight();
			SetState( ConditionState.StaticHighlighted );
		}

		/// <summary>
		/// The panel is given both this control and the condition's position in the query.
		/// </summary>
		private void Remove_ContextMenuClick(object sender, System.EventArgs e)
		{
			QueryDesignPanel.RemoveCondition( this, GetQuery().IndexOfCondition( _queryCondition ) );
		}

		private void Add_ContextMenuClick(object sender, System.EventArgs e)
		{
			// Returning to Static first validates and saves any edits in progress before the panel
			// adds a row.
			SetState( ConditionState.Static );
			QueryDesignPanel.AddNewCondition();
		}

		private void Clear_ContextMenuClick(object sender, System.EventArgs e)
		{
			// Edits in progress are saved before every condition is cleared.
			SetState( ConditionState.Static );
			QueryDesignPanel.ClearAllConditions();
		}

		private void AddLeftParend_ContextMenuClick(object sender, System.EventArgs e)
		{
			// The Popup handler disables this item once the count reaches
			// MaximumParenthesesAllowed, so the count only grows through this menu while it is
			// below that limit.
			_queryCondition.NumLeftParends += 1;
			SetState( ConditionState.Static );
			FillControlValues();
		}

		private void RemoveLeftParend_ContextMenuClick(object sender, System.EventArgs e)
		{
			// The Popup handler disables this item at zero, so the count does not go negative
			// through this menu.
			_queryCondition.NumLeftParends -= 1;
			SetState( ConditionState.Static );
			FillControlValues();
		}

		private void AddRightParend_ContextMenuClick(object sender, System.EventArgs e)
		{
			_queryCondition.NumRightParends += 1;
			SetState( ConditionState.Static );
			FillControlValues();
		}

		private void RemoveRightParend_ContextMenuClick(object sender, System.EventArgs e)
		{
			// Enabled only while NumRightParends is greater than zero; see the Popup handler.
			_queryCondition.NumRightParends -= 1;
			SetState( ConditionState.Static );
			FillControlValues();
		}

		private void QueryConditionControl_Click(object sender, System.EventArgs e)
		{
			if( CurrentState == ConditionState.Dynamic )
			{
				// the paradigm is that when any dynamic control loses focuse, it
				// passes to the ui which validation must make changes to the
				// static controls.  So focus the ui, make it validate, then remove
				// focus from the ui.
				QueryDesignPanel.Focus();
			}

			QueryDesignPanel.DeactivateCurrentCondition();
			QueryDesignPanel.RemoveExistingHighlight();
		}
        #endregion

        #region Dynamic Control Event Handlers

        /// <summary>
        /// We determined that the static control's event handler is being invoked
        /// because of the hand off from the dnyamic controls to the static controls
        /// that means we will see this event invoked twice but it is designed this
        /// way so we can handle the QueryConditionControl_Click event
		/// </summary>
        /// <param name="sender">Object that sent the validation event</param>
        /// <param name="e">Event arguments</param>
		internal void QueryConditionControl_Validated(object sender, System.EventArgs e)
		{
			// Validated also fires when focus is handed from the editors back to the row.
			// Validation only runs while the editors are live, and repeating it does no harm.
			if( CurrentState == ConditionState.Dynamic )
			{
                // Invoke the validation routines so our UI is in sync
                // with our join, index, comparison operator, index value
				ValidateAll();
			}
		}

		private void ComboBoxJoin_ChangeCommited(object sender, System.EventArgs e)
		{
			ValidateJoin();
		}

        private void ComboBoxIndex_ChangeCommited(object sender, System.EventArgs e)
		{
            // Set the enabled state for the index ctrls
           indexControlValue.InnerControl.Enabled = true;
		    ValidateIndex();
		}

		private void ComboBoxComparison_ChangeCommited(object sender, System.EventArgs e)
		{
			ValidateComparison();
		}

		private void IndexControlValue_Validated(object sender, System.EventArgs e)
		{
			ValidateIndexValues();
		}

        private void ComboBoxIndex_Validated(object sender, System.EventArgs e)
        {
            // Set the enabled state for the index ctrls
            indexControlValue.InnerControl.Enabled = true;
            ValidateIndex();
        }

		private void comboBoxIndex_DropDown(object sender, System.EventArgs e)
		{
			// Reset the drop-down count; yes, these get reset each time you click, which stinks.
			ComboBox cb = sender as ComboBox;
			if (cb != null)
			{
				// MaxDropDownItems is recalculated on every drop-down, so the count follows the
				// current form height.
				cb.MaxDropDownItems = CalculateMaxNumberOfItemsToDisplayInDropdown(cb);
			}
		}

		private void comboBoxIndex_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Finally we need to validate that the control was changed through the UI and not
			// through some weird behind the scenes magic that the UI did for some reason.
			if (comboBoxIndex.DroppedDown)
				indexControlValue.InnerControl.Enabled = false;
		}

		#endregion

        private void buttonAdv1_Click(object sender, System.EventArgs e)
        {
            // Any other active condition is deactivated first, and then this row switches to its
            // editors.
            if (CurrentState != ConditionState.Dynamic)
            {
                QueryDesignPanel.DeactivateCurrentCondition();
                CurrentState = ConditionState.Dynamic;
            }
        }
		
	}
}
