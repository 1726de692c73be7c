/*
 * Hosts an ActiveX inbox control that fills this user control and wraps it in a CypressAdapter,
 * which callers reach through the CypressAdapter property. The constructor builds the hosted
 * control first and the adapter second, because the adapter is handed that control instance.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VelraZo.DMBusiness;
using VelraZo.DMData;
using VelraZo.DMUIExtensions;
using VelraZo.CypressUIAdapters;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for InboxUserControl.
	/// </summary>
	public class InboxUserControl : System.Windows.Forms.UserControl
	{
		private AxCYPRESSINBOXLib.AxCypressInbox inboxOcx;
		private CypressAdapter _cypressAdapter;
		private System.ComponentModel.Container components = null;

		public InboxUserControl()
		{
			InitializeComponent();
			InitializeAdapter();
		}

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InboxUserControl));
			this.inboxOcx = new AxCYPRESSINBOXLib.AxCypressInbox();
			((System.ComponentModel.ISupportInitialize)(this.inboxOcx)).BeginInit();
			this.SuspendLayout();
			// 
			// inboxOcx
			// 
			this.inboxOcx.Dock = System.Windows.Forms.DockStyle.Fill;
			this.inboxOcx.Enabled = true;
			this.inboxOcx.Name = "inboxOcx";
			this.inboxOcx.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("inboxOcx.OcxState")));
			this.inboxOcx.Size = new System.Drawing.Size(696, 448);
			this.inboxOcx.TabIndex = 0;
			// 
			// InboxUserControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.inboxOcx});
			this.Name = "InboxUserControl";
			this.Size = new System.Drawing.Size(696, 448);
			((System.ComponentModel.ISupportInitialize)(this.inboxOcx)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Private Methods
		private void InitializeAdapter()
		{
			// Runs after InitializeComponent, so inboxOcx already exists; the adapter is built
			// once, and the property returns this same instance each time.
			_cypressAdapter = new CypressAdapter(this.inboxOcx);
		}
		#endregion

		#region Public Properties
		public CypressAdapter CypressAdapter { get { return _cypressAdapter;}}
	
		#endregion
		
	
	}
}
