/*
 * Shows a small fixed-size modal dialog that asks for the name of a new operator group and checks
 * it before the dialog can close with OK. The text box's Validating handler runs three checks in
 * turn: a required-entry check, a duplicate-name query to the owning OperatorGroupsPanel, and the
 * recipient-name character check. If any check fails, focus stays in the box. Cancel, Escape and
 * the form itself do not cause validation, so closing without a name skips all the checks. Callers
 * read NewOperatorGroupName after ShowDialog returns.
 */
#region Using Statements

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;

using VelraZo.DMBusiness;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMItems;

#endregion

namespace VelraZo.DMPresentation
{
    public class NewOperatorGroupDlg : System.Windows.Forms.Form
    {
        private TextBox txtGroupName;
        private Label label1;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// Asked during validation whether the name is already taken, so it must be non-null by the
        /// time the text box loses focus.
        /// </summary>
        private OperatorGroupsPanel _parentCtrl;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Returns the raw text box contents, with no trimming; the checks in ValidateGroupName
        /// have already passed if the dialog closed through OK.
        /// </summary>
        public string NewOperatorGroupName
        {
            get { return txtGroupName.Text; }
        }
        /// <summary>
        /// Builds no controls and leaves _parentCtrl null, so it cannot produce a working dialog.
        /// </summary>
        private NewOperatorGroupDlg()
        {

        }

        public NewOperatorGroupDlg(OperatorGroupsPanel parentCtrl)
        {
            _parentCtrl = parentCtrl;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // The form is not yet shown at this point.
            btnOK.Focus();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NewOperatorGroupDlg));
            this.txtGroupName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtGroupName
            // 
            this.txtGroupName.Location = new System.Drawing.Point(80, 16);
            this.txtGroupName.MaxLength = 20;
            this.txtGroupName.Name = "txtGroupName";
            this.txtGroupName.Size = new System.Drawing.Size(176, 20);
            this.txtGroupName.TabIndex = 0;
            this.txtGroupName.Text = DMResources.msgEmpty;
            this.txtGroupName.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidateGroupName);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(-1, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = DMResources.lblNewOpGrpName;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Location = new System.Drawing.Point(96, 48);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = DMResources.cmdNewOpGroupOk;
            // 
            // btnCancel
            // 
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(181, 48);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = DMResources.cmdNewOpGroupCancel;
            // 
            // NewOperatorGroupDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(266, 80);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtGroupName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewOperatorGroupDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = DMResources.dlgNewOpGroup;
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Raises the Form.ProcessDialogKey event to perform security-related handling.
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape is caught here, before base handling, so it sets Cancel and closes the dialog
            // without running Validating; returning true marks the key as consumed.
            if ((int)keyData == (int)Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Setting e.Cancel keeps focus in the text box, which blocks the OK button from closing
        /// the dialog until the name passes.
        /// </summary>
        private void OnValidateGroupName(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.ValidateGroupName() == false)
            {
                this.txtGroupName.Focus();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure ends the method, so a blank name
        /// never reaches the duplicate or character checks.
        /// </summary>
        private bool ValidateGroupName()
        {
            bool retVal = true;
            if (Validations.ValidateRequiredEntry(this.txtGroupName, 
                                                 this.txtGroupName.Text, 
                                                 DMResources.msgGroupWSpace) == false)
            {
                return false;
            }

            string oldName;
            // The out value is shown as the message text, so the panel supplies the wording of the
            // duplicate warning.
            if (this._parentCtrl.GroupNameAlreadyExist(this.txtGroupName.Text, out oldName) == true)
            {
                CommonUIFunctions.DMMessageBox(this.txtGroupName, oldName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }            

            // Runs last, so a name that is both a duplicate and badly formed reports only the
            // duplicate.
            if (CypressRecipientCommon.IsRecipientNameValid(this.txtGroupName.Text) == false)
            {
                CommonUIFunctions.DMMessageBox(this.txtGroupName, 
                DMResources.msgInvalidOperatorOrGroupNameChars, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }

            return retVal;
        }
    }
        
}
