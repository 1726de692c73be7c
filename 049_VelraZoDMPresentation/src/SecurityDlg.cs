/*
 * Wraps a SecurityControl with two radio choices and an OK/Cancel pair, and hands the caller the
 * chosen security through properties and the OnOk event. The constructor fixes the object type,
 * hides the radio choices for queues, and starts with the document-type choice disabled. A caller
 * must therefore set AllowSecureByDocType and DocIsInitiallyUsingDocTypeSecurity after
 * construction to offer that choice. Picking the document-type choice disables the security grid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VelraZo.DMItems;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Dialog that sets the security of one document, batch or queue: the operators and roles
    /// with their permissions (SecurityControl), or, for a classified document, the security of
    /// its document type. OK raises OnOk first; a handler that sets Cancel keeps the dialog open.
    /// </summary>
    public class SecurityDlg : Form
    {
        private readonly SecurableObjectType _secType;
        private RadioButton rbDocTypeSecurity;
        private RadioButton rbOwnSecurity;
        private SecurityControl securityControl;
        private Button btnOk;
        private Button btnCancel;

        public event EventHandler<OnOkEventArgs> OnOk;

        public SecurityDlg(SecurableObjectType secType)
        {
            _secType = secType;
            InitializeComponent();
            securityControl.SecurableObjectType = secType;
            // Only documents and batches can follow their document type's security.
            rbDocTypeSecurity.Visible = rbOwnSecurity.Visible = secType != SecurableObjectType.SecurableQueue;
            AllowSecureByDocType = false;
        }

        public string DlgTitle
        {
            get { return Text; }
            set { Text = value; }
        }

        public SecurityItem Security
        {
            get { return securityControl.Security; }
            set { securityControl.Security = value; }
        }

        /// <summary>Whether the "secure by document type" choice may be taken.</summary>
        public bool AllowSecureByDocType
        {
            get { return rbDocTypeSecurity.Enabled; }
            set { rbDocTypeSecurity.Enabled = value; }
        }

        /// <summary>Sets which of the two choices is selected when the dialog opens.</summary>
        public bool DocIsInitiallyUsingDocTypeSecurity
        {
            // This property is write-only. A change to rbDocTypeSecurity raises its CheckedChanged
            // handler, so setting true also disables the grid.
            set
            {
                rbDocTypeSecurity.Checked = value;
                rbOwnSecurity.Checked = !value;
            }
        }

        /// <summary>True when the user chose the security of the document type.</summary>
        public bool SecureUsingDocTypeSecurity
        {
            // Testing Visible makes this false for queues even if rbDocTypeSecurity were checked,
            // so a queue always uses its own settings.
            get { return rbDocTypeSecurity.Visible && rbDocTypeSecurity.Checked; }
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            // Only rbDocTypeSecurity is wired to this handler. Because the two buttons uncheck
            // each other, its event fires whichever one is picked. Example: picking rbOwnSecurity
            // unchecks rbDocTypeSecurity, and the grid is enabled again.
            securityControl.Enabled = !SecureUsingDocTypeSecurity;
        }

        private void OnClick_Ok(object sender, EventArgs e)
        {
            if (OnOk != null)
            {
                // The second argument is true when the dialog's own settings apply, which is the
                // inverse of SecureUsingDocTypeSecurity.
                OnOkEventArgs args = new OnOkEventArgs(Security, !SecureUsingDocTypeSecurity, _secType);
                OnOk(this, args);
                // All subscribers share one args object and run before Cancel is read, so the last
                // subscriber to set it decides.
                if (args.Cancel)
                    return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.rbDocTypeSecurity = new RadioButton();
            this.rbOwnSecurity = new RadioButton();
            this.securityControl = new SecurityControl();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // rbDocTypeSecurity, rbOwnSecurity
            // 
            this.rbDocTypeSecurity.Location = new Point(12, 10);
            this.rbDocTypeSecurity.Name = "rbDocTypeSecurity";
            this.rbDocTypeSecurity.Size = new Size(360, 20);
            this.rbDocTypeSecurity.TabIndex = 0;
            this.rbDocTypeSecurity.Text = "Use the security of the document type";
            this.rbDocTypeSecurity.CheckedChanged += new EventHandler(this.OnCheckedChanged);
            this.rbOwnSecurity.Checked = true;
            this.rbOwnSecurity.Location = new Point(12, 32);
            this.rbOwnSecurity.Name = "rbOwnSecurity";
            this.rbOwnSecurity.Size = new Size(360, 20);
            this.rbOwnSecurity.TabIndex = 1;
            this.rbOwnSecurity.Text = "Use these settings";
            // 
            // securityControl
            // 
            this.securityControl.Location = new Point(12, 58);
            this.securityControl.Name = "securityControl";
            this.securityControl.Size = new Size(354, 228);
            this.securityControl.TabIndex = 2;
            this.securityControl.UserListLabel = "Operators and Roles:";
            // 
            // btnOk, btnCancel
            // 
            this.btnOk.Location = new Point(210, 296);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.OnClick_Ok);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(291, 296);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            // 
            // SecurityDlg
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(380, 330);
            this.Controls.AddRange(new Control[] { this.btnCancel, this.btnOk, this.securityControl, this.rbOwnSecurity, this.rbDocTypeSecurity });
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SecurityDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
