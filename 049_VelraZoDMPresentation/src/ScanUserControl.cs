/*
 * Hosts one scanning ActiveX control, docked to fill the user control, and builds a CypressAdapter
 * around it once during construction. Callers reach the scanner through the read-only
 * CypressAdapter property.
 */
namespace VelraZo.DMPresentation
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
  using VelraZo.CypressUIAdapters;

	/// <summary>
	/// User control hosting the scanning control.
	/// </summary>
	public class ScanUserControl : System.Windows.Forms.UserControl
	{
		private AxCYPRESSSCANLib.AxCypressScan scanOcx;
    private CypressAdapter _cypressAdapter;

		private System.ComponentModel.Container components = null;	

		/// <summary>
		/// Constructor for ScanUserControl
		/// </summary>		
		public ScanUserControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
      // Must run after InitializeComponent, because the adapter is built from scanOcx, which that
      // method creates.
      this.InitializeAdapter();
      this.scanOcx.HideSecTabs = true;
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

    /// <summary>
    /// Control Initalization
    /// </summary>
    private void InitializeComponent()
		{
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ScanUserControl));
      this.scanOcx = new AxCYPRESSSCANLib.AxCypressScan();
      ((System.ComponentModel.ISupportInitialize)(this.scanOcx)).BeginInit();
      this.SuspendLayout();
      // 
      // scanOcx
      // 
      this.scanOcx.Dock = System.Windows.Forms.DockStyle.Fill;
      this.scanOcx.Enabled = true;
      this.scanOcx.Name = "scanOcx";
      this.scanOcx.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("scanOcx.OcxState")));
      this.scanOcx.Size = new System.Drawing.Size(576, 400);
      this.scanOcx.TabIndex = 0;
      // 
      // ScanUserControl
      // 
      this.Controls.Add(this.scanOcx);
      this.Name = "ScanUserControl";
      this.Size = new System.Drawing.Size(576, 400);
      ((System.ComponentModel.ISupportInitialize)(this.scanOcx)).EndInit();
      this.ResumeLayout(false);

    }
    
    private void InitializeAdapter()
    {
      this._cypressAdapter = new CypressAdapter(this.scanOcx);
    }

    /// <summary>
    /// Returns the adapter made in the constructor, so it is set once the control exists.
    /// </summary>
    public CypressAdapter CypressAdapter
    {
      get { return this._cypressAdapter; }
    }
	}
}
