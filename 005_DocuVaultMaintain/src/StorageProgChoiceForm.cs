/*
 * Asks for a number of days and an output target, screen or file, before the StorageProg report is
 * created. It returns them as option strings. Options is filled only when the dialog closes with
 * OK. If File is chosen, a save dialog is shown during closing; cancelling it empties Options and
 * turns the result into Cancel. The caller should read Options only when the result is OK.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Specialized;
namespace DocuVaultMaintain
{
	/// <summary>
	///  Gets user options before creating StorageProg report
	/// </summary>

	public class StorageProgChoiceForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.NumericUpDown updwnNumDays;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.Label lblNumDays;
		private System.Windows.Forms.GroupBox grpOutputLocation;
		private System.Windows.Forms.RadioButton radScreen;
		private System.Windows.Forms.RadioButton radFile;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private StringCollection _options = new StringCollection();
	
		public StorageProgChoiceForm()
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
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.updwnNumDays = new System.Windows.Forms.NumericUpDown();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.lblNumDays = new System.Windows.Forms.Label();
			this.grpOutputLocation = new System.Windows.Forms.GroupBox();
			this.radFile = new System.Windows.Forms.RadioButton();
			this.radScreen = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.updwnNumDays)).BeginInit();
			this.grpOutputLocation.SuspendLayout();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(200, 128);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = Resources.DVMaintain.btnOkText;
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(200, 160);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 1;
			this.button2.Text = Resources.DVMaintain.btnCancelText;
			this.button2.Click += new EventHandler(this.button2_Click);
			// 
			// updwnNumDays
			// 
			this.updwnNumDays.Location = new System.Drawing.Point(120, 24);
			this.updwnNumDays.Minimum = new System.Decimal(new int[] {
			1,
			0,
			0,
			0});
			this.updwnNumDays.Name = "updwnNumDays";
			this.updwnNumDays.Size = new System.Drawing.Size(48, 20);
			this.updwnNumDays.TabIndex = 2;
			this.updwnNumDays.Value = new System.Decimal(new int[] {
			1,
			0,
			0,
			0});
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.FileName = "StorageProg";
			this.saveFileDialog1.Filter = "Excel files|*.csv";
			this.saveFileDialog1.InitialDirectory = ".";
			this.saveFileDialog1.RestoreDirectory = true;
			this.saveFileDialog1.Title = Resources.DVMaintain.saveDlgStorageProg;
			// 
			// lblNumDays
			// 
			this.lblNumDays.Location = new System.Drawing.Point(16, 24);
			this.lblNumDays.Name = "lblNumDays";
			this.lblNumDays.Size = new System.Drawing.Size(88, 23);
			this.lblNumDays.TabIndex = 3;
			this.lblNumDays.Text = Resources.DVMaintain.radioNumDays;
			// 
			// grpOutputLocation
			// 
			this.grpOutputLocation.Controls.Add(this.radFile);
			this.grpOutputLocation.Controls.Add(this.radScreen);
			this.grpOutputLocation.Location = new System.Drawing.Point(16, 64);
			this.grpOutputLocation.Name = "grpOutputLocation";
			this.grpOutputLocation.Size = new System.Drawing.Size(152, 120);
			this.grpOutputLocation.TabIndex = 4;
			this.grpOutputLocation.TabStop = false;
			this.grpOutputLocation.Text = Resources.DVMaintain.radioOutputLocation;
			// 
			// radFile
			// 
			this.radFile.Location = new System.Drawing.Point(16, 64);
			this.radFile.Name = "radFile";
			this.radFile.Size = new System.Drawing.Size(104, 24);
			this.radFile.TabIndex = 1;
			this.radFile.Text = Resources.DVMaintain.btnFileText;
			// 
			// radScreen
			// 
			this.radScreen.Location = new System.Drawing.Point(16, 32);
			this.radScreen.Name = "radScreen";
			this.radScreen.Size = new System.Drawing.Size(104, 24);
			this.radScreen.TabIndex = 0;
			this.radScreen.Text = Resources.DVMaintain.screenText;
			// 
			// StorageProgChoiceForm
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(292, 200);
			this.Controls.Add(this.grpOutputLocation);
			this.Controls.Add(this.lblNumDays);
			this.Controls.Add(this.updwnNumDays);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StorageProgChoiceForm";
			this.Text =  Resources.DVMaintain.formStorageProgChoice;
			this.Closing += new CancelEventHandler(this.StorageProgChoiceForm_Closing);
			((System.ComponentModel.ISupportInitialize)(this.updwnNumDays)).EndInit();
			this.grpOutputLocation.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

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
		/// The OK branch decides what the caller gets; a Cancel close leaves Options empty.
		/// </summary>
		private void StorageProgChoiceForm_Closing(object sender, CancelEventArgs e)
		{
			if(DialogResult == DialogResult.OK)
			{
				
				// The day count is written with invariant culture, so a value of 5 gives "5
				// DocuVault@localhost " with a trailing space.
				string cmdText = string.Format(CultureInfo.InvariantCulture,"{0} DocuVault@localhost ",Convert.ToString(this.updwnNumDays.Value, CultureInfo.InvariantCulture));
				_options.Add(cmdText);
				// Neither radio button is checked at start, so unless File is picked no path is
				// added, and the day entry is all there is.
				if(this.radFile.Checked)
				{
					if(this.saveFileDialog1.ShowDialog() != DialogResult.OK)
					{
						// Clearing the list and setting Cancel means the caller sees neither a
						// half-built option list nor an OK result.
						_options.Clear();
						DialogResult = DialogResult.Cancel;
						return;
					}
					this._options.Add(this.saveFileDialog1.FileName);
					Trace.WriteLine("**** " + this.saveFileDialog1.FileName);

				}
			}
		}
		public StringCollection Options 
		{
			get
			{
				return _options;
			}
		}
	}
}
