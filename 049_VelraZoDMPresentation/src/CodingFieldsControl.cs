/*
 * A settings-wizard page for editing custom coding fields, which are custom Index entries held in
 * the document manager's index list and document type list. The left list shows each field's
 * description and keeps its id in a second, zero-width column. The right group shows the focused
 * field's display type and, for select lists, its ordered items. The controls' contents are
 * written back to the Index only when focus moves to another field, a new field is created, or the
 * page is hidden. InitReferenceCache must supply both caches before anything loads; until then the
 * loading and selection paths return early.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using RulesBasedRoutingSupport;

using Sage.Diagnostics;
using Sage.UI.Help;

using VelraZo.DMBusiness;
using VelraZo.DMItemLists;
using VelraZo.DMIndex;
using VelraZo.DMPresentation;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMPresentation.Resources;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for CodingFieldsControl.
	/// </summary>
	public class CodingFieldsControl : DMSettingsWizardPanelBase
	{
		#region Constants

		/// <summary>
		/// Prefix passed to GenerateIdFromDescription when a new field's id is built.
		/// </summary>
		private const string BASE_ID = "TS_DM_";
		/// <summary>
		/// Longest coding field name IsValidCodingFieldName accepts: a 20-character name passes and
		/// a 21-character name is rejected.
		/// </summary>
		private const int MAXLEN_CLSFLD = 20;
		/// <summary>
		/// Longest select-list item lstItems_AfterLabelEdit accepts: 239 characters pass and 240
		/// are rejected.
		/// </summary>
		private const int MAX_LIST_ITEM_LENGTH = 239;

		/// <summary>
		/// Passed to RoutingSettingHelperPresentation.Initialize before the routing settings are
		/// read for the workflow-use check.
		/// </summary>
		internal const string SOLVINOR_DEV_ID = "807568A0-5E88-4bfe-B856-C0240513767A"; 
		
		#endregion
		
		#region Private Members
		
		private ColumnHeader			CodingFieldColumn;
		private ContextMenu				_codingFieldMenu;
		private Label					label4;
		private ContextMenu				_itemsMenu;
		private Label					_itemsListLabel;
		private ColumnHeader			columnHeader1;
		private ListView				lstCodeFlds;
		private MenuItem				mnuNewFld;
		private MenuItem				mnuRenameFld;
		private MenuItem				mnuDeleteFld;
		private Button					btnNewFld;
		private ComboBox				cmbType;
		private MenuItem				mnuNewItem;
		private MenuItem				mnuDeleteItem;
		private MenuItem				mnuUpItem;
		private MenuItem				mnuDownItem;
		private GroupBox				grpCodeFlds;
		private Button					btnDeleteItem;
		private Button					btnNewItem;
		private Button					btnDownArrow;
		private ListView				lstItems;
		private Button					btnUpArrow;
		private Button					btnDeleteFld;
		private Button					btnRenameFld;
		private GroupBox				grpAttributes;
		/// <summary>
		/// Id of the field whose attributes the right-hand controls show now. It is the field saved
		/// when focus moves away, and it is empty after a reload so that nothing stale is saved.
		/// </summary>
		private String					_LastClassFldID = "";
		private Sage.UI.Help.HelpProvider	_helpProvider;
		/// <summary>
		/// Converts between the text shown in cmbType and the display-type value stored on an
		/// Index, in both directions.
		/// </summary>
		private ClassificationFieldTypeBuilder	_fldBuilder = null;
		/// <summary>
		/// Both caches stay null until InitReferenceCache runs; every path that reads them checks
		/// the index list first.
		/// </summary>
		private DocumentTypeList		_docTypeListCache = null;
		private IndexList				_indexListCache = null;
		/// <summary>
		/// Column sized to zero width, so SubItems[1] of each row carries the Index id out of
		/// sight.
		/// </summary>
		private ColumnHeader clsID;
		private Label lblType;
		private Label lblHeader;
		/// <summary>
		/// Set by CheckDisableIndexType when the focused field is marked in use; UpdateUI then
		/// disables cmbType so the field's type cannot change.
		/// </summary>
		private bool _SelectedItemInUse = false;
			
		private System.ComponentModel.Container components = null;

		#endregion

		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		public CodingFieldsControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeContextHelp();

			// FillCustomFldType reads the drop-down entries from this builder, but only when
			// InitReferenceCache runs.
			_fldBuilder = new ClassificationFieldTypeBuilder();

		}

		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Takes the document type and index lists from the document manager settings.
		/// </summary>
		/// <param name="dm"></param>
		public void InitReferenceCache(DocumentManager dm)
		{
			ArgumentValidator.ValidateNonNullReference(dm, "dm", "CodingFieldsControl.InitReferenceCache");
			_docTypeListCache = dm.Settings.DocumentTypeList;
			_indexListCache = dm.Settings.IndexList;
			// The type list is filled here rather than in the constructor, so cmbType stays empty
			// until the caches arrive.
			FillCustomFldType();
			// Opened first, the page was shown before it had its cache: it loads now.
			if (Visible)
				LoadClassificationFields();
		}

		/// <summary>
		/// Stores the focused coding field in the cache.
		/// </summary>
		public void UpdateOnExit()
		{
			if (lstCodeFlds.FocusedItem != null)
			{
				// SubItems[1] holds the id, and saving copies the current type, items and name
				// from the controls into that Index.
				UpdateClassificationFldCache(lstCodeFlds.FocusedItem.SubItems[1].Text);
			}
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CodingFieldsControl));
			this.lstCodeFlds = new System.Windows.Forms.ListView();
			this.CodingFieldColumn = new System.Windows.Forms.ColumnHeader();
			this.clsID = new System.Windows.Forms.ColumnHeader();
			this._codingFieldMenu = new System.Windows.Forms.ContextMenu();
			this.mnuNewFld = new System.Windows.Forms.MenuItem();
			this.mnuRenameFld = new System.Windows.Forms.MenuItem();
			this.mnuDeleteFld = new System.Windows.Forms.MenuItem();
			this.btnNewFld = new System.Windows.Forms.Button();
			this.lblType = new System.Windows.Forms.Label();
			this._itemsMenu = new System.Windows.Forms.ContextMenu();
			this.mnuNewItem = new System.Windows.Forms.MenuItem();
			this.mnuDeleteItem = new System.Windows.Forms.MenuItem();
			this.mnuUpItem = new System.Windows.Forms.MenuItem();
			this.mnuDownItem = new System.Windows.Forms.MenuItem();
			this.label4 = new System.Windows.Forms.Label();
			this.lblHeader = new System.Windows.Forms.Label();
			this.grpCodeFlds = new System.Windows.Forms.GroupBox();
			this.btnDeleteFld = new System.Windows.Forms.Button();
			this.btnRenameFld = new System.Windows.Forms.Button();
			this.grpAttributes = new System.Windows.Forms.GroupBox();
			this.btnNewItem = new System.Windows.Forms.Button();
			this.btnDeleteItem = new System.Windows.Forms.Button();
			this.lstItems = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this._itemsListLabel = new System.Windows.Forms.Label();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.btnUpArrow = new System.Windows.Forms.Button();
			this.btnDownArrow = new System.Windows.Forms.Button();
			this.grpCodeFlds.SuspendLayout();
			this.grpAttributes.SuspendLayout();
			this.SuspendLayout();
			// 
			// lstCodeFlds
			// 
			this.lstCodeFlds.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.lstCodeFlds.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.CodingFieldColumn,
																						   this.clsID});
			this.lstCodeFlds.ContextMenu = this._codingFieldMenu;
			this.lstCodeFlds.FullRowSelect = true;
			this.lstCodeFlds.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lstCodeFlds.HideSelection = false;
			this.lstCodeFlds.LabelEdit = true;
			this.lstCodeFlds.LabelWrap = false;
			this.lstCodeFlds.Location = new System.Drawing.Point(16, 28);
			this.lstCodeFlds.MultiSelect = false;
			this.lstCodeFlds.Name = "lstCodeFlds";
			this.lstCodeFlds.Size = new System.Drawing.Size(184, 276);
			this.lstCodeFlds.TabIndex = 0;
			this.lstCodeFlds.View = System.Windows.Forms.View.Details;
			this.lstCodeFlds.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown_lstCodeFlds);
			this.lstCodeFlds.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.OnAfterLabelEdit_ClsFld);
			this.lstCodeFlds.SelectedIndexChanged += new System.EventHandler(this.OnSelectionChanged_ClsFld);
			// 
			// CodingFieldColumn
			// 
			this.CodingFieldColumn.Text = DMResources.colCodingField;
			this.CodingFieldColumn.Width = 200;
			// 
			// clsID
			// 
			this.clsID.Text = DMResources.colCodingFieldId;
			this.clsID.Width = 0;
			// 
			// _codingFieldMenu
			// 
			this._codingFieldMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.mnuNewFld,
																							  this.mnuRenameFld,
																							  this.mnuDeleteFld});
			// 
			// mnuNewFld
			// 
			this.mnuNewFld.Index = 0;
			this.mnuNewFld.Text = DMResources.mnuNewCodingField;
			this.mnuNewFld.Click += new System.EventHandler(this.OnClick_NewClsFld);
			// 
			// mnuRenameFld
			// 
			this.mnuRenameFld.Index = 1;
			this.mnuRenameFld.Text = DMResources.mnuRenameCodingField;
			this.mnuRenameFld.Click += new System.EventHandler(this.OnClick_RenameClsFld);
			// 
			// mnuDeleteFld
			// 
			this.mnuDeleteFld.Index = 2;
			this.mnuDeleteFld.Text = DMResources.mnuDeleteCodingField;
			this.mnuDeleteFld.Click += new System.EventHandler(this.OnClick_DeleteClsFld);
			// 
			// btnNewFld
			// 
			this.btnNewFld.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnNewFld.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNewFld.Location = new System.Drawing.Point(16, 312);
			this.btnNewFld.Name = "btnNewFld";
			this.btnNewFld.Size = new System.Drawing.Size(56, 23);
			this.btnNewFld.TabIndex = 1;
			this.btnNewFld.Text = DMResources.cmdNewCodingField;
			this.btnNewFld.Click += new System.EventHandler(this.OnClick_NewClsFld);
			// 
			// lblType
			// 
			this.lblType.Location = new System.Drawing.Point(24, 25);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(40, 20);
			this.lblType.TabIndex = 1;
			this.lblType.Text = DMResources.lblType;
			this.lblType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _itemsMenu
			// 
			this._itemsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.mnuNewItem,
																						this.mnuDeleteItem,
																						this.mnuUpItem,
																						this.mnuDownItem});
			// 
			// mnuNewItem
			// 
			this.mnuNewItem.Index = 0;
			this.mnuNewItem.Text = DMResources.mnuCodingFieldNewItem;
			this.mnuNewItem.Click += new System.EventHandler(this.OnClick_NewItem);
			// 
			// mnuDeleteItem
			// 
			this.mnuDeleteItem.Index = 1;
			this.mnuDeleteItem.Text = DMResources.mnuCodingFieldDeleteItem;
			this.mnuDeleteItem.Click += new System.EventHandler(this.OnClick_DeleteItem);
			// 
			// mnuUpItem
			// 
			this.mnuUpItem.Index = 2;
			this.mnuUpItem.Text = DMResources.mnuCodingFieldMoveItemUp;
			this.mnuUpItem.Click += new System.EventHandler(this.mnuUpItem_Click);
			// 
			// mnuDownItem
			// 
			this.mnuDownItem.Index = 3;
			this.mnuDownItem.Text = DMResources.mnuCodingFieldMoveItemDown;
			this.mnuDownItem.Click += new System.EventHandler(this.mnuDownItem_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(29, 40);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(416, 23);
			this.label4.TabIndex = 5;
			this.label4.Text = DMResources.lblCreateNewField;
			// 
			// lblHeader
			// 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(568, 40);
			this.lblHeader.TabIndex = 4;
			this.lblHeader.Text = DMResources.lblCustomFieldsHeader;
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// grpCodeFlds
			// 
			this.grpCodeFlds.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.grpCodeFlds.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.btnDeleteFld,
																					  this.btnRenameFld,
																					  this.lstCodeFlds,
																					  this.btnNewFld,
																					  this.grpAttributes});
			this.grpCodeFlds.Location = new System.Drawing.Point(31, 80);
			this.grpCodeFlds.Name = "grpCodeFlds";
			this.grpCodeFlds.Size = new System.Drawing.Size(504, 344);
			this.grpCodeFlds.TabIndex = 0;
			this.grpCodeFlds.TabStop = false;
			this.grpCodeFlds.Text = DMResources.grpCustomClassFields;
			// 
			// btnDeleteFld
			// 
			this.btnDeleteFld.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDeleteFld.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDeleteFld.Location = new System.Drawing.Point(144, 312);
			this.btnDeleteFld.Name = "btnDeleteFld";
			this.btnDeleteFld.Size = new System.Drawing.Size(56, 23);
			this.btnDeleteFld.TabIndex = 3;
			this.btnDeleteFld.Text = DMResources.cmdDeleteCustomField;
			this.btnDeleteFld.Click += new System.EventHandler(this.OnClick_DeleteClsFld);
			// 
			// btnRenameFld
			// 
			this.btnRenameFld.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnRenameFld.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRenameFld.Location = new System.Drawing.Point(80, 312);
			this.btnRenameFld.Name = "btnRenameFld";
			this.btnRenameFld.Size = new System.Drawing.Size(52, 23);
			this.btnRenameFld.TabIndex = 2;
			this.btnRenameFld.Text = DMResources.cmdRenameCustomField;
			this.btnRenameFld.Click += new System.EventHandler(this.OnClick_RenameClsFld);
			// 
			// grpAttributes
			// 
			this.grpAttributes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.grpAttributes.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.btnNewItem,
																						 this.btnDeleteItem,
																						 this.lstItems,
																						 this._itemsListLabel,
																						 this.lblType,
																						 this.cmbType,
																						 this.btnUpArrow,
																						 this.btnDownArrow});
			this.grpAttributes.Location = new System.Drawing.Point(216, 20);
			this.grpAttributes.Name = "grpAttributes";
			this.grpAttributes.Size = new System.Drawing.Size(280, 284);
			this.grpAttributes.TabIndex = 4;
			this.grpAttributes.TabStop = false;
			this.grpAttributes.Text = DMResources.grpCustomFieldAttributes;
			// 
			// btnNewItem
			// 
			this.btnNewItem.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnNewItem.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNewItem.Location = new System.Drawing.Point(72, 252);
			this.btnNewItem.Name = "btnNewItem";
			this.btnNewItem.Size = new System.Drawing.Size(56, 23);
			this.btnNewItem.TabIndex = 4;
			this.btnNewItem.Text = DMResources.cmdCustomFieldNew;
			this.btnNewItem.Click += new System.EventHandler(this.OnClick_NewItem);
			// 
			// btnDeleteItem
			// 
			this.btnDeleteItem.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDeleteItem.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDeleteItem.Location = new System.Drawing.Point(136, 252);
			this.btnDeleteItem.Name = "btnDeleteItem";
			this.btnDeleteItem.Size = new System.Drawing.Size(56, 23);
			this.btnDeleteItem.TabIndex = 5;
			this.btnDeleteItem.Text = DMResources.cmdCustomFieldDelete;
			this.btnDeleteItem.Click += new System.EventHandler(this.OnClick_DeleteItem);
			// 
			// lstItems
			// 
			this.lstItems.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.lstItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeader1});
			this.lstItems.ContextMenu = this._itemsMenu;
			this.lstItems.FullRowSelect = true;
			this.lstItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lstItems.HideSelection = false;
			this.lstItems.LabelWrap = false;
			this.lstItems.Location = new System.Drawing.Point(72, 66);
			this.lstItems.MultiSelect = false;
			this.lstItems.Name = "lstItems";
			this.lstItems.Size = new System.Drawing.Size(168, 176);
			this.lstItems.TabIndex = 1;
			this.lstItems.View = System.Windows.Forms.View.Details;
			this.lstItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown_lstItems);
			this.lstItems.SizeChanged += new System.EventHandler(this.lstItems_SizeChanged);
			this.lstItems.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lstItems_AfterLabelEdit);
			this.lstItems.SelectedIndexChanged += new System.EventHandler(this.lstItems_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Width = 10;
			// 
			// _itemsListLabel
			// 
			this._itemsListLabel.Location = new System.Drawing.Point(8, 58);
			this._itemsListLabel.Name = "_itemsListLabel";
			this._itemsListLabel.Size = new System.Drawing.Size(56, 24);
			this._itemsListLabel.TabIndex = 9;
			this._itemsListLabel.Text = DMResources.lstCustomFieldItems;
			this._itemsListLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmbType
			// 
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType.Location = new System.Drawing.Point(72, 24);
			this.cmbType.Name = "cmbType";
			this.cmbType.Size = new System.Drawing.Size(168, 21);
			this.cmbType.TabIndex = 0;
			this.cmbType.SelectionChangeCommitted += new System.EventHandler(this.cmbType_SelectionChangeCommitted);
			// 
			// btnUpArrow
			// 
			this.btnUpArrow.BackColor = System.Drawing.Color.Transparent;
			this.btnUpArrow.Image = ((System.Drawing.Image)(resources.GetObject("btnUpArrow.Image")));
			this.btnUpArrow.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnUpArrow.Location = new System.Drawing.Point(248, 66);
			this.btnUpArrow.Name = "btnUpArrow";
			this.btnUpArrow.Size = new System.Drawing.Size(24, 24);
			this.btnUpArrow.TabIndex = 2;
			this.btnUpArrow.Click += new System.EventHandler(this.btnUpArrow_Click);
			// 
			// btnDownArrow
			// 
			this.btnDownArrow.BackColor = System.Drawing.Color.Transparent;
			this.btnDownArrow.Image = ((System.Drawing.Image)(resources.GetObject("btnDownArrow.Image")));
			this.btnDownArrow.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnDownArrow.Location = new System.Drawing.Point(248, 96);
			this.btnDownArrow.Name = "btnDownArrow";
			this.btnDownArrow.Size = new System.Drawing.Size(24, 24);
			this.btnDownArrow.TabIndex = 3;
			this.btnDownArrow.Click += new System.EventHandler(this.btnDownArrow_Click);
			// 
			// CodingFieldsControl
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(520, 400);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.grpCodeFlds,
																		  this.label4,
																		  this.lblHeader});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "CodingFieldsControl";
			this.Size = new System.Drawing.Size(568, 464);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.Load += new System.EventHandler(this.CodingFieldsControl_Load);
			this.grpCodeFlds.ResumeLayout(false);
			this.grpAttributes.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region Private Methods

		#region Event Handlers

		/// <summary>
		/// Both the New button and the New menu item land here. The field shown now is saved to the
		/// cache before a new row takes focus (the selection handler saves only when the focus moved).
		/// </summary>
		private void OnClick_NewClsFld(object sender, System.EventArgs e)
		{
			UpdateClassificationFldCache(_LastClassFldID);
			// Processes any focus change not yet handled, so that the right side and
			// _LastClassFldID match the focused row before the new row is added.
			OnSelectionChanged_ClsFld(sender, e);
			// Builds a name from msgNewField with hyphen formatting that no row in lstCodeFlds
			// already uses.
			ListViewItem item = new ListViewItem(StringGenerator.GenerateUniqueListItemName(lstCodeFlds, DMResources.msgNewField, DMResources.msgFormatHyphen));
			// The id column gets the msgEmpty placeholder; OnAfterLabelEdit_ClsFld uses it to
			// recognise a row that has no Index yet.
			lstCodeFlds.Items.Add(item).SubItems.Add(DMResources.msgEmpty);
			item.Focused = true;
			item.EnsureVisible();
			// The label edit that starts here is what creates the Index, in
			// OnAfterLabelEdit_ClsFld.
			item.BeginEdit();
		}
		private void OnClick_RenameClsFld(object sender, System.EventArgs e)
		{
			//sometimes sender is not populated
			if (lstCodeFlds.FocusedItem == null) 
			{
				return;
			}

			// A field used by a routing setting or marked in use shows a message and is not
			// renamed.
			if(InUseMessageDisplayed(DMResources.msgRenamed))
			{
				return;
			}

			lstCodeFlds.FocusedItem.EnsureVisible();
			lstCodeFlds.FocusedItem.BeginEdit();
		}
		private void OnClick_DeleteClsFld(object sender, System.EventArgs e)
		{
			//sometimes sender is not populated
			if (lstCodeFlds.FocusedItem == null) 
			{
				return;
			}

			if(InUseMessageDisplayed(DMResources.msgDeleted))
			{
				return;
			}

			// The position is kept so that focus lands on the row that took the deleted row's
			// place. For example, deleting row 4 of 5 leaves 4 rows, so the index falls back to 3.
			int focusedIndex = lstCodeFlds.FocusedItem.Index;
		
			string message = string.Format(CultureInfo.CurrentCulture, DMResources.msgWarningDeleteClassField, lstCodeFlds.FocusedItem.Text);
			message += DMResources.msgWarningDeleteClassFieldExp;
			DialogResult retVal = CommonUIFunctions.DMMessageBox(lstCodeFlds, message, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			if (retVal == DialogResult.Yes)
			{
				// Removal is by id from both caches, so the document types lose the field as well
				// as the index list.
				_indexListCache.RemoveCustomIndex(lstCodeFlds.FocusedItem.SubItems[1].Text);
				_docTypeListCache.RemoveCustomIndex(lstCodeFlds.FocusedItem.SubItems[1].Text);

				// Rebuilding the list from the cache also clears _LastClassFldID, so the selection
				// events raised below cannot save the deleted field back.
				LoadClassificationFields();
				if (lstCodeFlds.Items.Count > 0)
				{
					if (lstCodeFlds.Items.Count <= focusedIndex)
					{
						focusedIndex = lstCodeFlds.Items.Count - 1;
					}
					lstCodeFlds.Items[focusedIndex].Focused = true;
					lstCodeFlds.Items[focusedIndex].Selected = true;

					lstCodeFlds.FocusedItem.EnsureVisible();
				}
			}
			UpdateUI();
		}
		private void OnAfterLabelEdit_ClsFld(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			bool isValid = true;
			bool newName = true;
			string message = "";

			// WinForms passes a null label when the edit is cancelled or the text is unchanged; a
			// blank label is treated the same way and keeps the old text.
			if (e.Label == null || e.Label.Trim().Length == 0 )
			{
				newName = false;
			}
			else
			{
				// The && stops at the first failing check, so message holds that check's text.
				isValid = IsValidCodingFieldName(e.Label, out message) && IsUniqueCodingFieldName(e.Label, out message);
			}
			
			if (!isValid) 
			{
				CommonUIFunctions.DMMessageBox(lstCodeFlds,message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.CancelEdit = true;
				// Reopening the editor makes the user correct the name instead of leaving an
				// invalid one in place.
				lstCodeFlds.Items[e.Item].BeginEdit();
				return;
			}

			string label = e.Label;

			if (!newName)
			{
				label = lstCodeFlds.Items[e.Item].Text;
				e.CancelEdit = true;
			}
			else
			{
				// The group caption follows the name as it is typed, before the row's own text
				// changes.
				grpAttributes.Text = e.Label + DMResources.charColon;
			}

			// Only a row still holding the placeholder id gets a generated id and a new Index;
			// renaming an existing field changes just the row text, which is saved later.
			if (lstCodeFlds.Items[e.Item].SubItems[1].Text.CompareTo(DMResources.msgEmpty) == 0)
			{
				// The cache entry reads the row's text, which takes the edited label only after this handler.
				lstCodeFlds.Items[e.Item].Text = label;
				lstCodeFlds.Items[e.Item].SubItems[1].Text = _LastClassFldID =  GenerateUniqueClsFldID(label);
				UpdateClassificationFldCache(_LastClassFldID);
			}

			lstCodeFlds.ContextMenu = this._codingFieldMenu;
			UpdateUI();
		}
		private void OnSelectionChanged_ClsFld(object sender, System.EventArgs e)
		{
			// Returns early when there is no cache yet or no focused row, and also when the
			// focused field is already the one shown, since selection events can repeat for the
			// same row.
			if (_indexListCache == null || lstCodeFlds.FocusedItem == null || _LastClassFldID == lstCodeFlds.FocusedItem.SubItems[1].Text)
			{
				return;
			}
			CheckDisableIndexType();
			// The previous field must be saved before the controls are refilled; in the other
			// order, that field would receive the newly focused field's type and items.
			UpdateClassificationFldCache(_LastClassFldID);
			lstCodeFlds.Invalidate();
			PopulateRelatedControls(_indexListCache[lstCodeFlds.FocusedItem.SubItems[1].Text]);
			// Recorded only after the controls show this field, so the next focus change saves it.
			_LastClassFldID = lstCodeFlds.FocusedItem.SubItems[1].Text;
			UpdateUI();
		}

		private void OnKeyDown_lstCodeFlds(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				//start delete sequence
				case Keys.Delete:
					OnClick_DeleteClsFld(lstCodeFlds, new EventArgs());
					break;
				case Keys.F2:
					OnClick_RenameClsFld(lstCodeFlds, new EventArgs());
					break;
			}
		}

		private void CodingFieldsControl_Load(object sender, System.EventArgs e)
		{
			UpdateUI();
		}
		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			// Hiding the page saves the field being edited; showing it rebuilds the list from the
			// cache.
			if (this.Visible == false)
			{
				UpdateOnExit();
			}
			else
			{
				LoadClassificationFields();
				this.ScrollControlIntoView (this.lblHeader);
			}
		}
		private void cmbType_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// Changing the type throws the items away, so switching to a select list always starts
			// with an empty item list.
			lstItems.Items.Clear();
			UpdateUI();
		}
		private void OnClick_NewItem(object sender, System.EventArgs e)
		{
			CreateNewListItem(lstItems);
		}
		private void OnClick_DeleteItem(object sender, System.EventArgs e)
		{
			//sometimes sender is not populated
			if (lstItems.FocusedItem == null) 
			{
				return;
			}

			int focusedIndex = lstItems.FocusedItem.Index;
			
			string message = string.Format(CultureInfo.CurrentCulture, DMResources.msgWarningDeleteListItem, lstItems.FocusedItem.Text);
			DialogResult retVal = CommonUIFunctions.DMMessageBox(lstItems, message, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			if (retVal == DialogResult.Yes)
			{
				// Items live only in the control until the field is saved, so removing the row is
				// all a delete needs to do.
				lstItems.Items[focusedIndex].Remove();
				
				if (lstItems.Items.Count > 0)
				{
					if (lstItems.Items.Count <= focusedIndex)
					{
						focusedIndex = lstItems.Items.Count - 1;
					}
					lstItems.Items[focusedIndex].Focused = true;
					lstItems.Items[focusedIndex].Selected = true;

					lstItems.FocusedItem.EnsureVisible();
				}
			}
			
			UpdateUI();
		}
		private void lstItems_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateUI();
		}
		private void btnUpArrow_Click(object sender, System.EventArgs e)
		{
			MoveListItemUp(lstItems);
		}
		private void btnDownArrow_Click(object sender, System.EventArgs e)
		{
			MoveListItemDown(lstItems);
		}
		private void mnuUpItem_Click(object sender, System.EventArgs e)
		{
			MoveListItemUp(lstItems);
		}
		private void mnuDownItem_Click(object sender, System.EventArgs e)
		{
			MoveListItemDown(lstItems);
		}
		private void lstItems_SizeChanged(object sender, System.EventArgs e)
		{
			// Keeps the single column just narrower than the list, so item text fills the width
			// without a horizontal scroll bar.
			lstItems.Columns[0].Width = lstItems.Width - 10;
		}
		private void lstItems_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			bool isValid = true;
			bool newName = true;
			string newText = e.Label;
			
			if (newText == null || newText.Trim().Length == 0)
			{
				newName = false;
			}
			else
			{
				if (newText.Length > MAX_LIST_ITEM_LENGTH)
				{
					string nameLengthMessage = string.Format(CultureInfo.CurrentCulture, DMResources.msgWarningLengthExceedsMax, (MAX_LIST_ITEM_LENGTH).ToString(System.Threading.Thread.CurrentThread.CurrentCulture));
					CommonUIFunctions.DMMessageBox(lstItems,nameLengthMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
					isValid = false;
				}
				else
				{
					foreach (ListViewItem item in lstItems.Items)
					{
						// Compares case-insensitively under the current culture against each row's
						// current text.
						if (string.Compare(newText, item.Text, true, System.Threading.Thread.CurrentThread.CurrentCulture) == 0)
						{
							string nameDuplicateMessage = string.Format(CultureInfo.CurrentCulture, DMResources.msgWarningItemAlreadyExists, newText);
							CommonUIFunctions.DMMessageBox(lstItems,nameDuplicateMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
							isValid = false;
							break;
						}
					}
				}
			}
			
			if (!isValid) 
			{
				e.CancelEdit = true;
				lstItems.Items[e.Item].BeginEdit();
			}
			else if (!newName)
			{
				// A blank entry is discarded and the item keeps its earlier text.
				e.CancelEdit = true;
			}

			UpdateUI();
		}

		private void OnKeyDown_lstItems(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Delete:
					OnClick_DeleteItem(this.lstItems, new EventArgs());
					break;
			}
		}
		#endregion

		private void CreateNewListItem(ListView list)
		{
			// Builds a name from msgNewItem with parentheses formatting that no item already uses.
			ListViewItem item = new ListViewItem(StringGenerator.GenerateUniqueListItemName(lstItems, DMResources.msgNewItem, DMResources.msgFormatParentheses));
			item.Focused = true;
			list.Items.Add(item);
			// Label editing on lstItems is switched on here, not in the designer settings, so that
			// the new item can be named at once.
			lstItems.LabelEdit = true;

			item.EnsureVisible();
			item.BeginEdit();
		}

		/// <summary>
		/// Removes the selected item and reinserts it one place higher; for example, an item at
		/// index 2 ends up at index 1. UpdateUI disables the up controls when the first item is
		/// selected.
		/// </summary>
		private static void MoveListItemUp(ListView list)
		{
			if (list.SelectedIndices.Count > 0)
			{
				int index = list.SelectedIndices[0];
				ListViewItem item = list.SelectedItems[0];
				list.Items.Remove(item);
				list.Items.Insert(index - 1, item);
			}
		}
		/// <summary>
		/// Mirrors MoveListItemUp one place lower; UpdateUI disables the down controls when the
		/// last item is selected.
		/// </summary>
		private static void MoveListItemDown(ListView list)
		{
			if (list.SelectedIndices.Count > 0)
			{
				int index = list.SelectedIndices[0];
				ListViewItem item = list.SelectedItems[0];
				list.Items.Remove(item);
				list.Items.Insert(index + 1, item);
			}
		}


		private void UpdateUI()
		{
			mnuDeleteFld.Enabled = btnDeleteFld.Enabled = btnRenameFld.Enabled = mnuRenameFld.Enabled = (lstCodeFlds.FocusedItem != null);
			// The type may change only for a focused field that is not marked in use.
			cmbType.Enabled = (lstCodeFlds.FocusedItem != null) && !_SelectedItemInUse;

			bool visible = false;
			
			if (_fldBuilder != null && cmbType.Text != null && cmbType.Text.Length != 0)
			{
				// Converts the shown text to the stored value and parses it as IndexDisplayType.
				// The item controls appear only for SelectList, and an empty combo hides them.
				visible = (Index.IndexDisplayType)Enum.Parse(typeof(Index.IndexDisplayType), _fldBuilder.GetValueFromDisplay(cmbType.Text), false) == Index.IndexDisplayType.SelectList;
			}
			
			lstItems.Visible = btnDeleteItem.Visible = btnNewItem.Visible = _itemsListLabel.Visible = btnUpArrow.Visible = btnDownArrow.Visible = visible;
			btnDeleteItem.Enabled = mnuDeleteItem.Enabled = (lstItems.FocusedItem != null);

			bool upArrowEnabled = false;
			bool downArrowEnabled = false;
			// With 3 items: index 0 enables only down, index 2 enables only up, and index 1
			// enables both. A single item enables neither.
			if (lstItems.SelectedItems.Count > 0)
			{
				if (lstItems.SelectedIndices[0] != 0)
				{
					upArrowEnabled = true;
				}	
				if (lstItems.SelectedIndices[0] != lstItems.Items.Count - 1)
				{
					downArrowEnabled = true;
				}
			}
			btnUpArrow.Enabled = mnuUpItem.Enabled = upArrowEnabled;
			btnDownArrow.Enabled = mnuDownItem.Enabled = downArrowEnabled;

			if(lstCodeFlds.FocusedItem == null)
			{
				//Initialize related controls in the right tab.
				InitializeRelatedControls();
			}

		}

		private string GenerateUniqueClsFldID(string sDescription)
		{
			// Tries the base id first, then appends 1, 2 and so on until the index list has no
			// entry with that id. For example, if X and X1 are taken, the result is X2.
			string id = StringGenerator.GenerateIdFromDescription(BASE_ID, sDescription);
			string generatedName = id;

			int iCounter = 1;
			while (true)
			{
				if (_indexListCache[generatedName] == null)
				{
					break;
				}
				// The counter uses the invariant culture, so the digits in an id never depend on
				// the user's locale.
				generatedName = id + iCounter.ToString(CultureInfo.InvariantCulture);
				iCounter = iCounter + 1;
			}
			id = generatedName;

			return id;
		}

		private void InitializeRelatedControls()
		{
			cmbType.Text = DMResources.cmdCheckText;
			grpAttributes.Text = DMResources.msgEmpty;
			lstItems.Items.Clear(); 
		}

		private void LoadClassificationFields()
		{
			if (_indexListCache == null)
			{
				return;
			}

			// Only custom indexes are listed, each with its id in the hidden second column.
			lstCodeFlds.Items.Clear();
			InitializeRelatedControls();
			foreach (Index index in _indexListCache.CustomIndexes)
			{
				lstCodeFlds.Items.Add(index.Description).SubItems.Add(index.Id);
			}

			// Cleared before the first row is selected, so the selection handler that fires next
			// finds nothing to save and only fills the right side.
			_LastClassFldID = "";

			lstCodeFlds.Focus();
			if (lstCodeFlds.Items.Count > 0)
			{
				lstCodeFlds.Items[0].Focused = true;
				lstCodeFlds.Items[0].Selected = true;
			}
			UpdateUI();
		}
		
		private void UpdateClassificationFldCache(string sClassFldID)
		{
			// Nothing is saved for an empty id, which is the value after a reload, or before the
			// caches are set.
			if (sClassFldID.Trim().Length <= 0 || _indexListCache == null)
			{
				return;
			}

			bool bNew = false;
			Index classFld = _indexListCache[sClassFldID];
			
			if (classFld == null)
			{
				// An id not yet in the index list gets a new Index, which SetIndexInformation adds
				// to both caches.
				classFld = new Index(sClassFldID);
				bNew = true;
			}

			SetIndexInformation(classFld, bNew);
		}
		private void PopulateRelatedControls(Index classFld)
		{
			InitializeRelatedControls();
			if (classFld == null)
			{
				return;
			}

			// Sets the combo from the stored display type; items are loaded only for select-list
			// fields.
			cmbType.Text = _fldBuilder.GetDisplayFromValue(classFld.DisplayTypeDescription);
			if (classFld.DisplayType == Index.IndexDisplayType.SelectList)
			{
				foreach (DisplayItem item in classFld.SelectList)
				{
					lstItems.Items.Add(item.Display);
				}
			}

			grpAttributes.Text = classFld.Description + DMResources.charColon;
		}
		private void SetIndexInformation(Index classFld, bool bNew)
		{
			foreach (ListViewItem lvItem in lstCodeFlds.Items)
			{
				// Finds the row by id, not by name, so a renamed row still maps to its Index.
				if (lvItem.SubItems[1].Text == classFld.Id)
				{
					//Invalid/Empty
					if (lvItem.Text.Trim().Length <= 0)
					{
						return;
					}

					// The description is copied from the row text, which is how a rename reaches
					// the cache.
					classFld.Description = lvItem.Text;
					classFld.DisplayTypeDescription = _fldBuilder.GetValueFromDisplay(cmbType.Text);
					
					//Select List Custom Classification Fields Must have items.
					if (classFld.DisplayType == Index.IndexDisplayType.SelectList)
					{
						// Existing items are replaced, so the Index ends with the list's items in
						// the order shown.
						classFld.SelectList.Clear();

						foreach (ListViewItem lvSubItem in lstItems.Items)
						{
							classFld.AddListItem(new DisplayItem(lvSubItem.Text));
						}
					}
					break;
				}
			}

            if (bNew)
            {
                // A new field is registered in both the index list and the document type list, by
                // id in the latter.
                _indexListCache.AddCustomIndex(classFld);
                _docTypeListCache.AddCustomIndex(classFld.Id);
                
                grpAttributes.Text = classFld.Description + DMResources.charColon;
            }
		}
		
		private void FillCustomFldType()
		{
			StringCollection types = _fldBuilder.DisplayDropDownList;
			// Cleared first so that repeated InitReferenceCache calls do not duplicate entries.
			cmbType.Items.Clear();
			foreach (string type in types)
			{
				cmbType.Items.Add(type);
			}
		}

		private void InitializeContextHelp()
		{
			// Gives controls their own context-help page names; the whole control itself gets an
			// empty page name.
			_helpProvider = new Sage.UI.Help.HelpProvider();
			_helpProvider.FormHelpFile = "tsPath://Help/DMContext.chm";

			_helpProvider.Parent = this.FindForm();
			_helpProvider.SetHelpFile(this, null);
			_helpProvider.SetHelpPage(this, "");

			_helpProvider.SetHelpFile(lstCodeFlds, null);
			_helpProvider.SetHelpPage(lstCodeFlds, "SettingsClassificationFields_ClassificationFieldsListBox.htm");

			_helpProvider.SetHelpFile(_itemsListLabel, null);
			_helpProvider.SetHelpPage(_itemsListLabel, "SettingsClassificationFields_ListItemsBox.htm");

			_helpProvider.SetHelpFile(lstItems, null);
			_helpProvider.SetHelpPage(lstItems, "SettingsClassificationFields_ListItemsBox.htm");

			_helpProvider.SetHelpFile(lblType, null);
			_helpProvider.SetHelpPage(lblType, "SettingsClassificationFields_TypeDropDownBox.htm");

			_helpProvider.SetHelpFile(cmbType, null);
			_helpProvider.SetHelpPage(cmbType, "SettingsClassificationFields_TypeDropDownBox.htm");

			_helpProvider.SetHelpFile(btnNewFld, null);
			_helpProvider.SetHelpPage(btnNewFld, "SettingsClassificationFieldsNewField_NewButton.htm");

			_helpProvider.SetHelpFile(btnDeleteFld, null);
			_helpProvider.SetHelpPage(btnDeleteFld, "SettingsClassificationFields_DeleteButton.htm");

			_helpProvider.SetHelpFile(btnRenameFld, null);
			_helpProvider.SetHelpPage(btnRenameFld, "SettingsClassificationFields_RenameButton.htm");

			_helpProvider.SetHelpFile(btnNewItem, null);
			_helpProvider.SetHelpPage(btnNewItem, "Common_NewButton.htm");

			_helpProvider.SetHelpFile(btnDeleteItem, null);
			_helpProvider.SetHelpPage(btnDeleteItem, "Common_DeleteButton.htm");

			_helpProvider.SetHelpFile(btnUpArrow, null);
			_helpProvider.SetHelpPage(btnUpArrow, "Common_MoveUpSymbol.htm");

			_helpProvider.SetHelpFile(btnDownArrow, null);
			_helpProvider.SetHelpPage(btnDownArrow, "Common_MoveDownSymbol.htm");

			_helpProvider.SetHelpFile(grpAttributes, null);
			_helpProvider.SetHelpPage(grpAttributes, "SettingsClassificationFields_SelectedCustomClassificationFieldGroupBox.htm");

			_helpProvider.SetHelpFile(grpCodeFlds, null);
			_helpProvider.SetHelpPage(grpCodeFlds, "SettingsClassificationFields_CustomClassificationFieldsGroupBox.htm"); 
		}

		private static bool IsValidCodingFieldName(string codingFieldName, out string message)
		{
			bool valid = true;
			message = "";

			// The checks run in order and stop at the first failure: length, allowed characters,
			// leading or trailing space, then double spaces.
			if (codingFieldName.Length > MAXLEN_CLSFLD)
			{
				message = string.Format(CultureInfo.CurrentCulture, DMResources.msgMaxNameExceeded, MAXLEN_CLSFLD);
				valid = false;
			}

			if (valid)
			{
				foreach (char c in codingFieldName)
				{
					// Only letters, digits, spaces and hyphens pass; for example, "Cost_Centre"
					// fails on the underscore.
					if (!Char.IsLetterOrDigit(c) && c.CompareTo(' ') != 0 && c.CompareTo('-') != 0)
					{
						message = string.Format(CultureInfo.CurrentCulture, DMResources.msgFieldInvalidChar, c.ToString());
						valid = false;
						break;
					}
				}
			}

			if (valid)
			{
				if (codingFieldName.StartsWith(DMResources.charSpace) || codingFieldName.EndsWith(DMResources.charSpace))
				{
					message = DMResources.msgFieldCannotEndInSpace;
					valid = false;
				}
			}

			if (valid && codingFieldName.IndexOf(DMResources.symDoubleSpace) != -1)
			{
				message = DMResources.msgFieldCannotHaveConsecSpaces;
				valid = false;
			}

			return valid;
		}

		private bool IsUniqueCodingFieldName(string codingFieldName, out string message)
		{
			bool valid = true;
			message = "";
     
			// Matches other rows case-insensitively under the current culture.
			foreach (ListViewItem item in lstCodeFlds.Items)
			{
				if (string.Compare(codingFieldName, item.Text, true, System.Threading.Thread.CurrentThread.CurrentCulture) == 0)
				{
					// Matching the focused row itself is allowed, so a field can be renamed to a
					// different case of its own name.
					if (lstCodeFlds.FocusedItem == item)
					{
						break;
					}

					message = string.Format(CultureInfo.CurrentCulture, DMResources.msgWarningClassFieldDup, codingFieldName);
					valid = false;
					break;
				}
			}

			if(valid)
			{
				//Someone may have entered a name which is not a duplicate of what is
				//currently in the Listview , but may have left the UI WITHOUT SAVING and COme back later.As a safety measure we will check the cache as well.
				Index index = _indexListCache.FindIndexFromDescription(codingFieldName);

				// Only a match with a non-custom index is rejected here.
				if (index != null && !index.IsCustom)
				{
					message = DMResources.msgWarningClassNameInUse;
					valid = false;
				}
			}

			return valid;
		}

		//If the user selects a coding field which is already in use, then Prevent that item to be edited 
		//as changing the type of an in-use Index may degrade Document Explorer perf.
		private void CheckDisableIndexType()
		{
			// The lookup uses the row's description rather than its id, so it finds the field only
			// while the row text matches the stored description.
			Index index = _indexListCache.FindIndexFromDescription(lstCodeFlds.FocusedItem.Text);
			
			if (index == null)
			{
				_SelectedItemInUse = false;
				return;
			}

			if(index.InDVUse)
			{
				_SelectedItemInUse = true;
			}
			else
			{
				_SelectedItemInUse = false;
			}
		}
		
		# region Get Routing Setting to check if custom classification item in used in Workflow
		///<summary>Get Routing Setting </summary>
		private List<RoutingSettingListData> GetRoutingSetting()
		{
			// A new helper is created and initialised on every call, so each check reads the
			// routing settings afresh.
			RoutingSettingHelperPresentation rulesHlprPresentation = new RoutingSettingHelperPresentation(this);
			rulesHlprPresentation.Initialize(SOLVINOR_DEV_ID);
			return rulesHlprPresentation.GetAllRoutingSettings();
			
		}
		///<summary>Check if item is used in Workflow by comparing coding field with Routing Id </summary>
		private bool IsIndexUsedInWorkflow(Index idx)
		{
			List<RoutingSettingListData> listRout = new List<RoutingSettingListData>();
			listRout = GetRoutingSetting();
			if(listRout.Count > 0)
			{
				foreach(RoutingSettingListData ilist in listRout)
				{
					// A field counts as used by workflow when some routing setting's Threshold
					// equals the field's id; the first match ends the search.
					if(ilist.Threshold.Equals(idx.Id))
						return true;
				}
			}
			return false;
		}

		#endregion
		
		/// <summary>
		/// Returns true when the focused field must not be renamed or deleted, after showing why.
		/// Workflow use is checked first; the in-use flag is checked only when there is no workflow
		/// match. The action text is inserted into the message.
		/// </summary>
		private bool InUseMessageDisplayed(string action)
		{
			bool rValue = false;
			Index index = this._indexListCache.FindIndexFromDescription( lstCodeFlds.FocusedItem.Text );
			// The routing settings are read only when the focused row's description matches an
			// Index.
			if(index != null && IsIndexUsedInWorkflow(index))
			{
				rValue = true;
				string message = string.Format(CultureInfo.CurrentCulture, DMResources.msgIndexUsedInWorkflow, index.Description, action );
				CommonUIFunctions.DMMessageBox(lstCodeFlds,message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else if(index != null && ( index.InDVUse ) )
			{
				rValue = true;
				string message = string.Format(CultureInfo.CurrentCulture, DMResources.msgIdxInUse, index.Description, action );
				CommonUIFunctions.DMMessageBox(lstCodeFlds,message, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			return rValue;
		}
		#endregion //Private Methods
		
	}
}
