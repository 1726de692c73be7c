/*
 * A dialog for choosing recipients: items move between an operator list view and a recipient list
 * view, and the recipients can be reordered. Select moves the first selected operator to the end
 * of the recipient list, and Remove moves the first selected recipient back to the end of the
 * operator list. Up and Down shift the selected recipient by one place. OK and Cancel close the
 * dialog through their DialogResult values, and the operator list starts with three fixed items.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VelraZo.DMPresentation
{
    public class AddRecipientDlg : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button selectBtn;
        private System.Windows.Forms.Button RemoveBtn;
        private System.Windows.Forms.Button upBtn;
        private System.Windows.Forms.Button DownBtn;
        private System.Windows.Forms.Button OkBtn;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Label operatorLbl;
        private System.Windows.Forms.Label recipientLbl;
        private System.Windows.Forms.Label commentLbl;

        public ArrayList recipList = new ArrayList();

        private System.Windows.Forms.ListView OperatorLview;
        private System.Windows.Forms.ListView recipientLview;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;


        public AddRecipientDlg()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Remove, Up and Down start disabled. The selection-change handlers enable them and
            // nothing here disables them again, so each click handler checks for a selection
            // itself.
            EnableControls(false);
        }

        private void EnableControls(bool bEnable)
        {
            RemoveBtn.Enabled = bEnable;
            upBtn.Enabled = bEnable;
            DownBtn.Enabled = bEnable;
        }

        private void RecipientLst_SelectedIndexChanged(object sender, EventArgs e)
        {
            //check that we have at least one recipient
            if (recipientLview.Items.Count > 0)
            {
                EnableControls(true);
            }
        }

        private void OnOperatorListSelIdxChanged(object sender, EventArgs e)
        {
        }

        private void OnSelectBtnClicked(object sender, EventArgs e)
        {
            ListViewItem item = new ListViewItem();

            //at least one item should be selected for this event to be
            //run.
            if (OperatorLview.SelectedItems.Count > 0)
            {
                // Only the first selected index is used, so when several operators are selected,
                // one moves per click.
                int selIdx = this.OperatorLview.SelectedIndices[0];

                //get the ListItem
                item = OperatorLview.Items[selIdx];
                //remove the item from the list
                OperatorLview.Items.RemoveAt(selIdx);
                //add it to the recipient list
                recipientLview.Items.Add(item);
            }
        }

        private void RemoveBtn_Click(object sender, EventArgs e)
        {
            ListViewItem item = new ListViewItem();

            if (recipientLview.SelectedItems.Count > 0)
            {
                int selIdx = this.recipientLview.SelectedIndices[0];

                // The same ownership rule applies here: the item leaves the recipient list before
                // it joins the operator list.
                item = recipientLview.SelectedItems[0];

                //remove it from the recipient list
                recipientLview.Items.Remove(item);
                //add it back to the operator list
                OperatorLview.Items.Add(item);
            }
        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shifts the first selected item one place toward the end. For example, with A,B,C and B
        /// selected at index 1, removing B leaves A,C, and inserting it at index 2 gives A,C,B.
        /// </summary>
        private static void MoveListItemDown(ListView list)
        {
            if (list.SelectedIndices.Count > 0)
            {
                int iSelected = list.SelectedIndices[0];
                // The last item has no place below it, so the list is left unchanged.
                if (iSelected >= list.Items.Count - 1)
                {
                    return;
                }
                ListViewItem item = list.SelectedItems[0];
                list.Items.Remove(item);
                list.Items.Insert(iSelected + 1, item);
            }
        }

        /// <summary>
        /// Shifts the first selected item one place toward the start. For example, with A,B,C and B
        /// selected at index 1, inserting it at index 0 gives B,A,C.
        /// </summary>
        private static void MoveListItemUp(ListView list)
        {
            if (list.SelectedIndices.Count > 0)
            {
                int iSelected = list.SelectedIndices[0];
                // The item at index 0 is already first, so nothing moves.
                if (iSelected <= 0)
                {
                    return;
                }
                ListViewItem item = list.SelectedItems[0];
                list.Items.Remove(item);
                list.Items.Insert(iSelected - 1, item);
            }
        }

        private void OnDMOperatorLVSelectIndexChg(object sender, System.EventArgs e)
        {
            // A selection in the operator list also enables the recipient buttons, and their
            // handlers do nothing while no recipient is selected.
            EnableControls(true);
        }

        private void OnRecipientLVSelectIdxChg(object sender, System.EventArgs e)
        {
            EnableControls(true);
        }

        private void OnMoveUpBtnClick(object sender, EventArgs e)
        {
            MoveListItemUp(recipientLview);
        }

        private void OnMoveItemsDown(object sender, EventArgs e)
        {
            MoveListItemDown(recipientLview);
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null and only the base
            // disposal runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                (new System.ComponentModel.ComponentResourceManager(typeof (AddRecipientDlg)));
            ListViewItem operatorItem1 = new ListViewItem("operator1");
            ListViewItem operatorItem2 = new ListViewItem("operator2");
            ListViewItem operatorItem3 = new ListViewItem("operator3");
            this.OkBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.operatorLbl = new System.Windows.Forms.Label();
            this.recipientLbl = new System.Windows.Forms.Label();
            this.commentLbl = new System.Windows.Forms.Label();
            this.DownBtn = new System.Windows.Forms.Button();
            this.upBtn = new System.Windows.Forms.Button();
            this.RemoveBtn = new System.Windows.Forms.Button();
            this.selectBtn = new System.Windows.Forms.Button();
            this.OperatorLview = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.recipientLview = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            //
            // OkBtn
            //
            this.OkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkBtn.Location = new System.Drawing.Point(454, 295);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Size = new System.Drawing.Size(75, 23);
            this.OkBtn.TabIndex = 6;
            this.OkBtn.Text = "Ok";
            this.OkBtn.UseVisualStyleBackColor = true;
            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
            //
            // CancelBtn
            //
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(558, 295);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(74, 23);
            this.CancelBtn.TabIndex = 7;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            //
            // operatorLbl
            //
            this.operatorLbl.AutoSize = true;
            this.operatorLbl.Location = new System.Drawing.Point(39, 98);
            this.operatorLbl.Name = "operatorLbl";
            this.operatorLbl.Size = new System.Drawing.Size(187, 13);
            this.operatorLbl.TabIndex = 8;
            this.operatorLbl.Text = "Document Managemement Operators:";
            //
            // recipientLbl
            //
            this.recipientLbl.AutoSize = true;
            this.recipientLbl.Location = new System.Drawing.Point(357, 98);
            this.recipientLbl.Name = "recipientLbl";
            this.recipientLbl.Size = new System.Drawing.Size(60, 13);
            this.recipientLbl.TabIndex = 9;
            this.recipientLbl.Text = "Recipients:";
            //
            // commentLbl
            //
            this.commentLbl.AutoSize = true;
            this.commentLbl.Location = new System.Drawing.Point(39, 43);
            this.commentLbl.Name = "commentLbl";
            this.commentLbl.Size = new System.Drawing.Size(490, 13);
            this.commentLbl.TabIndex = 10;
            this.commentLbl.Text =
                "Please select the recipients for the workflow from the following list of Document Management operators";
            //
            // DownBtn
            //
            this.DownBtn.BackColor = System.Drawing.SystemColors.Window;
            this.DownBtn.Image = ((System.Drawing.Image) (resources.GetObject("DownBtn.Image")));
            this.DownBtn.Location = new System.Drawing.Point(558, 199);
            this.DownBtn.Name = "DownBtn";
            this.DownBtn.Size = new System.Drawing.Size(75, 23);
            this.DownBtn.TabIndex = 5;
            this.DownBtn.UseVisualStyleBackColor = false;
            this.DownBtn.Click += new System.EventHandler(this.OnMoveItemsDown);
            //
            // upBtn
            //
            this.upBtn.BackColor = System.Drawing.SystemColors.Window;
            this.upBtn.Image = ((System.Drawing.Image) (resources.GetObject("upBtn.Image")));
            this.upBtn.Location = new System.Drawing.Point(558, 143);
            this.upBtn.Name = "upBtn";
            this.upBtn.Size = new System.Drawing.Size(75, 23);
            this.upBtn.TabIndex = 4;
            this.upBtn.UseVisualStyleBackColor = false;
            this.upBtn.Click += new System.EventHandler(this.OnMoveUpBtnClick);
            //
            // RemoveBtn
            //
            this.RemoveBtn.BackColor = System.Drawing.SystemColors.Window;
            this.RemoveBtn.Location = new System.Drawing.Point(253, 199);
            this.RemoveBtn.Name = "RemoveBtn";
            this.RemoveBtn.Size = new System.Drawing.Size(84, 23);
            this.RemoveBtn.TabIndex = 3;
            this.RemoveBtn.Text = "<< Remove ";
            this.RemoveBtn.UseVisualStyleBackColor = false;
            this.RemoveBtn.Click += new System.EventHandler(this.RemoveBtn_Click);
            //
            // selectBtn
            //
            this.selectBtn.BackColor = System.Drawing.SystemColors.Window;
            this.selectBtn.Location = new System.Drawing.Point(253, 143);
            this.selectBtn.Name = "selectBtn";
            this.selectBtn.Size = new System.Drawing.Size(84, 23);
            this.selectBtn.TabIndex = 2;
            this.selectBtn.Text = "Select >>";
            this.selectBtn.UseVisualStyleBackColor = false;
            this.selectBtn.Click += new System.EventHandler(this.OnSelectBtnClicked);
            //
            // OperatorLview
            //
            this.OperatorLview.Alignment = System.Windows.Forms.ListViewAlignment.Default;
            this.OperatorLview.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
                {
                    this.columnHeader1
                });
            this.OperatorLview.FullRowSelect = true;
            this.OperatorLview.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.OperatorLview.Items.AddRange(new ListViewItem[] {operatorItem1, operatorItem2, operatorItem3});
            this.OperatorLview.Location = new System.Drawing.Point(42, 127);
            this.OperatorLview.Name = "OperatorLview";
            this.OperatorLview.Size = new System.Drawing.Size(184, 132);
            this.OperatorLview.TabIndex = 11;
            this.OperatorLview.UseCompatibleStateImageBehavior = false;
            this.OperatorLview.View = System.Windows.Forms.View.Details;
            this.OperatorLview.SelectedIndexChanged += new System.EventHandler(this.OnDMOperatorLVSelectIndexChg);
            //
            // columnHeader1
            //
            this.columnHeader1.Text = global::VelraZo.DMPresentation.Resources.DMResources.msgEmpty;
            this.columnHeader1.Width = 160;
            //
            // recipientLview
            //
            this.recipientLview.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
                {
                    this.columnHeader2
                });
            this.recipientLview.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.recipientLview.Location = new System.Drawing.Point(360, 129);
            this.recipientLview.Name = "recipientLview";
            this.recipientLview.Size = new System.Drawing.Size(152, 130);
            this.recipientLview.TabIndex = 12;
            this.recipientLview.UseCompatibleStateImageBehavior = false;
            this.recipientLview.View = System.Windows.Forms.View.Details;
            this.recipientLview.SelectedIndexChanged += new System.EventHandler(this.OnRecipientLVSelectIdxChg);
            //
            // AddRecipientDlg
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(645, 351);
            this.Controls.Add(this.recipientLview);
            this.Controls.Add(this.OperatorLview);
            this.Controls.Add(this.commentLbl);
            this.Controls.Add(this.recipientLbl);
            this.Controls.Add(this.operatorLbl);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.DownBtn);
            this.Controls.Add(this.upBtn);
            this.Controls.Add(this.RemoveBtn);
            this.Controls.Add(this.selectBtn);
            this.Name = "AddRecipientDlg";
            this.Text = "Add Recipients";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
