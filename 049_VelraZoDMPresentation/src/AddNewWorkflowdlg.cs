/*
 * Prompts for a routing list name. OK closes the dialog only when the trimmed name is not empty
 * and matches no Name value in the given table, ignoring case. Otherwise the dialog stays open and
 * focus returns to the text box.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using VelraZo.DMPresentation.Utils;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Asks for the name of a new (or copied) routing list. OK needs a name that is not in the
    /// Name column of the given table of routing lists.
    /// </summary>
    public class AddNewWorkflowdlg : Form
    {
        private readonly DataTable _workflows;
        private Label lblName;
        private TextBox txtName;
        private Button btnOk;
        private Button btnCancel;

        public AddNewWorkflowdlg(string title, string defaultName, DataTable workflows)
        {
            _workflows = workflows;
            InitializeComponent();
            Text = title;
            txtName.Text = defaultName;
        }

        /// <summary>The name entered.</summary>
        public string WorkflowName
        {
            // The text is trimmed on every read, so " Sales " and "Sales" compare the same.
            get { return txtName.Text.Trim(); }
        }

        private void OnClick_Ok(object sender, EventArgs e)
        {
            if (WorkflowName.Length == 0)
            {
                txtName.Focus();
                return;
            }
            // With a null table, only the empty-name check applies.
            if (_workflows != null)
            {
                foreach (DataRow row in _workflows.Rows)
                {
                    // The comparison ignores case, so "sales" clashes with an existing "Sales".
                    if (string.Compare(row["Name"].ToString(), WorkflowName, true) == 0)
                    {
                        CommonUIFunctions.DMMessageBox(this, "A routing list named \"" + WorkflowName + "\" already exists.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        txtName.Focus();
                        return;
                    }
                }
            }
            // This is the only place that sets OK, so pressing Enter through AcceptButton also
            // passes the checks above.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.txtName = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblName.Location = new Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(80, 16);
            this.lblName.Text = "Name:";
            this.txtName.Location = new Point(96, 12);
            this.txtName.MaxLength = 50;
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(232, 20);
            this.txtName.TabIndex = 0;
            this.btnOk.Location = new Point(172, 44);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.OnClick_Ok);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(253, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(340, 78);
            this.Controls.AddRange(new Control[] { this.btnCancel, this.btnOk, this.txtName, this.lblName });
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddNewWorkflowdlg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
