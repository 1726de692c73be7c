/*
 * A modal dialog that lets the user pick one scan mode and turns that pick into an option string
 * in Options. Clicking OK sets DialogResult to OK and closes the form, and ScanChoiceForm_Closing
 * then adds one string for the checked radio button. Cancel, Escape or any other close leaves the
 * result not OK, so nothing is added.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;


namespace DocuVaultMaintain
{
	public class ScanChoiceForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.GroupBox grpScanType;
		private System.Windows.Forms.RadioButton radScanDv;
		private System.Windows.Forms.RadioButton radScanDvUnAttended;
		private System.Windows.Forms.RadioButton radScanDvNoIndexes;
		private System.Windows.Forms.RadioButton radScanDvRecoverDirty;
		private System.Windows.Forms.RadioButton radScanTable;
		private System.Windows.Forms.TextBox txtScanTable;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Only ScanChoiceForm_Closing adds to this, and nothing clears it, so each OK close of the
		/// same instance appends another entry.
		/// </summary>
		private StringCollection _options=new StringCollection();
		public ScanChoiceForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.grpScanType = new System.Windows.Forms.GroupBox();
			this.txtScanTable = new System.Windows.Forms.TextBox();
			this.radScanTable = new System.Windows.Forms.RadioButton();
			this.radScanDvRecoverDirty = new System.Windows.Forms.RadioButton();
			this.radScanDvNoIndexes = new System.Windows.Forms.RadioButton();
			this.radScanDvUnAttended = new System.Windows.Forms.RadioButton();
			this.radScanDv = new System.Windows.Forms.RadioButton();
			this.grpScanType.SuspendLayout();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(256, 136);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = Resources.DVMaintain.btnOkText;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(256, 168);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 3;
			this.button2.Text = Resources.DVMaintain.btnCancelText;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// grpScanType
			// 
			this.grpScanType.Controls.Add(this.txtScanTable);
			this.grpScanType.Controls.Add(this.radScanTable);
			this.grpScanType.Controls.Add(this.radScanDvRecoverDirty);
			this.grpScanType.Controls.Add(this.radScanDvNoIndexes);
			this.grpScanType.Controls.Add(this.radScanDvUnAttended);
			this.grpScanType.Controls.Add(this.radScanDv);
			this.grpScanType.Location = new System.Drawing.Point(16, 16);
			this.grpScanType.Name = "grpScanType";
			this.grpScanType.Size = new System.Drawing.Size(232, 176);
			this.grpScanType.TabIndex = 4;
			this.grpScanType.TabStop = false;
			this.grpScanType.Text = Resources.DVMaintain.grpBoxScanText;
			// 
			// txtScanTable
			// 
			this.txtScanTable.Location = new System.Drawing.Point(40, 136);
			this.txtScanTable.Name = "txtScanTable";
			this.txtScanTable.Size = new System.Drawing.Size(176, 20);
			this.txtScanTable.TabIndex = 5;
			this.txtScanTable.Visible = false;
			// 
			// radScanTable
			// 
			this.radScanTable.Location = new System.Drawing.Point(16, 112);
			this.radScanTable.Name = "radScanTable";
			this.radScanTable.Size = new System.Drawing.Size(136, 24);
			this.radScanTable.TabIndex = 4;
			this.radScanTable.Text = Resources.DVMaintain.scanTableText;
			this.radScanTable.CheckedChanged += new System.EventHandler(this.radioButton5_CheckedChanged);
			// 
			// radScanDvRecoverDirty
			// 
			this.radScanDvRecoverDirty.Location = new System.Drawing.Point(16, 88);
			this.radScanDvRecoverDirty.Name = "radScanDvRecoverDirty";
			this.radScanDvRecoverDirty.Size = new System.Drawing.Size(176, 24);
			this.radScanDvRecoverDirty.TabIndex = 3;
			this.radScanDvRecoverDirty.Text = Resources.DVMaintain.grpBoxDvRecoverDirty;
			// 
			// radScanDvNoIndexes
			// 
			this.radScanDvNoIndexes.Location = new System.Drawing.Point(16, 64);
			this.radScanDvNoIndexes.Name = "radScanDvNoIndexes";
			this.radScanDvNoIndexes.Size = new System.Drawing.Size(168, 24);
			this.radScanDvNoIndexes.TabIndex = 2;
			this.radScanDvNoIndexes.Text = Resources.DVMaintain.scanDvNoIndexes;
			// 
			// radScanDvUnAttended
			// 
			this.radScanDvUnAttended.Location = new System.Drawing.Point(16, 40);
			this.radScanDvUnAttended.Name = "radScanDvUnAttended";
			this.radScanDvUnAttended.Size = new System.Drawing.Size(192, 24);
			this.radScanDvUnAttended.TabIndex = 1;
			this.radScanDvUnAttended.Text = Resources.DVMaintain.scanDvUnattended;
			// 
			// radScanDv
			// 
			this.radScanDv.Checked = true;
			this.radScanDv.Location = new System.Drawing.Point(16, 16);
			this.radScanDv.Name = "radScanDv";
			this.radScanDv.Size = new System.Drawing.Size(104, 24);
			this.radScanDv.TabIndex = 0;
			this.radScanDv.TabStop = true;
			this.radScanDv.Text = Resources.DVMaintain.btnScanDv;
			// 
			// ScanChoiceForm
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(344, 208);
			this.Controls.Add(this.grpScanType);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ScanChoiceForm";
			this.ShowInTaskbar = false;
			this.Text = Resources.DVMaintain.formScanAndValidate;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ScanChoiceForm_Closing);
			this.grpScanType.ResumeLayout(false);
			this.grpScanType.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		public StringCollection Options
		{
			get {return _options;}
		}

		private void ScanChoiceForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The final else covers radScanTable. An empty table name yields "-scan table " with a
			// trailing space.
			if (this.DialogResult==DialogResult.OK)
			{
				if (radScanDv.Checked)
					_options.Add("-scan dv");
				else if (radScanDvUnAttended.Checked)
					_options.Add("-scan dv unattended_scan");
				else if (radScanDvNoIndexes.Checked)
					_options.Add("-scan dv no_index_scan");
				else if (radScanDvRecoverDirty.Checked)
					_options.Add("-scan dv recover_dr_only");
				else
					_options.Add("-scan table "+txtScanTable.Text);
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Must be set before Close so the Closing handler sees OK.
			this.DialogResult=DialogResult.OK;
			Close();
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			this.DialogResult=DialogResult.Cancel;
			Close();
		}

		private void radioButton5_CheckedChanged(object sender, System.EventArgs e)
		{
			// The table-name box is shown only while the table option is selected.
			txtScanTable.Visible=radScanTable.Checked;
		}
	}
}
