using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Sage.AOF;
using VelraZo.DMCommon;
using Sage.Windows.Forms;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.Controls;

using DM = VelraZo.DMBusiness;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// PageClearConfQueues is used when upgrading DMS Services to STO 2.5.  Because at the time DMS
    /// Services recognized different confidential queues (2) and STO User Security stopped supporting
    /// Export to Confidential queues, the DMS Solvinor Server Legacy Security Agent File
    /// must not contain any references to the confidential queues and only the confidential1 queue.
    /// 
    /// This Class pages the DMS Admin to manually clear 'Confidential2' queue of all documents though
    /// a Scan Control
    /// </summary>
    public class PageClearConfQueues : UIElementsBase
    {
        #region Class Variables

        private System.Windows.Forms.Panel panel1;

        // needed for a page element
        private System.ComponentModel.IContainer components = null;

        private ScanUserControl scanUserControl;
        private Label lblClearQsInstructions;

        private DM.DocumentManager _dm = null;
        #endregion

        #region Constructors

        [System.Obsolete("This contructor must never be used in this implementation.", true)]
        private PageClearConfQueues()
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            InitDialog();
        }

        public PageClearConfQueues(object workingSet)
            : base(workingSet)
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            // Finish constructing the dialog.
            InitDialog();

            // Get a reference to the DocumentManager
            _dm = GetDocumentManagerFromWorkingSet(WorkingSetReference());

            // The scan control exists only after InitializeComponent, so this call must come after
            // it.
            InitializeScanControl();
        }
        #endregion

        #region Public and Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Public and Protected Overrides

        /// <summary>
        /// The wizard will not leave this page, in either direction, while any document remains in
        /// Confidential1 or Confidential2. The warning is shown each time leaving is attempted.
        /// </summary>
        public override bool OnElementDeactivate(ElementDeactivationDirection eDirection)
        {
            bool canMove = true;

            if (BatchExistsInConfQueue())
            {
                MessageBoxHelper.Show(this,
                    DMPresentation.Resources.DMResources.msgWarningMustClearConfQs,
                    DMPresentation.Resources.DMResources.msgDmTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                canMove = false;
            }
            return canMove;
        }
        #endregion

        #region Class Methods

        public static DM.DocumentManager GetDocumentManagerFromWorkingSet(WorkingSet ws)
        {
            // A null working set is rejected here before any lookup is attempted.
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(ws, "ws",
                "PageClearConfQueues.GetDocumentManagerFromWorkingSet");
            return ws.GetValue("DocumentManager") as DM.DocumentManager;
        }
        #endregion

        #region Helper Methods

        private void InitializeScanControl()
        {
            scanUserControl.CypressAdapter.ShowButton(VelraZo.CypressUIAdapters.CypressAdapter.ToolbarButtonVals.tbbScanMax,
                VelraZo.CypressUIAdapters.CypressAdapter.ShowButtonVals.ecHIDE);
        }

        /// <summary>
        /// This method will check for any entries in the Queues 'Confidential1' and 'Confidential2'
        /// which are determined to be "Confidential Queues" by STO 2.5.
        /// </summary>
        /// <returns>True if there are any entries, otherwise it returns false if the confidential queues are empty</returns>
        private bool BatchExistsInConfQueue()
        {
            // This is necessary when not connected to the DMS Services directly via
            // the Solvinor Transaction Server, so we have to manually make the connection.
            DM.CypressDvaAdapterDocuments dvaAdapter = null;
            // A fresh connection is opened on every check, and the finally block disconnects it
            // even when the method returns early or throws.
            try
            {
                dvaAdapter = new DM.CypressDvaAdapterDocuments();
                dvaAdapter.Connect(Locator.DocuVaultName, Locator.ServerName);

                DMQueryResultsCollection results = (DMQueryResultsCollection)dvaAdapter.GetBatchList();
                foreach (CypressDocId docId in results)
                {
                    // Here we use the constants found in DMS Services for 'Confidential1' and 'Confidential2'.  This
                    // will never change because then exports to both queues would need to be changed.  
                    if (docId.ParentName == "Confidential1" || docId.ParentName == "Confidential2")
                    {
                        return true;
                    }
                }
            }
            finally
            {
                if (dvaAdapter != null)
                {
                    dvaAdapter.Disconnect();
                }
            }
            return false;
        }

        private void InitDialog()
        {
            // Load Dialog Text from Resource files.
            lblClearQsInstructions.Text = 
                DMPresentation.Resources.DMResources.lblClearQsInstructions;
        }
        #endregion

        #region Windows Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.scanUserControl = new VelraZo.DMPresentation.ScanUserControl();
            this.lblClearQsInstructions = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.scanUserControl);
            this.panel1.Location = new System.Drawing.Point(0, 132);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(731, 334);
            this.panel1.TabIndex = 1;
            // 
            // scanUserControl
            // 
            this.scanUserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scanUserControl.Location = new System.Drawing.Point(0, 0);
            this.scanUserControl.Name = "scanUserControl";
            this.scanUserControl.Size = new System.Drawing.Size(731, 334);
            this.scanUserControl.TabIndex = 0;
            // 
            // lblClearQsInstructions
            // 
            this.lblClearQsInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblClearQsInstructions.Font = new System.Drawing.Font("Tahoma", 8F);
            this.lblClearQsInstructions.Location = new System.Drawing.Point(0, 4);
            this.lblClearQsInstructions.Name = "lblClearQsInstructions";
            this.lblClearQsInstructions.Size = new System.Drawing.Size(731, 125);
            this.lblClearQsInstructions.TabIndex = 2;
            // 
            // PageClearConfQueues
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblClearQsInstructions);
            this.Controls.Add(this.panel1);
            this.Name = "PageClearConfQueues";
            this.Size = new System.Drawing.Size(731, 466);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
