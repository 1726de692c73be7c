/*
 * Asks for the name of one table to repair, plus an optional ignore-timestamp flag, and builds
 * option strings from them. OK stays disabled until the table box has text. The Closing handler
 * adds the options on every close, so the caller must check DialogResult before using Options.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.ServiceProcess;
using System.Windows;

namespace DocuVaultMaintain
{
	/// <summary>
	/// Get user options before performing repair of individual table.
	/// </summary>
	public class RepairTableChoiceForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox grpEnterTable;
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// Holds a "-repair_table" entry and, if the box is ticked, a separate timestamp entry.
		/// </summary>
		private StringCollection _options = new StringCollection();
		private System.Windows.Forms.CheckBox chkIgnoreFileTime;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.TextBox txtTable;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RepairTableChoiceForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.grpEnterTable = new System.Windows.Forms.GroupBox();
			this.txtTable = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.chkIgnoreFileTime = new System.Windows.Forms.CheckBox();
			this.button2 = new System.Windows.Forms.Button();
			this.grpEnterTable.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpEnterTable
			// 
			this.grpEnterTable.Controls.Add(this.txtTable);
			this.grpEnterTable.Location = new System.Drawing.Point(8, 8);
			this.grpEnterTable.Name = "grpEnterTable";
			this.grpEnterTable.Size = new System.Drawing.Size(232, 72);
			this.grpEnterTable.TabIndex = 0;
			this.grpEnterTable.TabStop = false;
			this.grpEnterTable.Text = Resources.DVMaintain.grpEnterTable;
			// 
			// txtTable
			// 
			this.txtTable.Location = new System.Drawing.Point(8, 24);
			this.txtTable.Name = "txtTable";
			this.txtTable.Size = new System.Drawing.Size(200, 20);
			this.txtTable.TabIndex = 0;
			this.txtTable.TextChanged += new EventHandler(this.textBox1_TextChanged);
			// 
			// button1
			// 
			this.button1.Enabled = false;
			this.button1.Location = new System.Drawing.Point(248, 24);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = Resources.DVMaintain.btnOkText;
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// chkIgnoreFileTime
			// 
			this.chkIgnoreFileTime.Location = new System.Drawing.Point(16, 96);
			this.chkIgnoreFileTime.Name = "chkIgnoreFileTime";
			this.chkIgnoreFileTime.Size = new System.Drawing.Size(288, 24);
			this.chkIgnoreFileTime.TabIndex = 2;
			this.chkIgnoreFileTime.Text = Resources.DVMaintain.chkIgnoreFileStampDuringRepair;
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(248, 56);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 3;
			this.button2.Text = Resources.DVMaintain.btnCancelText;
			this.button2.Click += new EventHandler(this.button2_Click);
			// 
			// RepairTableChoiceForm
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(344, 136);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.chkIgnoreFileTime);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.grpEnterTable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "RepairTableChoiceForm";
			this.ShowInTaskbar = false;
			this.Text = Resources.DVMaintain.formRepairTable;
			this.Closing += new CancelEventHandler(this.RepairTableChoiceForm_Closing);
			this.grpEnterTable.ResumeLayout(false);
			this.grpEnterTable.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		public StringCollection Options
		{
			get
			{
				return _options;
			}
		}
		/// <summary>
		/// Also runs on Cancel, so with an empty box the entry is "-repair_table " with a trailing
		/// space.
		/// </summary>
		private void RepairTableChoiceForm_Closing(object sender, CancelEventArgs e)
		{
			_options.Add("-repair_table " + txtTable.Text);
			// Kept as a separate entry rather than added to the table entry.
			if(chkIgnoreFileTime.Checked)
			{
				_options.Add(" ignore_timestamp");
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Any text counts, including spaces only, so "  " enables OK.
		/// </summary>
		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			button1.Enabled = txtTable.Text.Length > 0;
		}
	}
}
