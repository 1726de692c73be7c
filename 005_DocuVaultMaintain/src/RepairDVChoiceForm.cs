/*
 * Collects the user's choice of a full repair, a repair of all database tables or of the page
 * index only, plus an optional ignore-timestamp flag, and turns them into command-line option
 * strings. The strings are built in the Closing handler, so the caller reads Options after the
 * dialog closes and checks DialogResult to tell OK from Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;

namespace DocuVaultMaintain
{
	/// <summary>
	/// Gets user options before performing repair of docuvault installation
	/// </summary>

	public class RepairDVChoiceForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox grpRepairType;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.RadioButton radRepairAllDbTables;
		private System.Windows.Forms.RadioButton radRepairPageIndex;
		private System.Windows.Forms.RadioButton radRepairAll;
		private System.Windows.Forms.CheckBox chkIgnoreFileStamp;
		private System.Windows.Forms.Button button2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Filled only by the Closing handler, with one repair entry and at most one timestamp
		/// entry per close.
		/// </summary>
		private StringCollection _options = new StringCollection();
	
	
		public RepairDVChoiceForm()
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
				if( components != null )
					components.Dispose();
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
			this.grpRepairType = new System.Windows.Forms.GroupBox();
			this.radRepairAll = new System.Windows.Forms.RadioButton();
			this.radRepairPageIndex = new System.Windows.Forms.RadioButton();
			this.radRepairAllDbTables = new System.Windows.Forms.RadioButton();
			this.button1 = new System.Windows.Forms.Button();
			this.chkIgnoreFileStamp = new System.Windows.Forms.CheckBox();
			this.button2 = new System.Windows.Forms.Button();
			this.grpRepairType.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpRepairType
			// 
			this.grpRepairType.Controls.Add(this.radRepairAll);
			this.grpRepairType.Controls.Add(this.radRepairPageIndex);
			this.grpRepairType.Controls.Add(this.radRepairAllDbTables);
			this.grpRepairType.Location = new System.Drawing.Point(8, 8);
			this.grpRepairType.Name = "grpRepairType";
			this.grpRepairType.Size = new System.Drawing.Size(232, 104);
			this.grpRepairType.TabIndex = 0;
			this.grpRepairType.TabStop = false;
			this.grpRepairType.Text = Resources.DVMaintain.grpRepairType;
			// 
			// radRepairAll
			// 
			this.radRepairAll.Checked = true;
			this.radRepairAll.Location = new System.Drawing.Point(16, 24);
			this.radRepairAll.Name = "radRepairAll";
			this.radRepairAll.Size = new System.Drawing.Size(184, 24);
			this.radRepairAll.TabIndex = 2;
			this.radRepairAll.TabStop = true;
			this.radRepairAll.Text = Resources.DVMaintain.radioAllRepairOperations;
			// 
			// radRepairPageIndex
			// 
			this.radRepairPageIndex.Location = new System.Drawing.Point(16, 72);
			this.radRepairPageIndex.Name = "radRepairPageIndex";
			this.radRepairPageIndex.Size = new System.Drawing.Size(168, 24);
			this.radRepairPageIndex.TabIndex = 1;
			this.radRepairPageIndex.Text = Resources.DVMaintain.radioRepairPageIndexTableOnly;
			// 
			// radRepairAllDbTables
			// 
			this.radRepairAllDbTables.Location = new System.Drawing.Point(16, 48);
			this.radRepairAllDbTables.Name = "radRepairAllDbTables";
			this.radRepairAllDbTables.Size = new System.Drawing.Size(192, 24);
			this.radRepairAllDbTables.TabIndex = 0;
			this.radRepairAllDbTables.Text = Resources.DVMaintain.radioRepairAllTables;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(248, 56);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = Resources.DVMaintain.btnOkText;
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// chkIgnoreFileStamp
			// 
			this.chkIgnoreFileStamp.Location = new System.Drawing.Point(24, 120);
			this.chkIgnoreFileStamp.Name = "chkIgnoreFileStamp";
			this.chkIgnoreFileStamp.Size = new System.Drawing.Size(288, 24);
			this.chkIgnoreFileStamp.TabIndex = 2;
			this.chkIgnoreFileStamp.Text = Resources.DVMaintain.chkIgnoreFileStampDuringRepair;
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(248, 88);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 3;
			this.button2.Text = Resources.DVMaintain.btnCancelText;
			this.button2.Click += new EventHandler(this.button2_Click);
			// 
			// RepairDVChoiceForm
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(344, 158);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.chkIgnoreFileStamp);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.grpRepairType);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "RepairDVChoiceForm";
			this.ShowInTaskbar = false;
			this.Text = Resources.DVMaintain.formRepairDv;
			this.Closing += new CancelEventHandler(this.RepairDvChoiceForm_Closing);
			this.grpRepairType.ResumeLayout(false);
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
		/// Runs on every close, including Cancel, so Options is filled whatever the dialog result.
		/// </summary>
		private void RepairDvChoiceForm_Closing(object sender, CancelEventArgs e)
		{
			// The checks run in order, and the final else makes the full repair the fallback as
			// well as the preset choice.
			if(radRepairAllDbTables.Checked)
			{
				_options.Add("-repair_dv db_tables");
			}
			else if(radRepairPageIndex.Checked)
			{
				_options.Add("-repair_dv page_inx");
			}
			else
			{
				_options.Add("-repair_dv all");
			}
			if(chkIgnoreFileStamp.Checked)
			{
				// This entry is added on its own and begins with a space.
				_options.Add(" ignore_timestamp");
			}
		}


		private void button1_Click(object sender, EventArgs e)
		{
			// Setting DialogResult before Close lets a modal caller see OK.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

	}
}
