/*
 * Shows the first page of a settings wizard built on DMSettingsWizardPanelBase: a bold header
 * label docked to the top and two body labels, all with resource texts. Whenever the panel becomes
 * visible, it scrolls the header into view so the page is shown from its top.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using VelraZo.DMPresentation.Resources;

namespace VelraZo.DMPresentation
{
	public class WelcomePanel : DMSettingsWizardPanelBase
	{
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label lblHeader;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		public WelcomePanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // Designer components are released only on the managed path, while base.Dispose runs
            // on every path.
            if (disposing)
            {
                if (components != null)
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
            this.label20 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label20
            // 
            this.label20.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label20.Location = new System.Drawing.Point(30, 80);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(400, 37);
            this.label20.TabIndex = 9;
            this.label20.Text = VelraZo.DMPresentation.Resources.DMResources.lblWelcomeNext;
            // 
            // label17
            // 
            this.label17.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label17.Location = new System.Drawing.Point(30, 40);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(384, 23);
            this.label17.TabIndex = 6;
            this.label17.Text = VelraZo.DMPresentation.Resources.DMResources.lblWelcomeHeader;
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(480, 40);
            this.lblHeader.TabIndex = 5;
            this.lblHeader.Text = VelraZo.DMPresentation.Resources.DMResources.lblWelcomeIntro;
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // WelcomePanel
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.label20,
            this.label17,
            this.lblHeader});
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "WelcomePanel";
            this.Size = new System.Drawing.Size(480, 304);
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fires on both show and hide, but scrolls only when the panel is now visible. This undoes
		/// any scroll position left over from an earlier visit to the page.
		/// </summary>
		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			if(Visible)
			{
				ScrollControlIntoView(lblHeader);
			}
		}
	}
}
