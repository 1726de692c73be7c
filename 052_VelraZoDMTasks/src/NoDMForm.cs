/*
 * Form saying document management services are unavailable, with a list of things to check, a help
 * link and a checkbox for showing the offline popup at start. The constructor loads the checkbox
 * state from a StateSerializer keyed "DM"/"ShowOfflinePopup", and closing the form saves it back
 * as "true" or "false". The link opens a page of DM.chm in the help folder through the
 * HelpProvider made in InitializeContextHelp.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Sage.UI.Help;
using System.Globalization;
using VelraZo.DMPresentation;

namespace VelraZo.DMTasks
{
	public class NoDMForm : System.Windows.Forms.Form
	{
		private Sage.UI.Help.HelpProvider _helpProvider;
		private VelraZo.DMPresentation.StateSerializer _stateSerializer;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label lblTaskNA;
		private System.Windows.Forms.Label lblThingsToCheck;
		private System.Windows.Forms.Label lblDVServerRunning;
		private System.Windows.Forms.Label lblRTSStarted;
		private System.Windows.Forms.Label lblCypressRunning;
		private System.Windows.Forms.LinkLabel linkHowCheck;
		private System.Windows.Forms.CheckBox chkDisplayPopupOnStart;
		private System.Windows.Forms.Label lblSrvHostRunning;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NoDMForm()
		{
			InitializeComponent();
            // The link click handler uses _helpProvider, so it has to be created here before the
            // form is shown.
            InitializeContextHelp(); 		

			pictureBox1.Image = SystemIcons.Error.ToBitmap();
			_stateSerializer = new StateSerializer("DM", "ShowOfflinePopup");

			object show = _stateSerializer.Deserialize();
			// Only the exact stored string "false" clears the box; a missing value, a non-string
			// value or any other text keeps the designer default of checked.
			if (show != null && show as string == "false")
			{
				chkDisplayPopupOnStart.Checked = false;
			}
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
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblTaskNA = new System.Windows.Forms.Label();
			this.lblThingsToCheck = new System.Windows.Forms.Label();
			this.lblDVServerRunning = new System.Windows.Forms.Label();
			this.lblRTSStarted = new System.Windows.Forms.Label();
			this.lblCypressRunning = new System.Windows.Forms.Label();
			this.linkHowCheck = new System.Windows.Forms.LinkLabel();
			this.chkDisplayPopupOnStart = new System.Windows.Forms.CheckBox();
			this.lblSrvHostRunning = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Location = new System.Drawing.Point(16, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.TabIndex = 2;
			this.pictureBox1.TabStop = false;
			// 
			// lblTaskNA
			// 
			this.lblTaskNA.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTaskNA.Location = new System.Drawing.Point(72, 16);
			this.lblTaskNA.Name = "lblTaskNA";
			this.lblTaskNA.Size = new System.Drawing.Size(296, 16);
			this.lblTaskNA.TabIndex = 3;
            this.lblTaskNA.Text = Resources.DMTasks.lblDMServicesNA;
			// 
			// lblThingsToCheck
			// 
			this.lblThingsToCheck.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblThingsToCheck.Location = new System.Drawing.Point(72, 40);
			this.lblThingsToCheck.Name = "lblThingsToCheck";
			this.lblThingsToCheck.Size = new System.Drawing.Size(296, 16);
			this.lblThingsToCheck.TabIndex = 4;
            this.lblThingsToCheck.Text = Resources.DMTasks.lblPleaseCheck;
			// 
			// lblDVServerRunning
			// 
			this.lblDVServerRunning.AutoSize = true;
			this.lblDVServerRunning.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDVServerRunning.Location = new System.Drawing.Point(88, 64);
			this.lblDVServerRunning.Name = "lblDVServerRunning";
            this.lblDVServerRunning.Size = new System.Drawing.Size(265, 13);
			this.lblDVServerRunning.TabIndex = 5;
            this.lblDVServerRunning.Text = Resources.DMTasks.lblServerRunning;
			// 
			// lblRTSStarted
			// 
			this.lblRTSStarted.AutoSize = true;
			this.lblRTSStarted.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblRTSStarted.Location = new System.Drawing.Point(88, 80);
			this.lblRTSStarted.Name = "lblRTSStarted";
            this.lblRTSStarted.Size = new System.Drawing.Size(228, 13);
			this.lblRTSStarted.TabIndex = 6;
            this.lblRTSStarted.Text = Resources.DMTasks.lblRTSRunning;
			// 
			// lblCypressRunning
			// 
			this.lblCypressRunning.AutoSize = true;
			this.lblCypressRunning.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCypressRunning.Location = new System.Drawing.Point(88, 112);
			this.lblCypressRunning.Name = "lblCypressRunning";
            this.lblCypressRunning.Size = new System.Drawing.Size(168, 13);
			this.lblCypressRunning.TabIndex = 7;
            this.lblCypressRunning.Text = Resources.DMTasks.lblCypressRunning;
			// 
			// linkHowCheck
			// 
			this.linkHowCheck.AutoSize = true;
			this.linkHowCheck.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.linkHowCheck.Location = new System.Drawing.Point(72, 136);
			this.linkHowCheck.Name = "linkHowCheck";
            this.linkHowCheck.Size = new System.Drawing.Size(147, 13);
			this.linkHowCheck.TabIndex = 8;
			this.linkHowCheck.TabStop = true;
            this.linkHowCheck.Text = Resources.DMTasks.linkHowCheck;
			this.linkHowCheck.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_Clicked);
			// 
			// chkDisplayPopupOnStart
			// 
			this.chkDisplayPopupOnStart.Checked = true;
			this.chkDisplayPopupOnStart.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkDisplayPopupOnStart.Location = new System.Drawing.Point(72, 152);
			this.chkDisplayPopupOnStart.Name = "chkDisplayPopupOnStart";
			this.chkDisplayPopupOnStart.Size = new System.Drawing.Size(272, 24);
			this.chkDisplayPopupOnStart.TabIndex = 9;
            this.chkDisplayPopupOnStart.Text = Resources.DMTasks.chkDisplayOfflinePopup;
			// 
			// lblSrvHostRunning
			// 
			this.lblSrvHostRunning.AutoSize = true;
			this.lblSrvHostRunning.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSrvHostRunning.Location = new System.Drawing.Point(88, 96);
			this.lblSrvHostRunning.Name = "lblSrvHostRunning";
            this.lblSrvHostRunning.Size = new System.Drawing.Size(216, 13);
			this.lblSrvHostRunning.TabIndex = 10;
            this.lblSrvHostRunning.Text = Resources.DMTasks.lblServiceHostRunning;
			// 
			// NoDMForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
			this.ClientSize = new System.Drawing.Size(472, 264);
			this.Controls.Add(this.lblSrvHostRunning);
			this.Controls.Add(this.chkDisplayPopupOnStart);
			this.Controls.Add(this.linkHowCheck);
			this.Controls.Add(this.lblCypressRunning);
			this.Controls.Add(this.lblRTSStarted);
			this.Controls.Add(this.lblDVServerRunning);
			this.Controls.Add(this.lblThingsToCheck);
			this.Controls.Add(this.lblTaskNA);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NoDMForm";
			this.ShowInTaskbar = false;
            this.Text = Resources.DMTasks.formNoDmForm;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.NoDmForm_Closing);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private void linkLabel1_Clicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            string popupFile = string.Format(CultureInfo.CurrentUICulture, "{0}\\DM.chm", Sage.Configuration.Paths.HelpFolder);

			// The target location is relative to the .chm file
			_helpProvider.ShowHelpPage(this, popupFile, "Document_Management_Services_Are_Not_Available.htm");
		}

		private void NoDmForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Saved on every close, so the stored value matches the checkbox as it was when the
			// form last closed.
			_stateSerializer.Serialize(chkDisplayPopupOnStart.Checked ? "true" : "false");
		}
		private void InitializeContextHelp()
		{
			_helpProvider = new Sage.UI.Help.HelpProvider();
			_helpProvider.Parent = this;
		}	  
	}
}
