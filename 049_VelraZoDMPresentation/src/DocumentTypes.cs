/*
 * Edits the cached document type list of a DocumentManager. InitDocTypeCache must run first: it
 * binds the caches and lists the visible, undeleted types. The fields on the right show the
 * selected type. On every selection change, UpdateOnExit writes the fields back into the previous
 * type before the new one loads, so it must also be called before leaving the page. New creates a
 * type with a unique description and ID and starts renaming it. Rename goes through the label-edit
 * handler, which rejects empty or duplicate descriptions. Delete removes the type from the cache
 * after the user confirms.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMItemLists;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Settings wizard page for the document types: add, rename and delete types, set whether a
    /// type is active and which stamps it uses. Edits go straight into the cached
    /// DocumentTypeList of the business layer; UpdateOnExit takes the pending ones.
    /// </summary>
    public class DocumentTypes : DMSettingsWizardPanelBase
    {
        /// <summary>
        /// Prefix passed to StringGenerator when building the IDs of new types.
        /// </summary>
        private const string BASE_ID = "TS_DM_";

        private Label lblHeader;
        private Label lblSelect;
        private ListView lstDocTypes;
        private ColumnHeader colDocType;
        private ColumnHeader colDocTypeId;
        private Button cmdNew;
        private Button cmdRename;
        private Button cmdDelete;
        private GroupBox grpAttributes;
        private CheckBox chkActive;
        private GroupBox grpStamps;
        private Label lblReceived;
        private TextBox txtReceivedStamp;
        private Label lblClassification;
        private TextBox txtCodingStamp;

        private DocumentTypeList _docTypeListCache;
        private IndexList _indexListCache;
        /// <summary>
        /// The type whose values are on screen; UpdateOnExit writes into it.
        /// </summary>
        private DocumentType _current;

        public DocumentTypes()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Caches the document types of the business layer and lists them.
        /// </summary>
        public void InitDocTypeCache(DocumentManager dm)
        {
            ArgumentValidator.ValidateNonNullReference(dm, "dm", "DocumentTypes.InitDocTypeCache");
            _docTypeListCache = dm.Settings.DocumentTypeList;
            _indexListCache = dm.Settings.IndexList;
            FillDocTypes();
        }

        /// <summary>
        /// Stores the edits of the selected document type in the cache.
        /// </summary>
        public void UpdateOnExit()
        {
            if (_current == null)
                return;
            _current.IsActive = chkActive.Checked;
            // Stamp IDs are stored trimmed.
            _current.ReceivedStampId = txtReceivedStamp.Text.Trim();
            _current.CodingStampId = txtCodingStamp.Text.Trim();
        }

        private void FillDocTypes()
        {
            lstDocTypes.BeginUpdate();
            lstDocTypes.Items.Clear();
            foreach (DocumentType docType in _docTypeListCache.DocTypeCollection)
            {
                // Deleted and hidden types stay in the collection but are not listed, so they
                // cannot be selected or edited here.
                if (docType.IsDeleted || !docType.Visible)
                    continue;
                ListViewItem item = new ListViewItem(docType.Description);
                item.SubItems.Add(docType.DocumentTypeId);
                item.Tag = docType;
                lstDocTypes.Items.Add(item);
            }
            lstDocTypes.EndUpdate();
            if (lstDocTypes.Items.Count > 0)
                lstDocTypes.Items[0].Selected = true;
            // Called directly so the fields are also reset when the list is empty and no selection
            // event fires.
            ShowCurrent();
        }

        private void ShowCurrent()
        {
            // Each item's Tag holds its DocumentType, set when the item was added.
            _current = (lstDocTypes.SelectedItems.Count == 0) ? null : (DocumentType)lstDocTypes.SelectedItems[0].Tag;
            // Types marked ReadOnlyInSettings are shown, but their fields, Rename and Delete are
            // disabled; New stays available.
            bool editable = _current != null && !_current.ReadOnlyInSettings;
            chkActive.Checked = _current != null && _current.IsActive;
            txtReceivedStamp.Text = (_current == null) ? string.Empty : _current.ReceivedStampId;
            txtCodingStamp.Text = (_current == null) ? string.Empty : _current.CodingStampId;
            grpAttributes.Enabled = grpStamps.Enabled = editable;
            cmdRename.Enabled = cmdDelete.Enabled = editable;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateOnExit();
            ShowCurrent();
        }

        private void OnClick_New(object sender, EventArgs e)
        {
            string description = DMResources.msgNewDocType;
            // Numbering starts at 2, so the first new type has no suffix. If the base text and
            // base + " 2" both exist, the loop settles on base + " 3".
            for (int i = 2; _docTypeListCache.FindFromDescription(description) != null; i++)
                description = DMResources.msgNewDocType + " " + i.ToString(System.Globalization.CultureInfo.CurrentCulture);

            string id = StringGenerator.GenerateIdFromDescription(BASE_ID, description);
            string uniqueId = id;
            // Digits are appended from 1 using the invariant culture. If id and id + "1" are both
            // taken, id + "2" is used.
            for (int i = 1; _docTypeListCache.Contains(uniqueId); i++)
                uniqueId = id + i.ToString(System.Globalization.CultureInfo.InvariantCulture);

            DocumentType docType = new DocumentType(uniqueId, _indexListCache);
            docType.Description = description;
            docType.IsActive = true;
            docType.InitializeDefaultIndexes();
            // The type is added to the cache at once, so it is kept even if the following label
            // edit is cancelled.
            _docTypeListCache.DocTypeCollection.Add(docType);

            ListViewItem item = new ListViewItem(description);
            item.SubItems.Add(uniqueId);
            item.Tag = docType;
            lstDocTypes.Items.Add(item);
            item.Selected = true;
            item.EnsureVisible();
            // The label edit on the new item ends in OnAfterLabelEdit, which can still rename it.
            item.BeginEdit();
        }

        private void OnClick_Rename(object sender, EventArgs e)
        {
            if (lstDocTypes.SelectedItems.Count > 0)
                lstDocTypes.SelectedItems[0].BeginEdit();
        }

        private void OnAfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            DocumentType docType = (DocumentType)lstDocTypes.Items[e.Item].Tag;
            // Windows Forms passes a null Label when the user cancels the edit; null and blank
            // text both keep the old label.
            string text = (e.Label == null) ? null : e.Label.Trim();
            if (string.IsNullOrEmpty(text))
            {
                e.CancelEdit = true;
                return;
            }
            DocumentType other = _docTypeListCache.FindFromDescription(text);
            // Comparing with docType lets a type keep its own description without being reported
            // as a duplicate.
            if (other != null && other != docType)
            {
                e.CancelEdit = true;
                CommonUIFunctions.DMMessageBox(this, DMResources.msgWarningDocTypeAlreadyExists, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            docType.Description = text;
        }

        private void OnClick_Delete(object sender, EventArgs e)
        {
            if (_current == null)
                return;
            if (CommonUIFunctions.DMMessageBox(this, DMResources.msgWarningDeleteDocType, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                return;
            // The type is removed from the collection outright, not marked IsDeleted.
            _docTypeListCache.DocTypeCollection.Remove(_current);
            // Cleared before the item is removed, so the selection change caused by the removal
            // does not write the fields into the deleted type through UpdateOnExit.
            _current = null;
            lstDocTypes.Items.Remove(lstDocTypes.SelectedItems[0]);
            if (lstDocTypes.Items.Count > 0)
                lstDocTypes.Items[0].Selected = true;
            ShowCurrent();
        }

        /// <summary>
        /// The ID column has width 0, so each item carries its type ID without showing it;
        /// LabelEdit on the list view is what makes Rename and the edit after New possible.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblHeader = new Label();
            this.lblSelect = new Label();
            this.lstDocTypes = new ListView();
            this.colDocType = new ColumnHeader();
            this.colDocTypeId = new ColumnHeader();
            this.cmdNew = new Button();
            this.cmdRename = new Button();
            this.cmdDelete = new Button();
            this.grpAttributes = new GroupBox();
            this.chkActive = new CheckBox();
            this.grpStamps = new GroupBox();
            this.lblReceived = new Label();
            this.txtReceivedStamp = new TextBox();
            this.lblClassification = new Label();
            this.txtCodingStamp = new TextBox();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = DockStyle.Top;
            this.lblHeader.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new Size(680, 40);
            this.lblHeader.Text = DMResources.lblDocTypesHeader;
            this.lblHeader.TextAlign = ContentAlignment.BottomLeft;
            // 
            // lblSelect
            // 
            this.lblSelect.Location = new Point(16, 48);
            this.lblSelect.Name = "lblSelect";
            this.lblSelect.Size = new Size(320, 16);
            this.lblSelect.Text = DMResources.lblDocTypesSelect;
            // 
            // lstDocTypes
            // 
            this.colDocType.Text = DMResources.colDocTypesDocType;
            this.colDocType.Width = 200;
            this.colDocTypeId.Text = DMResources.colDocTypesDocTypeId;
            this.colDocTypeId.Width = 0;
            this.lstDocTypes.Columns.AddRange(new ColumnHeader[] { this.colDocType, this.colDocTypeId });
            this.lstDocTypes.FullRowSelect = true;
            this.lstDocTypes.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lstDocTypes.HideSelection = false;
            this.lstDocTypes.LabelEdit = true;
            this.lstDocTypes.Location = new Point(16, 68);
            this.lstDocTypes.MultiSelect = false;
            this.lstDocTypes.Name = "lstDocTypes";
            this.lstDocTypes.Size = new Size(240, 260);
            this.lstDocTypes.TabIndex = 0;
            this.lstDocTypes.View = View.Details;
            this.lstDocTypes.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);
            this.lstDocTypes.AfterLabelEdit += new LabelEditEventHandler(this.OnAfterLabelEdit);
            // 
            // cmdNew, cmdRename, cmdDelete
            // 
            this.cmdNew.Location = new Point(16, 336);
            this.cmdNew.Name = "cmdNew";
            this.cmdNew.Size = new Size(75, 23);
            this.cmdNew.TabIndex = 1;
            this.cmdNew.Text = DMResources.cmdDocTypesNew;
            this.cmdNew.Click += new EventHandler(this.OnClick_New);
            this.cmdRename.Location = new Point(98, 336);
            this.cmdRename.Name = "cmdRename";
            this.cmdRename.Size = new Size(75, 23);
            this.cmdRename.TabIndex = 2;
            this.cmdRename.Text = DMResources.cmdDocTypesRename;
            this.cmdRename.Click += new EventHandler(this.OnClick_Rename);
            this.cmdDelete.Location = new Point(180, 336);
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.Size = new Size(75, 23);
            this.cmdDelete.TabIndex = 3;
            this.cmdDelete.Text = DMResources.cmdDocTypesDelete;
            this.cmdDelete.Click += new EventHandler(this.OnClick_Delete);
            // 
            // grpAttributes
            // 
            this.chkActive.Location = new Point(12, 20);
            this.chkActive.Name = "chkActive";
            this.chkActive.Size = new Size(200, 20);
            this.chkActive.Text = DMResources.grpDocTypesText;
            this.grpAttributes.Controls.Add(this.chkActive);
            this.grpAttributes.Location = new Point(276, 68);
            this.grpAttributes.Name = "grpAttributes";
            this.grpAttributes.Size = new Size(300, 52);
            this.grpAttributes.TabIndex = 4;
            this.grpAttributes.Text = DMResources.grpDocTypesAttributesText;
            // 
            // grpStamps
            // 
            this.lblReceived.Location = new Point(12, 24);
            this.lblReceived.Name = "lblReceived";
            this.lblReceived.Size = new Size(110, 16);
            this.lblReceived.Text = DMResources.lblDocTypesDateReceived;
            this.txtReceivedStamp.Location = new Point(128, 20);
            this.txtReceivedStamp.Name = "txtReceivedStamp";
            this.txtReceivedStamp.Size = new Size(156, 20);
            this.lblClassification.Location = new Point(12, 52);
            this.lblClassification.Name = "lblClassification";
            this.lblClassification.Size = new Size(110, 16);
            this.lblClassification.Text = DMResources.lblDocTypesClassification;
            this.txtCodingStamp.Location = new Point(128, 48);
            this.txtCodingStamp.Name = "txtCodingStamp";
            this.txtCodingStamp.Size = new Size(156, 20);
            this.grpStamps.Controls.AddRange(new Control[] { this.lblReceived, this.txtReceivedStamp, this.lblClassification, this.txtCodingStamp });
            this.grpStamps.Location = new Point(276, 128);
            this.grpStamps.Name = "grpStamps";
            this.grpStamps.Size = new Size(300, 80);
            this.grpStamps.TabIndex = 5;
            this.grpStamps.Text = DMResources.grplDocTypesStampsText;
            // 
            // DocumentTypes
            // 
            this.Controls.AddRange(new Control[] { this.grpStamps, this.grpAttributes, this.cmdDelete, this.cmdRename, this.cmdNew, this.lstDocTypes, this.lblSelect, this.lblHeader });
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DocumentTypes";
            this.Size = new Size(680, 380);
            this.ResumeLayout(false);
        }
    }
}
