/*
 * Hosts one ActiveX query control, docked to fill this user control, and wraps it in a
 * CypressAdapter that callers reach through the CypressAdapter property. The constructor builds
 * the designer layout first and only then creates the adapter, so the adapter always wraps the
 * already-created control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using AxCYPRESSWEBUILib;

using VelraZo.CypressUIAdapters;
using VelraZo.DMItems;
using Sage.Windows.Forms;

using DM = VelraZo.DMBusiness;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Summary description for QueryUserControl.
    /// </summary>
    public class QueryUserControl : System.Windows.Forms.UserControl
    {
        #region Class Variables

        /// <summary>
        /// Created in InitializeComponent and restored from the saved OcxState resource.
        /// </summary>
        private AxCypressWebUI queryOcx;
        /// <summary>
        /// Null until InitializeAdapter runs; afterwards it is the same instance for the control's
        /// lifetime.
        /// </summary>
        private CypressAdapter _cypressAdapter;

        private System.ComponentModel.Container components = null;
        #endregion

        #region Constructors

        public QueryUserControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because queryOcx is still null before it and the
            // adapter would wrap nothing.
            InitializeAdapter();
        }
        #endregion

        #region Protected and Public Methods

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

        #region Initialization Methods

        /// <summary>
        /// Initialize the adapter used in this user control.
        /// </summary>
        private void InitializeAdapter()
        {
            _cypressAdapter = new CypressAdapter(queryOcx);
        }
        #endregion

        #region Properties

        public CypressAdapter CypressAdapter
        {
            get
            {
                return _cypressAdapter;
            }
        }
        #endregion

        #region Windows Designer Code - Do Not Modify

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QueryUserControl));
            this.queryOcx = new AxCYPRESSWEBUILib.AxCypressWebUI();
            ((System.ComponentModel.ISupportInitialize)(this.queryOcx)).BeginInit();
            this.SuspendLayout();
            // 
            // queryOcx
            // 
            this.queryOcx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.queryOcx.Enabled = true;
            this.queryOcx.Name = "queryOcx";
            this.queryOcx.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("queryOcx.OcxState")));
            this.queryOcx.Size = new System.Drawing.Size(696, 384);
            this.queryOcx.TabIndex = 0;
            // 
            // QueryUserControl
            // 
            this.Controls.Add(this.queryOcx);
            this.Name = "QueryUserControl";
            this.Size = new System.Drawing.Size(696, 384);
            ((System.ComponentModel.ISupportInitialize)(this.queryOcx)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
