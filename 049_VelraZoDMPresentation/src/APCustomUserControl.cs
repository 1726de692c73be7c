/*
 * Builds a fixed 248 by 64 panel whose group box fills it and holds two buttons captioned from
 * DMResources. It attaches no click handlers of its own. Instead, read-only properties hand the
 * group box, both buttons and the fixed height to a host, which wires the events and sizes the
 * panel.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VelraZo.DMPresentation.Resources;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for APCustomUserControl.
	/// </summary>
	public class APCustomUserControl : UserControl
	{
		private System.Windows.Forms.GroupBox grpAPInvoice;
		private System.Windows.Forms.Button cmdInvoiceDetails;
		private System.Windows.Forms.Button cmdUnlink;
		/// <summary>
		/// Fixed at 64, the designer height; callers read it through InitialHeight,
		/// and nothing in this class changes it.
		/// </summary>
		private readonly int _INITIAL_HEIGHT = 64;
		private System.ComponentModel.Container components = null;

		public APCustomUserControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.grpAPInvoice = new System.Windows.Forms.GroupBox();
            this.cmdUnlink = new System.Windows.Forms.Button();
            this.cmdInvoiceDetails = new System.Windows.Forms.Button();
            this.grpAPInvoice.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpAPInvoice
            // 
            this.grpAPInvoice.BackColor = System.Drawing.SystemColors.Control;
            this.grpAPInvoice.Controls.Add(this.cmdUnlink);
            this.grpAPInvoice.Controls.Add(this.cmdInvoiceDetails);
            this.grpAPInvoice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpAPInvoice.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpAPInvoice.Location = new System.Drawing.Point(0, 0);
            this.grpAPInvoice.Name = "grpAPInvoice";
            this.grpAPInvoice.Size = new System.Drawing.Size(248, 64);
            this.grpAPInvoice.TabIndex = 0;
            this.grpAPInvoice.TabStop = false;
            this.grpAPInvoice.Text = DMResources.lblAPInvoice;
            // 
            // cmdUnlink
            // 
            this.cmdUnlink.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdUnlink.Location = new System.Drawing.Point(153, 24);
            this.cmdUnlink.Name = "cmdUnlink";
            this.cmdUnlink.Size = new System.Drawing.Size(56, 23);
            this.cmdUnlink.TabIndex = 1;
            this.cmdUnlink.Text = DMResources.cmdUnlink;
            // 
            // cmdInvoiceDetails
            // 
            this.cmdInvoiceDetails.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdInvoiceDetails.Location = new System.Drawing.Point(5, 24);
            this.cmdInvoiceDetails.Name = "cmdInvoiceDetails";
            this.cmdInvoiceDetails.Size = new System.Drawing.Size(143, 23);
            this.cmdInvoiceDetails.TabIndex = 0;
            this.cmdInvoiceDetails.Tag = DMResources.msgEmpty;
            this.cmdInvoiceDetails.Text = DMResources.cmdAPInvoiceDetails;
            // 
            // APCustomUserControl
            // 
            this.AccessibleDescription = "AP invoice details";
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.grpAPInvoice);
            this.Name = "APCustomUserControl";
            this.Size = new System.Drawing.Size(248, 64);
            this.grpAPInvoice.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		public GroupBox GrpAPInvoice
		{
			get { return grpAPInvoice;}
		}

		/// <summary>
		/// No Click handler is attached in this class, so a host must subscribe to react to a
		/// press.
		/// </summary>
		public Button CmdInvoiceDetails
		{
			get { return cmdInvoiceDetails;}
		}

		public Button CmdUnlink
		{
			get { return cmdUnlink;}
		}

		/// <summary>
		/// Returns 64, which matches the Size set in InitializeComponent.
		/// </summary>
		public int InitialHeight
		{
			get { return _INITIAL_HEIGHT;}
		}
	}
}
