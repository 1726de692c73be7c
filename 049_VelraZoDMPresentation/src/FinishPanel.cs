/*
 * Builds a fixed four-label page whose texts all come from DMResources: a bold header docked
 * across the top, then three message labels stacked at set positions below it, with no behaviour
 * beyond layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VelraZo.DMPresentation.Resources;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Last page of the settings wizard in setup mode: says that the settings are complete and
    /// how Finish saves them.
    /// </summary>
    public class FinishPanel : DMSettingsWizardPanelBase
    {
        private Label lblHeader;
        private Label lblFinished;
        private Label lblInstructions;
        private Label lblClose;

        public FinishPanel()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblHeader = new Label();
            this.lblFinished = new Label();
            this.lblInstructions = new Label();
            this.lblClose = new Label();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = DockStyle.Top;
            this.lblHeader.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new Size(480, 40);
            this.lblHeader.Text = DMResources.lblFinishPanelHeader;
            this.lblHeader.TextAlign = ContentAlignment.BottomLeft;
            // 
            // lblFinished
            // 
            this.lblFinished.FlatStyle = FlatStyle.System;
            this.lblFinished.Location = new Point(30, 50);
            this.lblFinished.Name = "lblFinished";
            this.lblFinished.Size = new Size(400, 30);
            this.lblFinished.Text = DMResources.lblFinishPanelFinished;
            // 
            // lblInstructions
            // 
            this.lblInstructions.FlatStyle = FlatStyle.System;
            this.lblInstructions.Location = new Point(30, 90);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new Size(400, 60);
            this.lblInstructions.Text = DMResources.lblFinishPanelInstructions;
            // 
            // lblClose
            // 
            this.lblClose.FlatStyle = FlatStyle.System;
            this.lblClose.Location = new Point(30, 160);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new Size(400, 30);
            this.lblClose.Text = DMResources.lblFinishPanelClose;
            // 
            // FinishPanel
            // 
            this.Controls.AddRange(new Control[] { this.lblClose, this.lblInstructions, this.lblFinished, this.lblHeader });
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FinishPanel";
            this.Size = new Size(480, 304);
            this.ResumeLayout(false);
        }
    }
}
